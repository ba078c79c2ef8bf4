/*
 * A picture placed by its left, top, width and height. Its pixels travel with the page: HRef holds
 * the image file's bytes as base64 text. When a page is written, ImageHRef gives what the page
 * stores: for a pad document the name of an image file written into the document's resource folder
 * (Common.FilePath), which loading reads back from there, otherwise the base64 text, which loading
 * hands back through the ImageHRef attribute.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using SVGLib.Utils;

namespace SVGLib
{
	public class SvgImage : SvgElement
	{
		public float nWidth;
		public float nHeight;

		/// <summary>
		/// The picture drawn, decoded from HRef or given to EncodeWithImage.
		/// </summary>
		public Image imgElement;

		/// <summary>
		/// A picture drawn at its own size in place of imgElement while fUseImgDraw is set.
		/// </summary>
		public Image imgDraw;
		public bool fUseImgDraw = false;

		/// <summary>
		/// Set while the page animates this picture's frames.
		/// </summary>
		public bool m_bAnimator = false;

		public SvgImage(SvgDoc doc) : base(doc)
		{
			m_strElementName = "image";
			m_strElementFriendName = "图片";
			m_ElementType = SvgElementType.typeImage;
			initLink();
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_X, "");
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_Y, "");
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_Width, "");
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_Height, "");
			AddAttr(SvgAttribute.SvgAttributeType.attrXLink_HRef, "");
			AddAttr(SvgAttribute.SvgAttributeType.attrImage_HRef, null);
		}

		[Category("(Specific)"), Description("The x-axis coordinate of the left side of the picture."), Browsable(false)]
		public string X
		{
			get { return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_X); }
			set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_X, value); }
		}

		[Category("(Specific)"), Description("The y-axis coordinate of the top side of the picture."), Browsable(false)]
		public string Y
		{
			get { return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_Y); }
			set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_Y, value); }
		}

		[Category("(Specific)"), Description("Width of the picture."), Browsable(false)]
		public string Width
		{
			get { return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_Width); }
			set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_Width, value); }
		}

		[Category("(Specific)"), Description("Height of the picture."), Browsable(false)]
		public string Height
		{
			get { return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_Height); }
			set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_Height, value); }
		}

		/// <summary>
		/// The picture's file bytes as base64 text.
		/// </summary>
		[Browsable(false)]
		public string HRef
		{
			get { return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrXLink_HRef); }
			set { SetAttributeValue(SvgAttribute.SvgAttributeType.attrXLink_HRef, value); }
		}

		/// <summary>
		/// What a written page stores for the picture: in a pad document the name of the file
		/// "&lt;page&gt;_&lt;element guid&gt;.png" (".gif" for a GIF) written into Common.FilePath,
		/// otherwise HRef.
		/// </summary>
		[Browsable(false)]
		public string ImageHRef
		{
			get
			{
				if (!Common.PadFile || HRef.Length == 0)
					return HRef;
				byte[] data = System.Convert.FromBase64String(HRef);
				string name = string.Format("{0}_{1}{2}", Common.SlideIndex, m_GuidOfElement.ToString("N"), IsGif(data) ? ".gif" : ".png");
				Directory.CreateDirectory(Common.FilePath);
				File.WriteAllBytes(Path.Combine(Common.FilePath, name), data);
				return name;
			}
		}

		private static bool IsGif(byte[] data)
		{
			return data.Length > 3 && data[0] == 'G' && data[1] == 'I' && data[2] == 'F';
		}

		/// <summary>
		/// Takes the picture: a GIF keeps its frames, any other picture is stored as PNG. A picture
		/// without a size yet takes the picture's own size.
		/// </summary>
		public void EncodeWithImage(Image img)
		{
			ImageFormat format = img.RawFormat.Equals(ImageFormat.Gif) ? ImageFormat.Gif : ImageFormat.Png;
			using (MemoryStream stream = new MemoryStream())
			{
				img.Save(stream, format);
				HRef = System.Convert.ToBase64String(stream.ToArray());
			}
			imgElement = img;
			if (Width.Length == 0 || Height.Length == 0)
			{
				Width = img.Width.ToString(localFormatProvider);
				Height = img.Height.ToString(localFormatProvider);
			}
		}

		public override void FinishEleAttr()
		{
			base.FinishEleAttr();
			string loaded = GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrImage_HRef);
			if (loaded.Length > 0)
			{
				HRef = loaded;
				SetAttributeValue(SvgAttribute.SvgAttributeType.attrImage_HRef, null);
				imgElement = null;
			}
			if (imgElement == null && HRef.Length > 0)
			{
				// A "data:image/png;base64," prefix, as standard SVG writes it, is skipped.
				string text = HRef.Substring(HRef.IndexOf(',') + 1);
				imgElement = Image.FromStream(new MemoryStream(System.Convert.FromBase64String(text)));
			}

			SvgRoot root = m_doc.GetSvgRoot();
			float x = ParseLength(X);
			float y = ParseLength(Y);
			nWidth = ParseLength(Width);
			nHeight = ParseLength(Height);
			m_nXRotateCenter = m_nXCenter = x + nWidth / 2;
			m_nYRotateCenter = m_nYCenter = y + nHeight / 2;
			ParseTransformData(Transform);
			if (root.m_bConvert)
			{
				m_nXCenter *= root.m_nXRatio;
				m_nYCenter *= root.m_nYRatio;
				m_nXRotateCenter *= root.m_nXRatio;
				m_nYRotateCenter *= root.m_nYRatio;
				nWidth *= root.m_nXRatio;
				nHeight *= root.m_nYRatio;
				SvgEnd();
			}
			m_nXCenter0 = m_nXCenter;
			m_nYCenter0 = m_nYCenter;
			m_nXRotateCenter0 = m_nXRotateCenter;
			m_nYRotateCenter0 = m_nYRotateCenter;
			SetBoxMarks(nWidth, nHeight);
		}

		public override bool SvgEnd()
		{
			WriteBox(nWidth, nHeight);
			return base.SvgEnd();
		}

		public override void DrawShape(Graphics g)
		{
			if (m_bRotated)
			{
				g.TranslateTransform(m_nXCenter - m_nXRotateCenter, m_nYCenter - m_nYRotateCenter);
				g.RotateTransform(m_nRotateAngle, MatrixOrder.Append);
				g.TranslateTransform(m_nXRotateCenter, m_nYRotateCenter, MatrixOrder.Append);
			}
			else
			{
				g.TranslateTransform(m_nXCenter, m_nYCenter);
			}
			if (imgElement != null)
				g.DrawImage(imgElement, -nWidth / 2, -nHeight / 2, nWidth, nHeight);
			if (m_bSelected)
				DrawSelectedMark(g, false);
			else
				g.ResetTransform();
		}
	}
}
