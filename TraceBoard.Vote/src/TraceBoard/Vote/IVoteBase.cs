/*
 * Contract for every receiver helper: initialise, open, close, and register the handler that
 * receives a card number and an answer.
 */
namespace TraceBoard.Vote
{
    public interface IVoteBase
    {
        /// <summary>
        /// 初始化
        /// </summary>
        void InitDevice();

        void OpenDevice();

        void CloseDevice();

        void SetCallBackDelegate(VoteCallbackDelegate CallbackDelegateEvent);
    }
}
