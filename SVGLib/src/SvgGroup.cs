/*
 * A group of elements: the page's background and foreground groups (told apart by their class)
 * and groups pasted in from markup. Drawing, panning and finishing an edit pass to the children;
 * GetBoundingRect sets the group's centre and box around its children's boxes.
 */
using System.ComponentModel;
using System.Drawing;

namespace SVGLib
{
	public class SvgGroup : SvgElement
	{
		public SvgGroup(SvgDoc doc) : base(doc)
		{
			m_strElementName = "g";
			m_ElementType = SvgElementType.typeGroup;
			initLink();
			AddAttr(SvgAttribute.SvgAttributeType.attrStyle_Class, "");
		}

		[Category("Style"), Description("The class name of the group: background or foreground for the page's own groups."), Browsable(false)]
		public string Class
		{
			get { return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrStyle_Class); }
			set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrStyle_Class, value); }
		}

		/// <summary>
		/// Sets the group's centre and bounding box from the children's boxes, each placed at its
		/// centre; a group without children keeps an empty box.
		/// </summary>
		public void GetBoundingRect()
		{
			RectangleF rect = RectangleF.Empty;
			bool first = true;
			for (SvgElement child = getChild(); child != null; child = child.getNext())
			{
				RectangleF box = child.m_rectBounding;
				box.Offset(child.m_nXCenter, child.m_nYCenter);
				rect = first ? box : RectangleF.Union(rect, box);
				first = false;
			}
			m_nXRotateCenter0 = m_nXRotateCenter = m_nXCenter0 = m_nXCenter = rect.X + rect.Width / 2;
			m_nYRotateCenter0 = m_nYRotateCenter = m_nYCenter0 = m_nYCenter = rect.Y + rect.Height / 2;
			m_rectBounding = new RectangleF(-rect.Width / 2, -rect.Height / 2, rect.Width, rect.Height);
		}

		public override void DrawShape(Graphics g)
		{
			for (SvgElement child = getChild(); child != null; child = child.getNext())
			{
				if (child.m_bVisible)
					child.DrawShape(g);
			}
		}

		public override bool SvgPan(float nDx, float nDy)
		{
			if (!base.SvgPan(nDx, nDy))
				return false;
			for (SvgElement child = getChild(); child != null; child = child.getNext())
				child.SvgPan(nDx, nDy);
			return true;
		}

		public override bool SvgEnd()
		{
			for (SvgElement child = getChild(); child != null; child = child.getNext())
				child.SvgEnd();
			return base.SvgEnd();
		}
	}
}
