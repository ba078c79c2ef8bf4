/*
 * Models an editable SVG text element whose visible content is a chain of tspan children.
 * Properties read and write the base element's attribute table; FinishEleAttr parses those strings
 * into center, size and rotate-center fields, and SvgEnd writes the fields back and commits them
 * as the baseline that drags start from. updateFontAttr restyles the tspans and, when width,
 * family or size change, rebuilds them with line wrapping and recomputes the size and handle
 * rectangles. GetModifiableAttributes and SetModifiableAttributes pack and restore this state as
 * one delimited string.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.ComponentModel;
using SvgAttributeType = SVGLib.SvgAttribute.SvgAttributeType;
using SvgLengthAdjust = SVGLib.SvgAttribute.SvgLengthAdjust;
using SvgFontStyle = SVGLib.SvgAttribute.SvgFontStyle;
using SvgFontWeight = SVGLib.SvgAttribute.SvgFontWeight;
using SvgFontUnderline = SVGLib.SvgAttribute.SvgFontUnderline;
using SvgFontStrikeout = SVGLib.SvgAttribute.SvgFontStrikeout;
using SvgFontStretch = SVGLib.SvgAttribute.SvgFontStretch;
using OperationType = SVGLib.SvgOperation.OperationType;

namespace SVGLib
{
	/// <summary>
	/// Size is held twice: nWidth/nHeight follow the live edit, while nWidth0/nHeight0 are the
	/// committed baseline. SvgStretch measures drags against the baseline, and SvgEnd copies the
	/// live values back into it.
	/// </summary>
	public class SvgText : SvgElement
	{
		/// <summary>
		/// Current width and height of the text box in user units. They set the wrap limit in
		/// updateFontAttr and the size of the bounding and handle rectangles.
		/// </summary>
		public float nWidth;
		public float nHeight;
		/// <summary>
		/// Baseline size taken at the last SvgEnd, or at FinishEleAttr when no translation was
		/// folded in. Both stretch overloads measure the pointer against it.
		/// </summary>
		public float nWidth0;
		public float nHeight0;

		//core attributes
		[Category("(Core)"), 

		Description("Specifies a base URI other than the base URI of the document or " +
		"external entity."),
		Browsable(false)]

		public string XmlBase
		{
			get{return GetAttributeStringValue(SvgAttributeType.attrCore_XmlBase); }
			set{SetAttributeValue(SvgAttributeType.attrCore_XmlBase, value);}
		}
		[Category("(Core)"), 

		Description("Standard XML attribute to specify the language (e.g., English) " +
		"used in the contents and attribute values of particular elements."),
		Browsable(false)]
		public string XmlLang
		{
			get{return GetAttributeStringValue(SvgAttributeType.attrCore_XmlLang); }
			set{SetAttributeValue(SvgAttributeType.attrCore_XmlLang, value);}
		}
		[Category("(Core)"), 

		Description("Standard XML attribute to specify whether white space is preserved " +
		"in character data. "+"The only possible values are default and preserve."),
		Browsable(false)]
		public string XmlSpace
		{
			get{return GetAttributeStringValue(SvgAttributeType.attrCore_XmlSpace); }
			set{SetAttributeValue(SvgAttributeType.attrCore_XmlSpace, value);}
		}

		//style attributes
		[Category("Style"), 

		Description("This attribute assigns a (CSS) class name or set of class " +
		"names to an element."),
		Browsable(false)]
		public string Class
		{
			get{return GetAttributeStringValue(SvgAttributeType.attrStyle_Class); }
			set{SetAttributeValue(SvgAttributeType.attrStyle_Class, value);}
		}
		[Category("Style"), 

		Description("This attribute specifies style information for the current element. " +
		"The style attribute specifies style information for a single element."),
		Browsable(false)]
		public string Style
		{
			get{return GetAttributeStringValue(SvgAttributeType.attrStyle_Style); }
			set{SetAttributeValue(SvgAttributeType.attrStyle_Style, value);}
		}

		//paint
		[Category("绘制"), 

		Description("颜色"),DisplayName("颜色")]
		public Color Fill
		{
			get{return GetAttributeColorValue(SvgAttributeType.attrPaint_Fill); }
			set{SetAttributeValue(SvgAttributeType.attrPaint_Fill, value);}
		}

		//specific
		[Category("(Specific)"), 

		Description("The value of the element."), 
		Browsable(false)]
		public string Value
		{
			// The text content lives in m_strElementValue rather than the attribute table; the
			// constructor sets m_bHasValue so the element is treated as one that carries a value.
			get{return m_strElementValue;}
			set{m_strElementValue = value;}
		}
		[Category("(Specific)"), 

		Description("The x-axis coordinate of the side of the element which has the smaller " +
			"x-axis coordinate value in the current user coordinate system. If the " + 
			"attribute is not specified, the effect is as if a value of 0 were specified."), 
		Browsable(false)]
		public string X
		{
			get{return GetAttributeStringValue(SvgAttributeType.attrSpecific_X); }
			set{SetAttributeValue(SvgAttributeType.attrSpecific_X, value);}
		}
		[Category("(Specific)"), 

		Description("The y-axis coordinate of the side of the element which has the smaller " +
			"y-axis coordinate value in the current user coordinate system. If the " + 
			"attribute is not specified, the effect is as if a value of 0 were specified."), 
		Browsable(false)]
		public string Y
		{
			get{return GetAttributeStringValue(SvgAttributeType.attrSpecific_Y); }
			set{SetAttributeValue(SvgAttributeType.attrSpecific_Y, value);}
		}
		[Category("(Specific)"), 

		Description("The x-axis coordinate of the side of the element which has the smaller " +
			"x-axis coordinate value in the current user coordinate system. If the " + 
			"attribute is not specified, the effect is as if a value of 0 were specified."), 
		Browsable(false)]
		public string RX
		{
			get{return GetAttributeStringValue(SvgAttributeType.attrSpecific_RX); }
			set{SetAttributeValue(SvgAttributeType.attrSpecific_RX, value);}
		}
		[Category("(Specific)"), 

		Description("The y-axis coordinate of the side of the element which has the smaller " +
			"y-axis coordinate value in the current user coordinate system. If the " + 
			"attribute is not specified, the effect is as if a value of 0 were specified."), 
		Browsable(false)]
		public string RY
		{
			get{return GetAttributeStringValue(SvgAttributeType.attrSpecific_RY); }
			set{SetAttributeValue(SvgAttributeType.attrSpecific_RY, value);}
		}
		[Category("(Specific)"), 

		Description("Width of the element. A value of zero disables rendering of the element."), 
		Browsable(false)]
		public string Width
		{
			get{return GetAttributeStringValue(SvgAttributeType.attrSpecific_Width); }
			set{SetAttributeValue(SvgAttributeType.attrSpecific_Width, value);}
		}
		[Category("(Specific)"), 

		Description("Height of the element. A value of zero disables rendering of the element."), 
		Browsable(false)]
		public string Height
		{
			get{return GetAttributeStringValue(SvgAttributeType.attrSpecific_Height); }
			set{SetAttributeValue(SvgAttributeType.attrSpecific_Height, value);}
		}
		[Category("(Specific)"), 

		Description("Shifts in the current text position along the x-axis for the characters " +
			"within this element or any of its descendants."), 
		Browsable(false)]
		public string DX
		{
			get{return GetAttributeStringValue(SvgAttributeType.attrSpecific_DX); }
			set{SetAttributeValue(SvgAttributeType.attrSpecific_DX, value);}
		}
		[Category("(Specific)"), 

		Description("Shifts in the current text position along the y-axis for the characters " +
			"within this element or any of its descendants."), 
		Browsable(false)]
		public string DY
		{
			get{return GetAttributeStringValue(SvgAttributeType.attrSpecific_DY); }
			set{SetAttributeValue(SvgAttributeType.attrSpecific_DY, value);}
		}
		[Category("(Specific)"), 

		Description("The supplemental rotation about the current text position that will be " +
			"applied to all of the glyphs corresponding to each character within " +
			"this element."), 
		Browsable(false)]
		public string Rotate
		{
			get{return GetAttributeStringValue(SvgAttributeType.attrSpecific_Rotate); }
			set{SetAttributeValue(SvgAttributeType.attrSpecific_Rotate, value);}
		}
		[Category("(Specific)"), 

		Description("The author's computation of the total sum of all of the advance values " +
			"that correspond to character data within this element, including the " +
			"advance value on the glyph (horizontal or vertical), the effect of " +
			"properties 'kerning', 'letter-spacing' and 'word-spacing' and " +
			"adjustments due to attributes dx and dy on 'tspan' elements. " +
			"This value is used to calibrate the user agent's own calculations with " +
			"that of the author."), 
		Browsable(false)]
		public string TextLength
		{
			get{return GetAttributeStringValue(SvgAttributeType.attrSpecific_TextLength); }
			set{SetAttributeValue(SvgAttributeType.attrSpecific_TextLength, value);}
		}
		[Category("(Specific)"), 

		Description("Indicates the type of adjustments which the user agent shall make to " +
			"make the rendered length of the text match the value specified on the " +
			"textLength attribute."), 
		Browsable(false)]
		public SvgLengthAdjust LengthAdjust
		{
			// The enum is stored as an int in the attribute table and cast back on read. The
			// constructor registers it with 0, so an untouched element reads back as the enum
			// member whose value is 0.
			get{return (SvgLengthAdjust)GetAttributeIntValue(SvgAttributeType.attrSpecific_LengthAdjust); }
			set{SetAttributeValue(SvgAttributeType.attrSpecific_LengthAdjust, (int)value);}
		}

		//Font
		[Category("Font"), 

		Description("Indicates which font family is to be used to render the text, "+
			"specified as a prioritized list of font family names and/or "+
			"generic family names."), 
		Browsable(false)]
		public string FontFamily
		{
			get{return GetAttributeStringValue(SvgAttributeType.attrFont_Family); }
			set{SetAttributeValue(SvgAttributeType.attrFont_Family, value);}
		}

		[Category("Font"), 

		Description("This property refers to the size of the font from baseline to " +
			"baseline when multiple lines of text are set solid in a multiline " +
			"layout environment."), 
		Browsable(false)]
		public string FontSize
		{
			get{return GetAttributeStringValue(SvgAttributeType.attrFont_Size); }
			set{
				// A trailing "pt" unit is removed before storing. TrimEnd strips the whole
				// trailing run of 'p' and 't' characters, so "12pt" is stored as "12". Values
				// without that suffix, and null, are stored as given.
				if(value!=null && value.EndsWith("pt"))
				{
					const string strId = "pt";
					value = value.TrimEnd(strId.ToCharArray());
				}
				SetAttributeValue(SvgAttributeType.attrFont_Size, value);
			}
		}

		[Category("Font"), 

		Description("This property allows authors to specify an aspect value for an " +
			"element that will preserve the x-height of the first choice " +
			"font in a substitute font."), 
		Browsable(false)]
		public string SizeAdjust
		{
			get{return GetAttributeStringValue(SvgAttributeType.attrFont_SizeAdjust); }
			set{SetAttributeValue(SvgAttributeType.attrFont_SizeAdjust, value);}
		}

		[Category("Font"), 

		Description("This property allows authors to specify fontstyle"), 
		Browsable(false)]
		public SvgFontStyle FontStyle
		{
			get{return (SvgFontStyle)GetAttributeIntValue(SvgAttributeType.attrFont_Style); }
			set{SetAttributeValue(SvgAttributeType.attrFont_Style, (int)value);}
		}

		[Category("Font"), 

		Description("This property allows authors to specify fontstyle"), 
		Browsable(false)]
		public SvgFontWeight FontWeight
		{
			get{return (SvgFontWeight)GetAttributeIntValue(SvgAttributeType.attrFont_Weight); }
			set{SetAttributeValue(SvgAttributeType.attrFont_Weight, (int)value);}
		}

		[Category("Font"), 

		Description("This property indicates whether this text is underlined or not"), 
		Browsable(false)]
		public SvgFontUnderline Underline
		{
			get{return (SvgFontUnderline)GetAttributeIntValue(SvgAttributeType.attrFont_Underline); }
			set{SetAttributeValue(SvgAttributeType.attrFont_Underline, (int)value);}
		}

		[Category("Font"), 

		Description("This property indicates whether this text is strikeout or not"), 
		Browsable(false)]
		public SvgFontStrikeout Strikeout
		{
			get{return (SvgFontStrikeout)GetAttributeIntValue(SvgAttributeType.attrFont_Strikeout); }
			set{SetAttributeValue(SvgAttributeType.attrFont_Strikeout, (int)value);}
		}

		[Category("Font"), 

		Description("This property indicates the desired amount of condensing or expansion " +
			"in the glyphs used to render the text."), 
		Browsable(false)]
		public SvgFontStretch Stretch
		{
			get{return (SvgFontStretch)GetAttributeIntValue(SvgAttributeType.attrFont_Stretch); }
			set{SetAttributeValue(SvgAttributeType.attrFont_Stretch, (int)value);}
		}

		/// <summary>
		/// When true, both SvgStretch overloads and SvgEnd return false at once, so the text can be
		/// neither resized nor committed.
		/// </summary>
		public bool fLockText = false;

		/// <summary>
		/// Registers every attribute this element reads with its default value. Width and Height
		/// start as null and the others mostly as empty strings or 0. Fill starts as
		/// Color.Transparent, which the rest of the class treats as "no colour set".
		/// </summary>
		public SvgText(SvgDoc doc):base(doc)
		{
			m_strElementName = "text";
			m_strElementFriendName = "文本";
			m_bHasValue = true;
			m_ElementType = SvgElementType.typeText;

			nWidth = 0;
			nHeight = 0;
			nWidth0 = 0;
			nHeight0 = 0;
			initLink();
			// Each attribute is added here so that the property getters and setters above find an
			// entry for it.
			AddAttr(SvgAttributeType.attrSpecific_X, "");
			AddAttr(SvgAttributeType.attrSpecific_Y, "");
			AddAttr(SvgAttributeType.attrSpecific_RX, "");
			AddAttr(SvgAttributeType.attrSpecific_RY, "");
			AddAttr(SvgAttributeType.attrSpecific_Width, null);
			AddAttr(SvgAttributeType.attrSpecific_Height, null);
			AddAttr(SvgAttributeType.attrSpecific_DX, "");
			AddAttr(SvgAttributeType.attrSpecific_DY, "");
			AddAttr(SvgAttributeType.attrSpecific_Rotate, "");
			AddAttr(SvgAttributeType.attrSpecific_TextLength, "");
			AddAttr(SvgAttributeType.attrSpecific_LengthAdjust, 0);
			AddAttr(SvgAttributeType.attrStyle_Class, "");
			AddAttr(SvgAttributeType.attrStyle_Style, "");
			AddAttr(SvgAttributeType.attrPaint_Fill, Color.Transparent);
			AddAttr(SvgAttributeType.attrFont_Family, "");
			AddAttr(SvgAttributeType.attrFont_Size, "");
			AddAttr(SvgAttributeType.attrFont_SizeAdjust, "");
			AddAttr(SvgAttributeType.attrFont_Style, 0);
			AddAttr(SvgAttributeType.attrFont_Variant, "");
			AddAttr(SvgAttributeType.attrFont_Weight, 0);
			AddAttr(SvgAttributeType.attrFont_Underline, 0);
			AddAttr(SvgAttributeType.attrFont_Strikeout, 0);
		}

		/// <summary>
		/// Measures how far text advances, trailing spaces included. It measures text+"A" twice:
		/// range 0 covers the whole string plus the "A", and range 1 covers only the "A". The
		/// difference is the width of text alone. For "ab", range 0 is (0,3) over "abA" and range 1
		/// is (2,1) over "A". The measuring box is a fixed 1024 by 768.
		/// </summary>
		private float GetTextLength(string text, System.Drawing.Font font, Graphics g)
		{
			RectangleF rectf = new RectangleF(0, 0, 1024, 768);
			CharacterRange[] characterRanges = { new CharacterRange(0, text.Length + 1),
				new CharacterRange(text.Length, 1) };
			StringFormat sformat = new StringFormat();
			// Without MeasureTrailingSpaces, trailing blanks would be dropped from the measured
			// region, and runs ending in spaces would be placed too far left.
			sformat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

			sformat.Alignment = StringAlignment.Near;
			sformat.SetMeasurableCharacterRanges(characterRanges);
			try
			{
				// If MeasureCharacterRanges throws, the catch falls back to MeasureString. That
				// width includes the padding MeasureString adds, so it is not exact.
				Region[] regions = g.MeasureCharacterRanges(text+"A", font, rectf, sformat);
				float fLen = regions[0].GetBounds(g).Width - regions[1].GetBounds(g).Width;
				foreach(Region r in regions)
					r.Dispose();
				return fLen;
			}catch(Exception)
			{
				return g.MeasureString(text, font).Width;
			}
			finally
			{
				// The StringFormat is disposed in finally on both the measured path and the
				// fallback path.
				sformat.Dispose();
			}
		}

		//v4.3n update font associated attributes
		//if you want to leave that parameter remain, just give it 'null', '-1(int)' or 'Color.Transparent'
		//v4.3n update font whole size

		public void updateFontAttr(string sFontFamily, float fFontSize, int italic, int bold, int underline, int strikeout, Color color, float width, Graphics g)
		{
			//checking for 'Ahrom'
			if(sFontFamily != null)
			{
				// When these two font families are chosen, bold or italic is forced on whenever
				// the caller asked to clear it. A value of -1 ("leave unchanged") is not affected
				// by this.
				if(sFontFamily.StartsWith("Aharoni") && bold == 0)
					bold = 1;
				//v4.3n checking for 'Monotype Corsiva'
				if(sFontFamily.StartsWith("Monotype Corsiva") && italic == 0)
					italic = 1;
			}
			else
			{
				// With no new family given, the same forcing is checked against the element's
				// current FontFamily.
				if(this.FontFamily.StartsWith("Aharoni") && bold == 0)
					bold = 1;
				if(this.FontFamily.StartsWith("Monotype Corsiva") && italic == 0)
					italic = 1;
			}

			//since 'color' would not affect 'nWidth' or 'nHeight' at all, it'll be set here
			if(color != Color.Transparent)
			{
				//update entire element
				this.Fill = color;

				//update every tspan
				SvgTSpan ts = (SvgTSpan)getChild();
				// Colour changes neither size nor layout, so they are pushed to the element and
				// every child here without any rebuild. The loop casts each child to SvgTSpan.
				while(ts != null)
				{
					ts.Fill = color;
					ts = (SvgTSpan)ts.getNext();
				}
			}

			//right here, we start checking if we should re-render every tspan for every setting (italic, bold, underline, strikeout)
			if(italic >= 0 || bold >= 0 || underline >= 0 || strikeout >= 0)
			{
				//first of all, update our text element's attribute first
				if(italic > 0)
					this.FontStyle = SvgFontStyle.italic;
				else if(italic == 0)
					this.FontStyle = SvgFontStyle.normal;

				// Bold follows the same tri-state rule as italic: above 0 sets it, 0 clears it,
				// negative leaves it unchanged.
				if(bold > 0)
					this.FontWeight = SvgFontWeight.bold;
				else if(bold == 0)
					this.FontWeight = SvgFontWeight.normal;

				if(underline > 0)
				{
					this.Underline = SvgFontUnderline.underline;
				}
				else if(underline == 0)
				{
					this.Underline = SvgFontUnderline.normal;
				}

				if(strikeout > 0)
				{
					this.Strikeout = SvgFontStrikeout.strikeout;
				}
				else if(strikeout == 0)
				{
					this.Strikeout = SvgFontStrikeout.normal;
				}



				//then , update children
				SvgElement ts = getChild();
				// For each tspan, every flag that was given rebuilds tspanFont. The old Font is
				// disposed and a new one is built from the same family and size with the style bit
				// set or cleared. The SVG attribute is then updated to match.
				while(ts != null)
				{
					if(ts.getElementType() == SvgElementType.typeTSpan)
					{
						//italic part
						if(italic >= 0)
						{
							// The style is read from the current font, so other bits already set
							// by earlier passes in this loop, such as bold, are kept.
							FontStyle fs = ((SvgTSpan)ts).tspanFont.Style;
							if(italic > 0)
								fs |= System.Drawing.FontStyle.Italic;
							else
								fs &= ~System.Drawing.FontStyle.Italic;

							string ff = ((SvgTSpan)ts).tspanFont.FontFamily.Name;
							float fi = ((SvgTSpan)ts).tspanFont.Size;
							((SvgTSpan)ts).tspanFont.Dispose();
							//checking for 'Ahrom'
							if(ff.StartsWith("Aharoni"))
							{
								((SvgTSpan)ts).tspanFont = new Font(ff, fi, fs | System.Drawing.FontStyle.Bold);
							}
							else if(ff.StartsWith("Monotype Corsiva"))
							{
								((SvgTSpan)ts).tspanFont = new Font(ff, fi, fs | System.Drawing.FontStyle.Italic);
							}
							else
							{
								((SvgTSpan)ts).tspanFont = new Font(ff, fi, fs);
							}
							((SvgTSpan)ts).FontStyle = (italic > 0)? SvgFontStyle.italic : SvgFontStyle.normal;
						}

						//bold part
						if(bold >= 0)
						{
							// Bold goes through the same rebuild as italic. The two named families
							// keep their forced bold or italic bit whatever the flags say.
							FontStyle fs = ((SvgTSpan)ts).tspanFont.Style;
							if(bold > 0)
								fs |= System.Drawing.FontStyle.Bold;
							else
								fs &= ~System.Drawing.FontStyle.Bold;

							string ff = ((SvgTSpan)ts).tspanFont.FontFamily.Name;
							float fi = ((SvgTSpan)ts).tspanFont.Size;
							((SvgTSpan)ts).tspanFont.Dispose();
							//checking for 'Ahrom'
							if(ff.StartsWith("Aharoni"))
							{
								((SvgTSpan)ts).tspanFont = new Font(ff, fi, fs | System.Drawing.FontStyle.Bold);
							}
							else if(ff.StartsWith("Monotype Corsiva"))
							{
								((SvgTSpan)ts).tspanFont = new Font(ff, fi, fs | System.Drawing.FontStyle.Italic);
							}
							else
							{
								((SvgTSpan)ts).tspanFont = new Font(ff, fi, fs);
							}
							((SvgTSpan)ts).FontWeight = (bold > 0)? SvgFontWeight.bold : SvgFontWeight.normal;
						}

						//underline part
						if(underline >= 0)
						{
							// Underline and strikeout rebuild the font without the family-specific
							// forcing.
							FontStyle fs = ((SvgTSpan)ts).tspanFont.Style;
							if(underline > 0)
								fs |= System.Drawing.FontStyle.Underline;
							else
								fs &= ~System.Drawing.FontStyle.Underline;

							string ff = ((SvgTSpan)ts).tspanFont.FontFamily.Name;
							float fi = ((SvgTSpan)ts).tspanFont.Size;
							((SvgTSpan)ts).tspanFont.Dispose();
							((SvgTSpan)ts).tspanFont = new Font(ff, fi, fs);
							((SvgTSpan)ts).Underline = (underline > 0)? SvgFontUnderline.underline : SvgFontUnderline.normal;
						}

						//strikeout part
						if(strikeout >= 0)
						{
							FontStyle fs = ((SvgTSpan)ts).tspanFont.Style;
							if(strikeout > 0)
								fs |= System.Drawing.FontStyle.Strikeout;
							else
								fs &= ~System.Drawing.FontStyle.Strikeout;

							string ff = ((SvgTSpan)ts).tspanFont.FontFamily.Name;
							float fi = ((SvgTSpan)ts).tspanFont.Size;
							((SvgTSpan)ts).tspanFont.Dispose();
							((SvgTSpan)ts).tspanFont = new Font(ff, fi, fs);
							((SvgTSpan)ts).Strikeout = (strikeout > 0)? SvgFontStrikeout.strikeout : SvgFontStrikeout.normal;
						}

					}

					ts = ts.getNext();
				}
			}

			//in the end, re-check whether we need to re-render every tspan according to 'width' and 'font size'
			if(width <= 0 && sFontFamily == null && fFontSize <= 0)
				return;

			//v4.3n update font size part
			float fWidth = 0, fHeight = 0;

			// fWidth is the change from the baseline width; it is later used to shift the center.
			// For example, nWidth0 = 100 and width = 140 give fWidth = 40.
			if(width > 0)
			{
				fWidth = width - nWidth0;
				nWidth = width;
			}

			// The rebuild only runs when the element has children. Without children, only the
			// center shift and the handle rectangles below are recomputed.
			if(this.getChild() != null)
			{
				if(sFontFamily != null)
					this.FontFamily = sFontFamily;

				if(fFontSize > 0)
					this.FontSize = fFontSize.ToString("f2", localFormatProvider);

				// The RichTextBox serves as a styled text buffer. Every tspan's text is appended
				// and given that tspan's font and colour, so each character can later be read back
				// with its own font and colour through Select.
				System.Windows.Forms.RichTextBox tb = new System.Windows.Forms.RichTextBox();
				tb.Multiline = true;

				SvgElement ts = this.getChild();
				string text = "";

				while(ts != null)
				{
					int pos = 0;
					if(ts.getElementType() == SvgElementType.typeTSpan)
					{
						text = ((SvgTSpan)ts).getElementValue();
						// The buffer length is recorded before appending, so Select then covers
						// exactly the text just added.
						pos = tb.Text.Length;
						//v4.3n : add all new text at the bottom
						tb.AppendText(text);
						tb.Select(pos, text.Length);

						//check for 'FontFamily'
						sFontFamily = sFontFamily == null? ((SvgTSpan)ts).FontFamily : sFontFamily;

						InstalledFontCollection installedFonts = new InstalledFontCollection();
						bool bexist = false;
						// The name counts as installed if any installed family's string form
						// contains it. Otherwise the family object is built from the fallback
						// family named below.
						for(int k=0; k<installedFonts.Families.GetLength(0); k++)
						{
							string sTemp = installedFonts.Families[k].ToString();
							if(sTemp.Contains(sFontFamily))
							{
								bexist = true;
							}
						}

						FontFamily fontFamily;
						if(bexist)
							fontFamily = new FontFamily(sFontFamily);
						else
							fontFamily = new FontFamily("Arial");

						// The selection font is set only when the family offers the tspan's
						// current style. If it does not, the appended text keeps the box's default
						// font.
						if(fontFamily.IsStyleAvailable(((SvgTSpan)ts).tspanFont.Style))
						{
							try
							{
								// A negative fFontSize keeps each tspan's own nFontSize; otherwise
								// the new size applies to every run.
								tb.SelectionFont = new Font(sFontFamily, ((fFontSize<0)? ((SvgTSpan)ts).nFontSize : fFontSize), 
									((SvgTSpan)ts).tspanFont.Style);
							}
							catch(Exception)
							{
								// If the Font cannot be built, the method returns here before any
								// tspan is deleted. The old tspans stay in place and the element
								// size is left unchanged.
								fontFamily.Dispose();
								tb.Dispose();
								return;
							}
						}
						fontFamily.Dispose();
						if(((SvgTSpan)ts).Fill != Color.Transparent)
						{
							tb.SelectionColor = ((SvgTSpan)ts).Fill;
						}
						else
						{
							tb.SelectionColor = Color.Black;
						}
					}

					ts = ts.getNext();
				}

				//v4.3 remove all existing tspans
				ts = this.getChild();
				// Every tspan is removed before the rebuild. The first child is read again after
				// each deletion instead of following getNext from the removed node.
				while(ts != null)
				{
					if(ts.getElementType() == SvgElementType.typeTSpan)
					{
						m_doc.DeleteElement(ts);
					}
					ts = this.getChild();
				}

				//ready to re-build tspans using text in RichTextBox
				string curChar, spanText = "", fontName, fontSize;

				// nPos1 is the start index of the pending run in the buffer. nPos2 is the height
				// of the tallest font on the current line, used as the baseline offset, so each
				// tspan's Y is ynow + nPos2.
				int nPos1 = -1;
				int nPos2 = -1;
				int nTextLength = tb.TextLength;

				float xnow = 0.0f;
				float ynow = 0.0f;
				float nMaxWidth = 0.0f;

				Font f1, f2;
				Color c1, c2;
				RectangleF rf = new RectangleF(0.0f, 0.0f, nWidth + 400.0f, nHeight + 400.0f);

				// By now all tspans have been deleted, so an empty buffer leaves the element with
				// no tspans and its stored size unchanged.
				if(tb.TextLength <= 0)
				{
					tb.Dispose();
					return;
				}

				// The first character's font and colour open the first run (f2, c2), and its font
				// height starts the first line's baseline offset.
				tb.Select(0,1);
				curChar = tb.SelectedText;
				f1 = tb.SelectionFont;
				c1 = tb.SelectionColor;

				f2 = f1;
				c2 = c1;
				nPos2 = f1.Height;

				// A single character becomes one tspan on the first line. Its measured width
				// becomes nMaxWidth.
				if(nTextLength == 1)
				{
					fontName = f2.FontFamily.Name;
					fontSize = f2.Size.ToString(localFormatProvider);

					SvgTSpan ele_1 = m_doc.AddTSpan(this);

					if(ele_1 != null)
					{
						ele_1.X = xnow.ToString(localFormatProvider);
						ele_1.Y = (ynow+nPos2).ToString(localFormatProvider);
						ele_1.Fill = c2;
						ele_1.FontFamily = fontName;
						ele_1.FontSize = fontSize;

						if(f2.Italic)
						{
							ele_1.FontStyle = SvgFontStyle.italic;
						}
						else
						{
							ele_1.FontStyle = SvgFontStyle.normal;
						}
						if(f2.Bold)
						{
							ele_1.FontWeight = SvgFontWeight.bold;
						}
						else
						{
							ele_1.FontWeight = SvgFontWeight.normal;
						}
						//v4.3
						if(f2.Underline)
						{
							ele_1.Underline = SvgFontUnderline.underline;
						}
						else
						{
							ele_1.Underline = SvgFontUnderline.normal;
						}
						if(f2.Strikeout)
						{
							ele_1.Strikeout = SvgFontStrikeout.strikeout;
						}
						else
						{
							ele_1.Strikeout = SvgFontStrikeout.normal;
						}

						ele_1.Value = curChar;
						ele_1.FinishEleAttr();

						//v4.3n fix the bug of 'greatest widest'
						nMaxWidth = GetTextLength(curChar, ele_1.tspanFont, g);
					}
				}
				else if(nTextLength > 1)
				{
					// Scanning starts at index 1, because index 0 already opened the run. Each
					// character's font and colour (f1, c1) are compared with the pending run's
					// (f2, c2).
					nPos1 = 0;

					SvgTSpan firstTspanInNewLine = null;

					for(int i=1; i<=nTextLength - 1; i++)
					{
						tb.Select(i, 1);

						curChar = tb.SelectedText;
						f1 = tb.SelectionFont;
						c1 = tb.SelectionColor;

						bool newLine = false;
						// The pending run nPos1..i-1 is measured in its own font to decide whether
						// adding it would pass the wrap limit.
						SizeF sell = g.MeasureString(tb.Text.Substring(nPos1, i - nPos1), f2);

						// A line breaks at a newline character, or when the run would pass nWidth.
						// For example, with nWidth = 100, xnow = 80 and a run width of 25, 105 >
						// 100 so a new line starts.
						if(curChar == "\n" || this.nWidth < xnow + sell.Width)
						{
							newLine = true;
						}

						// A run is emitted into a tspan on a line break, on a change of font or
						// colour, or at the last character.
						if(newLine || !f1.Equals(f2) || c1 != c2 || i == nTextLength - 1)
						{
							// The last character needs special handling, because nothing follows
							// it to close its run.
							if(i == nTextLength - 1)
							{
								// If the last character starts a new style or line, two tspans are
								// written: the pending run, then the last character on its own.
								// Otherwise, the else path after this block writes the run
								// including that character.
								if(curChar != "\n" && (newLine || !f1.Equals(f2) || !c1.Equals(c2)))
								{
									if(!newLine)
									{
										if(!f2.Equals(f1))
										{
											// A taller font on the last character lowers the
											// current line's baseline. Every tspan from the line's
											// first tspan onward is moved to the new Y.
											if(nPos2 < f1.Height)
											{
												nPos2 = f1.Height;
												SvgTSpan t = firstTspanInNewLine;
												while(t != null)
												{
													t.Y = (ynow+nPos2).ToString(localFormatProvider);
													t.FinishEleAttr();
													t = (SvgTSpan)t.getNext();
												}
											}
										}
									}
								
									spanText = tb.Text.Substring(nPos1, i - nPos1);
									spanText = spanText.Replace('\t', ' ');
									fontName = f2.FontFamily.Name;
									fontSize = f2.Size.ToString(localFormatProvider);

									SvgTSpan ele_1 = m_doc.AddTSpan(this);

									if(ele_1 != null)
									{
										ele_1.X = xnow.ToString(localFormatProvider);
										ele_1.Y = (ynow+nPos2).ToString(localFormatProvider);
										ele_1.Fill = c2;
										ele_1.FontFamily = fontName;
										ele_1.FontSize = fontSize;

										if(f2.Italic)
										{
											ele_1.FontStyle = SvgFontStyle.italic;
										}
										else
										{
											ele_1.FontStyle = SvgFontStyle.normal;
										}
										if(f2.Bold)
										{
											ele_1.FontWeight = SvgFontWeight.bold;
										}
										else
										{
											ele_1.FontWeight = SvgFontWeight.normal;
										}
										//v4.3
										if(f2.Underline)
										{
											ele_1.Underline = SvgFontUnderline.underline;
										}
										else
										{
											ele_1.Underline = SvgFontUnderline.normal;
										}
										if(f2.Strikeout)
										{
											ele_1.Strikeout = SvgFontStrikeout.strikeout;
										}
										else
										{
											ele_1.Strikeout = SvgFontStrikeout.normal;
										}

										ele_1.Value = spanText;
										ele_1.FinishEleAttr();
									}

									// Before the final character is placed, a line break moves x
									// back to 0 and y down by the finished line's height.
									// Otherwise x advances past the run and nMaxWidth grows to
									// cover the last character.
									if(newLine)
									{
										xnow = 0.0f;

										ynow += nPos2;
										nPos2 = f1.Height;
									}
									else
									{
										xnow += GetTextLength(spanText, f2, g);

										string lastChar = tb.Text.Substring(i, 1);
										if(xnow + GetTextLength(lastChar, f1, g) > nMaxWidth)
											nMaxWidth = xnow + GetTextLength(lastChar, f1, g);
									}

									spanText = tb.Text.Substring(i, 1);
									spanText = spanText.Replace('\t', ' ');
									fontName = f1.FontFamily.Name;
									fontSize = f1.Size.ToString(localFormatProvider);

									SvgTSpan ele_2 = m_doc.AddTSpan(this);

									if(ele_2 != null)
									{
										ele_2.X = xnow.ToString(localFormatProvider);
										ele_2.Y = (ynow+nPos2).ToString(localFormatProvider);
										ele_2.Fill = c1;
										ele_2.FontFamily = fontName;
										ele_2.FontSize = fontSize;

										if(f1.Italic)
										{
											ele_2.FontStyle = SvgFontStyle.italic;
										}
										else
										{
											ele_2.FontStyle = SvgFontStyle.normal;
										}
										if(f1.Bold)
										{
											ele_2.FontWeight = SvgFontWeight.bold;
										}
										else
										{
											ele_2.FontWeight = SvgFontWeight.normal;
										}
										//v4.3
										if(f1.Underline)
										{
											ele_2.Underline = SvgFontUnderline.underline;
										}
										else
										{
											ele_2.Underline = SvgFontUnderline.normal;
										}
										if(f1.Strikeout)
										{
											ele_2.Strikeout = SvgFontStrikeout.strikeout;
										}
										else
										{
											ele_2.Strikeout = SvgFontStrikeout.normal;
										}

										ele_2.Value = spanText;
										ele_2.FinishEleAttr();
									}

									// Leaves the loop; i is already the last index at this point.
									break;
								}

								// The last character has the same style as the run and needs no
								// break, so it is included in the run's text.
								spanText = tb.Text.Substring(nPos1, i - nPos1 + 1);
								spanText = spanText.Replace('\t', ' ');
								fontName = f2.FontFamily.Name;
								fontSize = f2.Size.ToString(localFormatProvider);

								SvgTSpan ele_3 = m_doc.AddTSpan(this);

								if(ele_3 != null)
								{
									ele_3.X = xnow.ToString(localFormatProvider);
									ele_3.Y = (ynow+nPos2).ToString(localFormatProvider);
									ele_3.Fill = c2;
									ele_3.FontFamily = fontName;
									ele_3.FontSize = fontSize;

									if(f2.Italic)
									{
										ele_3.FontStyle = SvgFontStyle.italic;
									}
									else
									{
										ele_3.FontStyle = SvgFontStyle.normal;
									}
									if(f2.Bold)
									{
										ele_3.FontWeight = SvgFontWeight.bold;
									}
									else
									{
										ele_3.FontWeight = SvgFontWeight.normal;
									}
									//v4.3
									if(f2.Underline)
									{
										ele_3.Underline = SvgFontUnderline.underline;
									}
									else
									{
										ele_3.Underline = SvgFontUnderline.normal;
									}
									if(f2.Strikeout)
									{
										ele_3.Strikeout = SvgFontStrikeout.strikeout;
									}
									else
									{
										ele_3.Strikeout = SvgFontStrikeout.normal;
									}

									ele_3.Value = spanText;
									ele_3.FinishEleAttr();
								}

								break;
							}

							// A newline character stays at the end of the closing tspan's text and
							// the next run starts after it. Otherwise the current character opens
							// the next run.
							if(curChar == "\n")
							{
								spanText = tb.Text.Substring(nPos1, i - nPos1 + 1);
							}
							else
								spanText = tb.Text.Substring(nPos1, i - nPos1);
							spanText = spanText.Replace('\t', ' ');
							fontName = f2.FontFamily.Name;
							fontSize = f2.Size.ToString(localFormatProvider);

							SvgTSpan ele = m_doc.AddTSpan(this);

							if(ele != null)
							{
								ele.X = xnow.ToString(localFormatProvider);
								ele.Y = (ynow+nPos2).ToString(localFormatProvider);
								ele.Fill = c2;
								ele.FontFamily = fontName;
								ele.FontSize = fontSize;

								if(f2.Italic)
								{
									ele.FontStyle = SvgFontStyle.italic;
								}
								else
								{
									ele.FontStyle = SvgFontStyle.normal;
								}
								if(f2.Bold)
								{
									ele.FontWeight = SvgFontWeight.bold;
								}
								else
								{
									ele.FontWeight = SvgFontWeight.normal;
								}
								//v4.3
								if(f2.Underline)
								{
									ele.Underline = SvgFontUnderline.underline;
								}
								else
								{
									ele.Underline = SvgFontUnderline.normal;
								}
								if(f2.Strikeout)
								{
									ele.Strikeout = SvgFontStrikeout.strikeout;
								}
								else
								{
									ele.Strikeout = SvgFontStrikeout.normal;
								}

								ele.Value = spanText;
								ele.FinishEleAttr();

								// The first tspan on each line is remembered so that a taller font
								// later on the same line can move the whole line down.
								if(firstTspanInNewLine == null)
									firstTspanInNewLine = ele;
							}


							// On a line break, the finished line's end is recorded in nMaxWidth. x
							// goes back to 0, y moves down by the line height, and the new line's
							// height starts at the current character's font height.
							if(newLine)
							{
								if(xnow + GetTextLength(spanText, f2, g) > nMaxWidth)
									nMaxWidth = xnow + GetTextLength(spanText, f2, g);

								xnow = 0.0f;

								ynow += nPos2;
								nPos2 = f1.Height;
								firstTspanInNewLine = null;
							}
							else
							{
								xnow += GetTextLength(spanText, f2, g);

								// Within a line, a switch to a taller font raises the line height
								// and moves every tspan of the line so far down to match. For
								// example, a line at height 15 that meets a 22-high font moves all
								// its tspans to Y = ynow + 22.
								if(!f2.Equals(f1))
								{
									if(nPos2 < f1.Height)
									{
										nPos2 = f1.Height;

										SvgTSpan t = firstTspanInNewLine;
										while(t != null)
										{
											t.Y = (ynow+nPos2).ToString(localFormatProvider);
											t.FinishEleAttr();
											t = (SvgTSpan)t.getNext();
										}
									}
								}
							}

							if(curChar == "\n")
								nPos1 = i + 1;
							else
								nPos1 = i;
						}

						// The current character's style becomes the pending run's style for the
						// next comparison.
						f2 = f1;
						c2 = c1;
					}
				}

				//v4.3 update width and height using new dimension
				fHeight = ynow + nPos2 - nHeight;
				nHeight = (int)(ynow + nPos2);
				// Without an explicit width, the widest line measured in the rebuild becomes the
				// new width.
				if(width <= 0 && nMaxWidth > 0)
				{
					fWidth = nMaxWidth - nWidth;
					nWidth = nMaxWidth;
				}

				tb.Dispose();
			}

			// On a rotated element, the size change is rotated by the committed angle, so the
			// center moves along the rotated axes. At 90 degrees, (fWidth, fHeight) = (10, 0)
			// becomes (0, 10).
			if(m_bRotated)
			{
				double x = fWidth * Math.Cos(m_nRotateAngle0 * Math.PI / 180.0) - fHeight * Math.Sin(m_nRotateAngle0 * Math.PI / 180.0);
				double y = fHeight * Math.Cos(m_nRotateAngle0 * Math.PI / 180.0) + fWidth * Math.Sin(m_nRotateAngle0 * Math.PI / 180.0);
				fWidth = (float)x;
				fHeight = (float)y;
			}

			// Only an explicit width moves the center, by half the change, so the left and top
			// edges stay in place. For example, fWidth = 20 moves m_nXCenter 10 right of the
			// baseline.
			if(width > 0)
			{
				m_nXCenter = m_nXCenter0 + fWidth/2;
				m_nYCenter = m_nYCenter0 + fHeight/2;
				m_nXRotateCenter = m_nXRotateCenter0 + fWidth/2;
				m_nYRotateCenter = m_nYRotateCenter0 + fHeight/2;
			}

			// Handle geometry is relative to the center. The bounding box is centered on the
			// origin, a rotate handle sits above the top edge, a square handle sits at the
			// bottom-right corner, and a link square sits at the bottom-left.
			m_rectBounding = new RectangleF(-nWidth/2, -nHeight/2, nWidth, nHeight);
			float x1 = -m_nRotateCircleRadius;
			float y1 = -m_nRotateCircleHeight-2*m_nRotateCircleRadius - nHeight/2;
			m_rectMidtop = new RectangleF(x1, y1, 2*m_nRotateCircleRadius, 2*m_nRotateCircleRadius);
			x1 = nWidth/2;
			y1 = nHeight/2;
			m_rectRightbottom = new RectangleF(x1, y1, 2*m_nRotateCircleRadius, 2*m_nRotateCircleRadius);
			x1 = -nWidth/2;
			y1 = nHeight/2;
			m_rectLink = new RectangleF(x1, y1 - m_nLinkRectangleLen, m_nLinkRectangleLen, m_nLinkRectangleLen);
		}

		/// <summary>
		/// Resizing by dragging with a Graphics at hand changes the wrap width only; updateFontAttr
		/// then rewraps the text and recomputes the height. For example, nWidth0 = 100 and pnew.X =
		/// 70 ask for a width of 120.
		/// </summary>
		public override bool SvgStretch(PointF point, Graphics g)
		{
			if(base.SvgStretch(point, g) == false)
				return false;

			if(fLockText)
				return false;

			// If the rotate center has drifted from the center, it is reset before the pointer is
			// converted.
			if(m_nXCenter != m_nXRotateCenter || m_nYCenter != m_nYRotateCenter)
				ResetRotateCenter();

			PointF pnew = TranslatePointToCenter(point);

			//left the limit of text width; verification is required on mouse up..
			if(nWidth0 + pnew.X - nWidth0 / 2 < 20)
			{
				return false;
			}

			//update font size value and make re-rendering
			updateFontAttr(null, -1, -1, -1, -1, -1, Color.Transparent, nWidth0/2 + pnew.X, g);

			return true;
		}

		///<summary>
		///based on scribbles
		///</summary>
		public override bool SvgStretch(PointF point)
		{
			if(base.SvgStretch(point) == false)
				return false;

			if(fLockText)
				return false;

			PointF pnew = TranslatePointToCenter(point);
			// deltax and deltay measure how far the pointer is past the baseline bottom-right
			// corner. With nWidth0 = 100 and pnew.X = 70, deltax is 20 and the new width is 120.
			float deltax = pnew.X - nWidth0/2;
			float deltay = pnew.Y - nHeight0/2;

			float widthnew = nWidth0 + deltax;
			float heightnew = nHeight0 + deltay;

			// Dragging to within one unit of the opposite edge, or past it, is rejected, so the
			// size stays positive.
			if(pnew.X < -nWidth0/2+1 || pnew.Y < -nHeight0/2+1)
			{
				return false;
			}

			float deltax1 = 0;
			float deltay1 = 0;

			if(m_bRotated)
			{
				double x = deltax * Math.Cos(m_nRotateAngle0 * Math.PI / 180.0) - deltay * Math.Sin(m_nRotateAngle0 * Math.PI / 180.0);
				double y = deltay * Math.Cos(m_nRotateAngle0 * Math.PI / 180.0) + deltax * Math.Sin(m_nRotateAngle0 * Math.PI / 180.0);
				deltax1 = (float)x;
				deltay1 = (float)y;
			}
			else
			{
				deltax1 = deltax;
				deltay1 = deltay;
			}

			m_nXCenter = m_nXCenter0 + deltax1/2;
			m_nYCenter = m_nYCenter0 + deltay1/2;
			m_nXRotateCenter = m_nXRotateCenter0 + deltax1/2;
			m_nYRotateCenter = m_nYRotateCenter0 + deltay1/2;
			this.nWidth = widthnew;
			this.nHeight = heightnew;

			m_rectBounding = new RectangleF(-nWidth/2, -nHeight/2, nWidth, nHeight);
			float x1 = -m_nRotateCircleRadius;
			float y1 = -m_nRotateCircleHeight-2*m_nRotateCircleRadius - nHeight/2;
			m_rectMidtop = new RectangleF(x1, y1, 2*m_nRotateCircleRadius, 2*m_nRotateCircleRadius);
			x1 = nWidth/2;
			y1 = nHeight/2;
			m_rectRightbottom = new RectangleF(x1, y1, 2*m_nRotateCircleRadius, 2*m_nRotateCircleRadius);
			x1 = -nWidth/2;
			y1 = nHeight/2;
			m_rectLink = new RectangleF(x1, y1 - m_nLinkRectangleLen, m_nLinkRectangleLen, m_nLinkRectangleLen);

			return true;
		}

		/// <summary>
		/// Commits the edit. The live center, rotation, translation and size become the baseline,
		/// and are written back as Width, Height, X, Y, RX and RY with two decimals before the
		/// transform is stored.
		/// </summary>
		public override bool SvgEnd()
		{
			if(fLockText)
				return false;

			m_nXCenter0 = m_nXCenter;
			m_nYCenter0 = m_nYCenter;
			m_nXRotateCenter0 = m_nXRotateCenter;
			m_nYRotateCenter0 = m_nYRotateCenter;
			m_nRotateAngle0 = m_nRotateAngle;
			nWidth0 = nWidth;
			nHeight0 = nHeight;
			m_nXTranslateDist0 = m_nXTranslateDist;
			m_nYTranslateDist0 = m_nYTranslateDist;

			Width = nWidth0.ToString("f2", localFormatProvider);
			Height = nHeight0.ToString("f2", localFormatProvider);

			// X and Y are stored as the top-left corner, derived from the center minus half the
			// size.
			float x = m_nXCenter - nWidth / 2;
			float y = m_nYCenter - nHeight / 2;

			X = x.ToString("f2", localFormatProvider);
			Y = y.ToString("f2", localFormatProvider);

			RX = m_nXRotateCenter.ToString("f2", localFormatProvider);
			RY = m_nYRotateCenter.ToString("f2", localFormatProvider);

			SetTransformData();

			base.SvgEnd();

			return true;
		}

		/// <summary>
		/// The transform is built as: move the text origin relative to the rotate center, rotate,
		/// then move to the rotate center; without rotation it is a plain move to the center. Any
		/// translation is appended after that. The tspans are then drawn in this space.
		/// </summary>
		public override void DrawShape(Graphics g)
		{
			if(m_bVisible == false)
				return;

			if(m_bRotated)
			{
				g.TranslateTransform(m_nXCenter - m_nXRotateCenter, m_nYCenter -
					m_nYRotateCenter);
				g.RotateTransform(m_nRotateAngle, MatrixOrder.Append);
				g.TranslateTransform(m_nXRotateCenter, m_nYRotateCenter, MatrixOrder.Append);
			}
			else
			{
				g.TranslateTransform(m_nXCenter, m_nYCenter);
			}
			if(m_bTranslated)
			{
				g.TranslateTransform(m_nXTranslateDist, m_nYTranslateDist, MatrixOrder.Append);
			}

			// The origin is mapped through the final transform to record where the center lands on
			// screen.
			PointF[] pointf = new PointF[1];
			pointf[0].X = pointf[0].Y = 0;
			using(Matrix mtx = g.Transform)
				mtx.TransformPoints(pointf);
			m_nXRealCenter = pointf[0].X;
			m_nYRealCenter = pointf[0].Y;

			SvgElement ele = getChild();
			while(ele != null)
			{
				if(ele.getElementType() == SvgElementType.typeTSpan)
				{
					ele.DrawShape(g);
				}
				ele = ele.getNext();
			}

			// When selected, the transform is left in place for DrawSelectedMark; otherwise it is
			// reset here.
			if(m_bSelected)
			{
				DrawSelectedMark(g, false);
			}
			else
			{
				g.ResetTransform();
			}
		}

		/// <summary>
		/// Parses the attribute strings into numeric geometry; empty strings keep the current
		/// values. When the root's m_bConvert is set, positions are rescaled by the root ratios.
		/// The center is derived from the top-left corner plus half the size.
		/// </summary>
		public override void FinishEleAttr()
		{
			base.FinishEleAttr();

			float x = 0, y = 0;

			if(X.Length > 0)
			{
				x = SvgDoc.ParseFloat(X, localFormatProvider);
			}
			if(Y.Length > 0)
			{
				y = SvgDoc.ParseFloat(Y, localFormatProvider);
			}
			if(Width.Length > 0)
			{
				nWidth = SvgDoc.ParseFloat(Width, localFormatProvider);
			}
			if(Height.Length > 0)
			{
				nHeight = SvgDoc.ParseFloat(Height, localFormatProvider);
			}
			if(RX.Length > 0)
			{
				m_nXRotateCenter = SvgDoc.ParseFloat(RX, localFormatProvider);
			}
			if(RY.Length > 0)
			{
				m_nYRotateCenter = SvgDoc.ParseFloat(RY, localFormatProvider);
			}

			ParseTransformData(Transform);
			if(m_doc.GetSvgRoot().m_bConvert == true)
			{
				float nXratio = (m_doc.GetSvgRoot()).m_nXRatio;
				float nYratio = (m_doc.GetSvgRoot()).m_nYRatio;
				// The X mapping x*r + (diff*r - diff) equals (x + diff)*r - diff, which scales
				// about the point -diff. With r = 2, diff = 10 and x = 5, the result is 20.
				m_nXCenter = m_nXCenter * nXratio +
					(m_nXDiff*nXratio - m_nXDiff);
				m_nYCenter = m_nYCenter * nYratio;
				m_nXRotateCenter = m_nXRotateCenter * nXratio +
					(m_nXDiff*nXratio - m_nXDiff);
				m_nYRotateCenter = m_nYRotateCenter * nYratio;
				x = x * nXratio + (m_nXDiff*nXratio - m_nXDiff);
				y = y * nYratio;
				m_nXTranslateDist = m_nXTranslateDist * nXratio +
					(m_nXDiff*nXratio - m_nXDiff);
				m_nYTranslateDist = m_nYTranslateDist * nYratio;

				X = x.ToString("f2", localFormatProvider);
				Y = y.ToString("f2", localFormatProvider);
				RX = m_nXRotateCenter.ToString("f2", localFormatProvider);
				RY = m_nYRotateCenter.ToString("f2", localFormatProvider);

				m_nXRotateCenter0 = m_nXRotateCenter;
				m_nYRotateCenter0 = m_nYRotateCenter;
				m_nRotateAngle0 = m_nRotateAngle;
				m_nXTranslateDist0 = m_nXTranslateDist;
				m_nYTranslateDist0 = m_nYTranslateDist;

				SetTransformData();
			}

			m_nXCenter = x + nWidth/2;
			m_nYCenter = y + nHeight/2;
			// A pending translation is folded into the center and rotate center, then cleared, and
			// SvgEnd writes the moved position back to the attributes.
			if(m_bTranslated)
			{
				m_nXCenter += m_nXTranslateDist;
				m_nYCenter += m_nYTranslateDist;
				x = m_nXCenter - nWidth / 2;
				y = m_nYCenter - nHeight / 2;
				m_nXRotateCenter = m_nXCenter;
				m_nYRotateCenter = m_nYCenter;

				m_bTranslated = false;
				SvgEnd();
			}
			else
			{
				// Without a translation, the parsed values become the baseline directly.
				nWidth0 = nWidth;
				nHeight0 = nHeight;
				m_nXCenter0 = m_nXCenter;
				m_nYCenter0 = m_nYCenter;
				m_nXRotateCenter0 = m_nXRotateCenter;
				m_nYRotateCenter0 = m_nYRotateCenter;
			}

			m_rectBounding = new RectangleF(-nWidth/2, -nHeight/2, nWidth, nHeight);
			float x1 = -m_nRotateCircleRadius;
			float y1 = -m_nRotateCircleHeight-2*m_nRotateCircleRadius - nHeight/2;
			m_rectMidtop = new RectangleF(x1, y1, 2*m_nRotateCircleRadius, 2*m_nRotateCircleRadius);
			x1 = nWidth/2;
			y1 = nHeight/2;
			m_rectRightbottom = new RectangleF(x1, y1, 2*m_nRotateCircleRadius, 2*m_nRotateCircleRadius);
			x1 = -nWidth/2;
			y1 = nHeight/2;
			m_rectLink = new RectangleF(x1, y1 - m_nLinkRectangleLen, m_nLinkRectangleLen, m_nLinkRectangleLen);

		}

		/// <summary>
		/// Packs state as "Transform:Width@Height@X@Y@RX@RY@Fill@Family@Size@Style@Weight", giving
		/// 11 '@' fields after the colon. Unset fields are written as "null", and Fill is written
		/// as a signed ARGB integer.
		/// </summary>
		public override string GetModifiableAttributes()
		{
			string attrString;
			//原有2.2
			attrString = Transform;
			attrString += ":";
			attrString += Width + "@";
			attrString += Height + "@";
			attrString += X + "@";
			attrString += Y + "@";
			attrString += RX + "@";
			attrString += RY + "@";
			if(Fill != Color.Transparent)
				attrString += Fill.ToArgb().ToString()+ "@";
			else
				attrString += "null@";

			//以下4.3n
			if(FontFamily != null && FontFamily.Length > 0)
				attrString += FontFamily + "@";
			else
				attrString += "null@";

			if(FontSize != null && FontSize.Length > 0)
				attrString += FontSize + "@";
			else
				attrString += "null@";

			if(FontStyle == SvgFontStyle.attribute_not_set)
				attrString += "null@";
			else
				attrString += (FontStyle == SvgFontStyle.italic)? "Italic@" : "Normal@" ;

			if(FontWeight == SvgFontWeight.attribute_not_set)
				attrString += "null";
			else
				attrString += (FontWeight == SvgFontWeight.bold)? "Bold" : "Normal";
			
			return attrString;
		}

		/// <summary>
		/// Restores the string from GetModifiableAttributes. A string that does not split into
		/// exactly two parts at ':', or that has fewer than 11 fields, is ignored. Geometry is
		/// parsed with FinishEleAttr before the font fields are applied.
		/// </summary>
		public override void SetModifiableAttributes(string attr)
		{
			string[] parts, values;

			parts = attr.Split(':');
			if(parts.Length != 2)
				return;

			Transform = parts[0];
			string temp = parts[1];

			values = temp.Split('@');
			//v4.3 reverse for updating font
			if(values.Length < 11)
				return;

			Width = values[0];
			Height = values[1];

			X = values[2];
			Y = values[3];
			RX = values[4];
			RY = values[5];
			FinishEleAttr();

			if(values[6].StartsWith("null"))
				Fill = Color.Transparent;
			else
				Fill = Color.FromArgb(Int32.Parse(values[6]));

			//v4.3n
			if(values[7].StartsWith("null"))
				FontFamily = null;
			else
				FontFamily = values[7];

			// A "null" size leaves fFontSize at -1, so updateFontAttr keeps each tspan's size.
			float fFontSize = -1;
			if(values[8].StartsWith("null"))
				FontSize = null;
			else
			{
				FontSize = values[8];
				fFontSize = SvgDoc.ParseFloat(FontSize, localFormatProvider);
			}

			// Underline and strikeout are not in the packed string, so they stay -1 and are left
			// unchanged.
			int italic, bold, underline, strikeout;
			italic = bold = underline = strikeout = -1;

			if(values[9].StartsWith("null"))
			{
				FontStyle = SvgFontStyle.attribute_not_set;
			}
			else if(values[9].StartsWith("Italic"))
			{
				italic = 1;
				FontStyle = SvgFontStyle.italic;
			}
			else
			{
				italic = 0;
				FontStyle = SvgFontStyle.normal;
			}

			if(values[10].StartsWith("null"))
			{
				FontWeight = SvgFontWeight.attribute_not_set;
			}
			else if(values[10].StartsWith("Bold"))
			{
				bold = 1;
				FontWeight = SvgFontWeight.bold;
			}
			else{
				bold = 0;
				FontWeight = SvgFontWeight.normal;
			}

			//f4.3n
			//since there's no graphics object, here, we create one because 'updateFontAttr' is only for SVG rendering purpose
			Image image = new Bitmap(2,2);
			Graphics g = Graphics.FromImage(image);
			updateFontAttr(FontFamily, fFontSize, italic, bold, underline, strikeout, Color.Transparent, nWidth, g);
			g.Dispose();
			image.Dispose();
		}

		/// <summary>
		/// Snapshot operations come straight from the base class. The other four types record the
		/// state they change: the initial stretch point, the center, the angle or the stretch
		/// point.
		/// </summary>
		public override SvgOperation GetOperation(OperationType type)
		{
			SvgOperation operation = base.GetOperation(type);

			if(type == OperationType.OperationType_SnapShot)
				return operation;

			switch(type)
			{
				case OperationType.OperationType_Create:
					SvgOperationCreate operCreate = new SvgOperationCreate(type, this);
					operCreate.ptInitStretch = this.m_ptInitStretchCurrent;
					operation = operCreate;
					break;
				case OperationType.OperationType_Move:
					SvgOperationMove operMove = new SvgOperationMove(type, this);
					operMove.m_nXCenter = m_nXCenter;
					operMove.m_nYCenter = m_nYCenter;
					operation = operMove;
					break;
				case OperationType.OperationType_Rotate:
					SvgOperationRotate operRotate = new SvgOperationRotate(type, this);
					operRotate.m_nRotateAngle = m_nRotateAngle;
					operation = operRotate;
					break;
				case OperationType.OperationType_Stretch:
					SvgOperationStretch operStretch = new SvgOperationStretch(type, this, 0, 0);
					operStretch.point = this.m_ptStretchCurrent;
					operation = operStretch;
					break;
			}

			return operation;
		}

		/// <summary>
		/// Only creation is replayed here, by repeating the initial stretch and committing it with
		/// SvgEnd; every other operation goes to the base class.
		/// </summary>
		public override void Replay(System.Windows.Forms.Panel panel, SvgOperation oper)
		{
			if(oper.operationtype != OperationType.OperationType_Create)
			{
				base.Replay(panel, oper);
				return;
			}

			SvgOperationCreate operCreate = (SvgOperationCreate)oper;
			this.m_ptInitStretchCurrent = operCreate.ptInitStretch;
			SvgStretchInit(m_ptInitStretchCurrent);
			SvgEnd();
		}
	}
}
