/*
 * One attribute of an element: its type, the XML name it is read and written under, how its value
 * is kept (text, link, index into a list of names, or colour) and the value itself. GetXML writes
 * ' name="value"' and nothing for a null or empty value; an enum attribute is written by the name
 * at its index and read back by SvgElement.SetAttributeValue as that index; a colour is written as
 * "none", a colour name, "#RRGGBB" or, when partly transparent, "#AARRGGBB".
 */
using System;
using System.Collections;
using System.Drawing;

namespace SVGLib
{
	public class SvgAttribute
	{
		public enum SvgAttributeType
		{
			attrCore_Id,
			attrCore_XmlBase,
			attrCore_XmlLang,
			attrCore_XmlSpace,
			attrSvg_XmlNs,
			attrSvg_Version,
			attrStyle_Class,
			attrStyle_Style,
			attrPaint_Fill,
			attrPaint_Stroke,
			attrPaint_StrokeWidth,
			attrPaint_LineStyle,
			attrPaint_PenDashStyle,
			attrPaint_PenStartCap,
			attrPaint_PenEndCap,
			attrFont_Family,
			attrFont_Size,
			attrFont_SizeAdjust,
			attrFont_Style,
			attrFont_Variant,
			attrFont_Weight,
			attrFont_Stretch,
			attrFont_Underline,
			attrFont_Strikeout,
			attrSpecific_X,
			attrSpecific_Y,
			attrSpecific_Width,
			attrSpecific_Height,
			attrSpecific_X1,
			attrSpecific_Y1,
			attrSpecific_X2,
			attrSpecific_Y2,
			attrSpecific_CX,
			attrSpecific_CY,
			attrSpecific_R,
			attrSpecific_RX,
			attrSpecific_RY,
			attrSpecific_DX,
			attrSpecific_DY,
			attrSpecific_Rotate,
			attrSpecific_TextLength,
			attrSpecific_LengthAdjust,
			attrSpecific_Points,
			attrSpecific_PathData,
			attrSpecific_PathLength,
			attrSpecific_Transform,
			attrSpecific_Lock,
			attrSpecific_HorizFlip,
			attrSpecific_VertFlip,
			attrSpecific_3DPoints,
			attrSpecific_3DColor1,
			attrSpecific_3DColor2,
			attrSpecific_3DColor3,
			attrSpecific_3DColor4,
			attrSpecific_3DColor5,
			attrSpecific_3DColor6,
			attrLine_StartArrow,
			attrLine_EndArrow,
			attrTrapeziaType,
			attrXLink_HRef,
			attrImage_HRef,
			attrXLink_Target,
			attrXLink_Voice,
			attrXLink_Voice_StartTime,
			attrXLink_Voice_StopTime,
			attrProperty_OrderOfShow,
			attrProperty_SpecialShowMode,
			attrPageShowScreenShade,
			attrPageShowSpotLight,
			attrPageShowSelfResearch,
			attrPageShowCoResearch,
			attrPageIsSummaryToday,
			attrPageIsAssignmentToday,
			attrPageIsGuideToday,
		}

		public enum SvgAttributeDataType
		{
			datatypeString,
			datatypeHRef,
			datatypeEnum,
			datatypeColor,
		}

		/// <summary>
		/// Attributes are listed group by group when an element's list is sorted.
		/// </summary>
		public enum SvgAttributeGroup
		{
			groupCore,
			groupSvg,
			groupStyle,
			groupPaint,
			groupFont,
			groupSpecific,
			groupXLink,
			groupProperty,
			groupPage,
		}

		// The enums below are kept as the index of their XML name in AttributeEnumValues; an empty
		// name stands for a value that is not written.
		public enum SvgLengthAdjust { spacing, spacingAndGlyphs }
		public enum SvgFontStyle { attribute_not_set, normal, italic }
		public enum SvgFontWeight { attribute_not_set, normal, bold }
		public enum SvgFontUnderline { normal, underline }
		public enum SvgFontStrikeout { normal, strikeout }
		public enum SvgFontStretch { normal, condensed, expanded }
		public enum SvgLineArrowType { attribute_not_set, normal }
		public enum SvgLineStyle { solid, dot, arrow }
		public enum SvgPenDashStyle { solid, dot, dash, dashdot, dashdotdot }
		public enum SvgPenLineCap { round, square, flat, triangle, noAnchor, squareAnchor, roundAnchor, diamondAnchor, arrowAnchor, anchorMask }
		public enum SvgTrapeziaType { attribute_not_set, equilateral, left, parallelogram, right_angled_triangle_left, right_angled_triangle_right }

		public SvgAttributeType AttributeType;
		public string Name;
		public SvgAttributeDataType AttributeDataType;
		public SvgAttributeGroup AttributeGroup;
		public ArrayList AttributeEnumValues;
		public object Value;

		public SvgAttribute(SvgAttributeType type)
		{
			AttributeType = type;
			AttributeDataType = SvgAttributeDataType.datatypeString;
			switch (type)
			{
				case SvgAttributeType.attrCore_Id: Init("id", SvgAttributeGroup.groupCore); break;
				case SvgAttributeType.attrCore_XmlBase: Init("xml:base", SvgAttributeGroup.groupCore); break;
				case SvgAttributeType.attrCore_XmlLang: Init("xml:lang", SvgAttributeGroup.groupCore); break;
				case SvgAttributeType.attrCore_XmlSpace: Init("xml:space", SvgAttributeGroup.groupCore); break;
				case SvgAttributeType.attrSvg_XmlNs: Init("xmlns", SvgAttributeGroup.groupSvg); break;
				case SvgAttributeType.attrSvg_Version: Init("version", SvgAttributeGroup.groupSvg); break;
				case SvgAttributeType.attrStyle_Class: Init("class", SvgAttributeGroup.groupStyle); break;
				case SvgAttributeType.attrStyle_Style: Init("style", SvgAttributeGroup.groupStyle); break;
				case SvgAttributeType.attrPaint_Fill: InitColor("fill"); break;
				case SvgAttributeType.attrPaint_Stroke: InitColor("stroke"); break;
				case SvgAttributeType.attrPaint_StrokeWidth: Init("stroke-width", SvgAttributeGroup.groupPaint); break;
				case SvgAttributeType.attrPaint_LineStyle: InitEnum("LineStyle", SvgAttributeGroup.groupPaint, "solid", "dot", "arrow"); break;
				case SvgAttributeType.attrPaint_PenDashStyle: InitEnum("PenDashStyle", SvgAttributeGroup.groupPaint, "solid", "dot", "dash", "dashdot", "dashdotdot"); break;
				case SvgAttributeType.attrPaint_PenStartCap: InitEnum("PenStartCap", SvgAttributeGroup.groupPaint, LineCapNames); break;
				case SvgAttributeType.attrPaint_PenEndCap: InitEnum("PenEndCap", SvgAttributeGroup.groupPaint, LineCapNames); break;
				case SvgAttributeType.attrFont_Family: Init("font-family", SvgAttributeGroup.groupFont); break;
				case SvgAttributeType.attrFont_Size: Init("font-size", SvgAttributeGroup.groupFont); break;
				case SvgAttributeType.attrFont_SizeAdjust: Init("font-size-adjust", SvgAttributeGroup.groupFont); break;
				case SvgAttributeType.attrFont_Style: InitEnum("font-style", SvgAttributeGroup.groupFont, "", "normal", "italic"); break;
				case SvgAttributeType.attrFont_Variant: Init("font-variant", SvgAttributeGroup.groupFont); break;
				case SvgAttributeType.attrFont_Weight: InitEnum("font-weight", SvgAttributeGroup.groupFont, "", "normal", "bold"); break;
				case SvgAttributeType.attrFont_Stretch: InitEnum("font-stretch", SvgAttributeGroup.groupFont, "", "condensed", "expanded"); break;
				case SvgAttributeType.attrFont_Underline: InitEnum("font-underline", SvgAttributeGroup.groupFont, "", "underline"); break;
				case SvgAttributeType.attrFont_Strikeout: InitEnum("font-strikeout", SvgAttributeGroup.groupFont, "", "strikeout"); break;
				case SvgAttributeType.attrSpecific_X: Init("x", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_Y: Init("y", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_Width: Init("width", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_Height: Init("height", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_X1: Init("x1", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_Y1: Init("y1", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_X2: Init("x2", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_Y2: Init("y2", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_CX: Init("cx", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_CY: Init("cy", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_R: Init("r", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_RX: Init("rx", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_RY: Init("ry", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_DX: Init("dx", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_DY: Init("dy", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_Rotate: Init("rotate", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_TextLength: Init("textLength", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_LengthAdjust: InitEnum("lengthAdjust", SvgAttributeGroup.groupSpecific, "spacing", "spacingAndGlyphs"); break;
				case SvgAttributeType.attrSpecific_Points: Init("points", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_PathData: Init("d", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_PathLength: Init("pathLength", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_Transform: Init("transform", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_Lock: Init("Lock", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_HorizFlip: Init("HorizFlip", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_VertFlip: Init("VertFlip", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_3DPoints: Init("Point3Ds", SvgAttributeGroup.groupSpecific); break;
				case SvgAttributeType.attrSpecific_3DColor1: InitColor("FillColor1"); break;
				case SvgAttributeType.attrSpecific_3DColor2: InitColor("FillColor2"); break;
				case SvgAttributeType.attrSpecific_3DColor3: InitColor("FillColor3"); break;
				case SvgAttributeType.attrSpecific_3DColor4: InitColor("FillColor4"); break;
				case SvgAttributeType.attrSpecific_3DColor5: InitColor("FillColor5"); break;
				case SvgAttributeType.attrSpecific_3DColor6: InitColor("FillColor6"); break;
				case SvgAttributeType.attrLine_StartArrow: InitEnum("StartArrow", SvgAttributeGroup.groupPaint, "", "normal"); break;
				case SvgAttributeType.attrLine_EndArrow: InitEnum("EndArrow", SvgAttributeGroup.groupPaint, "", "normal"); break;
				case SvgAttributeType.attrTrapeziaType: InitEnum("TrapeziaType", SvgAttributeGroup.groupSpecific, "", "equilateral", "left", "parallelogram", "right_angled_triangle_left", "right_angled_triangle_right"); break;
				case SvgAttributeType.attrXLink_HRef: InitHRef("xlink:href"); break;
				case SvgAttributeType.attrImage_HRef: InitHRef("ImageHRef"); break;
				case SvgAttributeType.attrXLink_Target: Init("Target", SvgAttributeGroup.groupXLink); break;
				case SvgAttributeType.attrXLink_Voice: Init("Voice", SvgAttributeGroup.groupXLink); break;
				case SvgAttributeType.attrXLink_Voice_StartTime: Init("VoiceStartTime", SvgAttributeGroup.groupXLink); break;
				case SvgAttributeType.attrXLink_Voice_StopTime: Init("VoiceStopTime", SvgAttributeGroup.groupXLink); break;
				case SvgAttributeType.attrProperty_OrderOfShow: Init("OrderOfShow", SvgAttributeGroup.groupProperty); break;
				case SvgAttributeType.attrProperty_SpecialShowMode: Init("ShowMode", SvgAttributeGroup.groupProperty); break;
				case SvgAttributeType.attrPageShowScreenShade: Init("ShowScreenShade", SvgAttributeGroup.groupPage); break;
				case SvgAttributeType.attrPageShowSpotLight: Init("ShowSpotLight", SvgAttributeGroup.groupPage); break;
				case SvgAttributeType.attrPageShowSelfResearch: Init("ShowSelfResearch", SvgAttributeGroup.groupPage); break;
				case SvgAttributeType.attrPageShowCoResearch: Init("ShowCoResearch", SvgAttributeGroup.groupPage); break;
				case SvgAttributeType.attrPageIsSummaryToday: Init("IsSummaryToday", SvgAttributeGroup.groupPage); break;
				case SvgAttributeType.attrPageIsAssignmentToday: Init("IsAssignmentToday", SvgAttributeGroup.groupPage); break;
				case SvgAttributeType.attrPageIsGuideToday: Init("IsGuideToday", SvgAttributeGroup.groupPage); break;
			}
		}

		private static readonly string[] LineCapNames = { "round", "square", "flat", "triangle", "noAnchor", "squareAnchor", "roundAnchor", "diamondAnchor", "arrowAnchor", "anchorMask" };

		private void Init(string name, SvgAttributeGroup group)
		{
			Name = name;
			AttributeGroup = group;
		}

		private void InitColor(string name)
		{
			Init(name, SvgAttributeGroup.groupPaint);
			AttributeDataType = SvgAttributeDataType.datatypeColor;
		}

		private void InitHRef(string name)
		{
			Init(name, SvgAttributeGroup.groupXLink);
			AttributeDataType = SvgAttributeDataType.datatypeHRef;
		}

		private void InitEnum(string name, SvgAttributeGroup group, params string[] values)
		{
			Init(name, group);
			AttributeDataType = SvgAttributeDataType.datatypeEnum;
			AttributeEnumValues = new ArrayList(values);
		}

		/// <summary>
		/// Reads what GetXML writes for a colour, also "#RGB", "rgb(r,g,b)" and colour names;
		/// "none" and empty text give Color.Transparent.
		/// </summary>
		public Color String2Color(string text)
		{
			string value = text.Trim();
			if (value.Length == 0 || string.Compare(value, "none", true) == 0 || string.Compare(value, "transparent", true) == 0)
				return Color.Transparent;
			if (value.StartsWith("#") && value.Length == 9)
				return Color.FromArgb(Convert.ToInt32(value.Substring(1), 16));
			if (value.StartsWith("rgb(", StringComparison.OrdinalIgnoreCase) && value.EndsWith(")"))
			{
				string[] parts = value.Substring(4, value.Length - 5).Split(',');
				return Color.FromArgb(int.Parse(parts[0].Trim()), int.Parse(parts[1].Trim()), int.Parse(parts[2].Trim()));
			}
			return ColorTranslator.FromHtml(value);
		}

		private static string Color2String(Color color)
		{
			if (color.A == 0)
				return "none";
			if (color.IsNamedColor)
				return color.Name;
			if (color.A == 255)
				return string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
			return "#" + color.ToArgb().ToString("X8");
		}

		public string GetXML()
		{
			if (Value == null)
				return "";
			string text;
			switch (AttributeDataType)
			{
				case SvgAttributeDataType.datatypeColor:
					text = Color2String((Color)Value);
					break;
				case SvgAttributeDataType.datatypeEnum:
					int index = Convert.ToInt32(Value);
					text = index >= 0 && index < AttributeEnumValues.Count ? (string)AttributeEnumValues[index] : "";
					break;
				default:
					text = Convert.ToString(Value, SvgElement.localFormatProvider);
					break;
			}
			if (text.Length == 0)
				return "";
			return " " + Name + "=\"" + System.Security.SecurityElement.Escape(text) + "\"";
		}
	}
}
