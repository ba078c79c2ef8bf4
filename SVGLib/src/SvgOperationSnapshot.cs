/*
 * Stores an element's attribute text as an undo snapshot, saved and loaded after the base
 * operation data.
 */
using System.IO;

namespace SVGLib
{
	public class SvgOperationSnapshot : SvgOperation
	{
		public SvgOperationSnapshot(SvgOperation.OperationType type, SvgElement svgEle):base(type,svgEle)
		{
		}

		public string m_strAttributes;

		public override void Write(BinaryWriter bw)
		{
			base.Write(bw);
			if (!string.IsNullOrEmpty(m_strAttributes))
			{
				bw.Write(m_strAttributes.Length);
				bw.Write(m_strAttributes);
			}
			else
			{
				// A zero count marks null or empty text, so no string follows and Read skips it.
				bw.Write((int)0);
			}
		}
		public override void Read(BinaryReader br)
		{
			base.Read(br);
			int len = br.ReadInt32();
			if (len > 0)
				this.m_strAttributes = br.ReadString();
		}
	}
}
