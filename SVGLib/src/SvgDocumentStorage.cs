/*
 * Records editing steps on an element so they can be written to and read back from a binary stream
 * for undo. Each operation holds its type and target element, and each subclass adds the values
 * needed to restore that element. Subclasses override Write and Read in matching order. The base
 * Write and Read transfer nothing, so a stream holds only the subclass fields, and neither the
 * type nor the element is stored by these methods.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SVGLib
{
	/// <summary>
	/// Summary description for SvgOperation.
	/// To save every operation, so can undo in any Handling Object
	/// </summary>
	public abstract partial class SvgOperation
	{      
		public enum OperationType
		{
			opMove,
			opHotpointMove,
			opHorizFlip,
			opVertiFlip,
            opExtension,
			OperationType_Create,
			OperationType_Delete,
			OperationType_Erase,
			OperationType_Flip,
			OperationType_HotpointMove,
			OperationType_Move,
			OperationType_Rotate,
			OperationType_SnapShot,
			OperationType_Stretch
		}

		public OperationType operationtype;
		public SvgElement svgElement;
        
		public SvgOperation(OperationType type, SvgElement svgEle)
		{
			operationtype = type;
			svgElement = svgEle;
		}

		public virtual void Write(BinaryWriter bw)
		{
		}

		public virtual void Read(BinaryReader br)
		{

		}

		public enum SvgOperationMoveType
		{
			Left,
			Right,
			Up,
			Down,
			None
		}
	}

	/// <summary>
	/// Svg move operation
	/// </summary>
	public class SvgOperationMove : SvgOperation
	{
		// coordinates of the center point
        /// <summary>
        /// Gets or sets the X coordinate of the initial center point of this element
        /// </summary>
        public float m_nXCenter
        {
            // m_nXCenter and m_nYCenter read and write the m_nXCenter0 and m_nYCenter0 fields, so
            // either name gives the same stored value.
            get
            {
                return m_nXCenter0;
            }
            set
            {
                m_nXCenter0 = value;
            }
        }

        /// <summary>
        /// Gets or sets the Y coordinate of the initial center point of this element
        /// </summary>
        public float m_nYCenter
        {
            get
            {
                return m_nYCenter0;
            }
            set
            {
                m_nYCenter0 = value;
            }
        }

        /// <summary>
        /// Only these fields are serialized; the properties above add no storage.
        /// </summary>
        public float m_nXCenter0;
		public float m_nYCenter0;


		public SvgOperationMove(OperationType type, SvgElement svgEle)
			:base(type, svgEle)
		{
			operationtype = type;
			svgElement = svgEle;
		}

		/// <summary>
		/// Writes X then Y as 4-byte floats; Read takes them back in the same order, so the two
		/// methods must change together.
		/// </summary>
		public override void Write(BinaryWriter bw)
		{
			base.Write(bw);
			bw.Write(m_nXCenter0);
			bw.Write(m_nYCenter0);
			return;
		}

		public override void Read (BinaryReader br)
		{
			base.Read (br);
			m_nXCenter0 = br.ReadSingle();
			m_nYCenter0 = br.ReadSingle();
			return;
		}
	}

	/// <summary>
	/// Svg Hot Point move operation
	/// </summary>
	public class SvgOperationHotpointMove : SvgOperation
	{
		// Index of the anchor which is moved
		public int m_nIndexOfPoint;

		// Hot point coordinates
		public PointF m_ptHotpoint;

		public SvgOperationHotpointMove(OperationType type, SvgElement svgEle)
			:base(type, svgEle)
		{
			operationtype = type;
			svgElement = svgEle;
		}

		/// <summary>
		/// Twelve bytes: the point index as a 4-byte int, then X and Y as floats, matching the
		/// order Read uses.
		/// </summary>
		public override void Write(BinaryWriter bw)
		{
			base.Write(bw);
			bw.Write(m_nIndexOfPoint);
			bw.Write(m_ptHotpoint.X);
			bw.Write(m_ptHotpoint.Y);
		}

		public override void Read(BinaryReader br)
		{
			base.Read(br);
			m_nIndexOfPoint = br.ReadInt32();
			m_ptHotpoint.X = br.ReadSingle();
			m_ptHotpoint.Y = br.ReadSingle();
		}
	}

	/// <summary>
	/// Svg Flip operation
	/// </summary>
	public class SvgOperationFlip : SvgOperation
	{
		public Boolean m_bHorizFlipped;
		public Boolean m_bVertFlipped;
		public SvgOperationFlip(OperationType type, SvgElement svgEle)
			:base(type, svgEle)
		{
			operationtype = type;
			svgElement = svgEle;
		}

		/// <summary>
		/// Two one-byte booleans, horizontal then vertical; Read expects the same order.
		/// </summary>
		public override void Write(BinaryWriter bw)
		{
			base.Write(bw);
			bw.Write(m_bHorizFlipped);
			bw.Write(m_bVertFlipped);
		}

		public override void Read(BinaryReader br)
		{
			base.Read(br);
			m_bHorizFlipped = br.ReadBoolean();
			m_bVertFlipped = br.ReadBoolean();
		}
	}
}
