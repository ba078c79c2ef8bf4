/*
 * Extends the shared cached-message contract with a message kind, an identifier and an Execute
 * step that carries the message out.
 */
namespace TraceBoard.Models.CloudProxy.Cache
{
	public interface ICachedMessage : TraceBoard.Models.Objects.Cloud.ICachedMessage
	{
		CachedMessageType MessageType { get; }

		string Id { get; }

		void Execute();

		/// <summary>
		/// 所属课堂的云端ID（消息池载入消息时填入）
		/// </summary>
		string LessionID { get; set; }
	}
}
