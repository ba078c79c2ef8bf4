/*
 * Records a rotation edit on one element as a flag, angle and x/y offset, saved and loaded after
 * the base operation data.
 */
using System.IO;

namespace SVGLib
{
	public class SvgOperationRotate : SvgOperation
	{
		public SvgOperationRotate(SvgOperation.OperationType type, SvgElement svgEle):base(type,svgEle)
		{
			this.operationtype = type;
			this.svgElement = svgEle;
		}

		private bool m_bRotated0;
		public bool m_bRotated
		{
			get { return m_bRotated0; }
			set { m_bRotated0 = value; }
		}
		public float m_nRotateAngle0;
		public float m_nRotateAngle
		{
			get { return m_nRotateAngle0; }
			set{m_nRotateAngle0 = value;}
		}

		public float m_dx;
		public float m_dy;

		public override void Write(BinaryWriter bw)
		{
			base.Write(bw);
			bw.Write(this.m_bRotated0);
			bw.Write(m_nRotateAngle0);
			bw.Write(m_dx);
			bw.Write(m_dy);
		}
		/// <summary>
		/// Reads fields in exactly the order Write emits them: base data, flag, angle, dx, dy; any
		/// mismatch shifts every later value.
		/// </summary>
		public override void Read(BinaryReader br)
		{
			base.Read(br);
			this.m_bRotated0 = br.ReadBoolean();
			this.m_nRotateAngle0 = br.ReadSingle();
			this.m_dx = br.ReadSingle();
			this.m_dy = br.ReadSingle();
		}
	}
}
