/*
 * Stand-in for PowerPoint's slides and shapes, read from and written to the presentation's Open XML
 * parts. A slide knows its shapes (the top level of its shape tree), its transition settings and
 * exports itself as a plain picture: the slide's size (p:sldSz at 96 dpi) unless a size is given,
 * a white page with each picture and each shape's fill colour and text drawn in its frame (groups
 * and layout placeholders placed as in the file). A shape knows its id, name, type, media type,
 * visibility, tags (kept upper-case, a missing one reads ""), animation and text. Members that need
 * Office itself (OLE servers, the clipboard format, action settings, media playback) fail with
 * NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Office.Core;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;

namespace Microsoft.Office.Interop.PowerPoint
{
    internal class PowerPointSlide : Slide
    {
        private const float EmuPerPixel = 9525f;

        internal PowerPointSlide(PowerPointPresentation presentation, SlidePart part, int slideId)
        {
            Presentation = presentation;
            Part = part;
            SlideID = slideId;
        }

        internal PowerPointPresentation Presentation { get; private set; }

        internal SlidePart Part { get; private set; }

        public int SlideID { get; private set; }

        public int SlideIndex
        {
            get { return Presentation.SlideList.IndexOf(this) + 1; }
        }

        public Shapes Shapes
        {
            get { return new ShapeCollection(this); }
        }

        public SlideShowTransition SlideShowTransition
        {
            get { return new Transition(this); }
        }

        /// <summary>
        /// Writes the slide's part back and marks the presentation unsaved.
        /// </summary>
        internal void Changed()
        {
            Part.Slide.Save();
            Presentation.Changed();
        }

        public void Select()
        {
            throw new NotSupportedException("The PowerPoint stand-in has no document window to select in.");
        }

        /// <summary>
        /// Writes the slide as an image; FilterName is the format (bmp, png, jpg, gif, tif) and a
        /// scale of 0 keeps the slide's own width or height in pixels.
        /// </summary>
        public void Export(string FileName, string FilterName, int ScaleWidth = 0, int ScaleHeight = 0)
        {
            P.SlideSize slideSize = Presentation.Document.PresentationPart.Presentation.SlideSize;
            float slideWidth = slideSize.Cx.Value;
            float slideHeight = slideSize.Cy.Value;
            int width = ScaleWidth > 0 ? ScaleWidth : (int)Math.Round(slideWidth / EmuPerPixel);
            int height = ScaleHeight > 0 ? ScaleHeight : (int)Math.Round(slideHeight / EmuPerPixel);
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.White);
                    float scaleX = width / slideWidth;
                    float scaleY = height / slideHeight;
                    Draw(graphics, Part.Slide.CommonSlideData.ShapeTree,
                        r => new RectangleF(r.X * scaleX, r.Y * scaleY, r.Width * scaleX, r.Height * scaleY), scaleY);
                }
                bitmap.Save(FileName, ImageFormatOf(FilterName));
            }
        }

        private static ImageFormat ImageFormatOf(string filterName)
        {
            switch ((filterName ?? string.Empty).Trim('.').ToLowerInvariant())
            {
                case "bmp": return ImageFormat.Bmp;
                case "png": return ImageFormat.Png;
                case "jpg":
                case "jpeg": return ImageFormat.Jpeg;
                case "gif": return ImageFormat.Gif;
                case "tif":
                case "tiff": return ImageFormat.Tiff;
                default: throw new ArgumentException("Unknown export filter: " + filterName, "FilterName");
            }
        }

        private void Draw(Graphics graphics, OpenXmlElement tree, Func<RectangleF, RectangleF> place, float scaleY)
        {
            foreach (OpenXmlElement element in tree.ChildElements)
            {
                if (element is P.GroupShape)
                {
                    A.TransformGroup group = ((P.GroupShape)element).GroupShapeProperties.TransformGroup;
                    Func<RectangleF, RectangleF> inner = place;
                    if (group != null && group.Offset != null && group.ChildOffset != null && group.ChildExtents.Cx > 0 && group.ChildExtents.Cy > 0)
                    {
                        RectangleF frame = new RectangleF(group.Offset.X, group.Offset.Y, group.Extents.Cx, group.Extents.Cy);
                        RectangleF child = new RectangleF(group.ChildOffset.X, group.ChildOffset.Y, group.ChildExtents.Cx, group.ChildExtents.Cy);
                        float sx = frame.Width / child.Width;
                        float sy = frame.Height / child.Height;
                        inner = r => place(new RectangleF(frame.X + (r.X - child.X) * sx, frame.Y + (r.Y - child.Y) * sy, r.Width * sx, r.Height * sy));
                    }
                    Draw(graphics, element, inner, scaleY);
                    continue;
                }
                if (!(element is P.Picture || element is P.Shape) || PowerPointShape.DrawingProperties(element).Hidden?.Value == true)
                {
                    continue;
                }
                RectangleF? frameEmu = Frame(element);
                if (frameEmu == null)
                {
                    continue;
                }
                RectangleF bounds = place(frameEmu.Value);
                if (element is P.Picture)
                {
                    A.Blip blip = element.Descendants<A.Blip>().FirstOrDefault();
                    ImagePart imagePart = blip != null && blip.Embed != null ? Part.GetPartById(blip.Embed) as ImagePart : null;
                    if (imagePart != null)
                    {
                        using (System.IO.Stream imageStream = imagePart.GetStream())
                        using (Image image = Image.FromStream(imageStream))
                        {
                            graphics.DrawImage(image, bounds);
                        }
                    }
                    continue;
                }
                P.Shape shape = (P.Shape)element;
                A.RgbColorModelHex fill = shape.ShapeProperties?.GetFirstChild<A.SolidFill>()?.RgbColorModelHex;
                if (fill != null)
                {
                    using (Brush brush = new SolidBrush(ColorTranslator.FromHtml("#" + fill.Val.Value)))
                    {
                        graphics.FillRectangle(brush, bounds);
                    }
                }
                if (shape.TextBody != null)
                {
                    A.RunProperties run = shape.TextBody.Descendants<A.RunProperties>().FirstOrDefault();
                    float points = run != null && run.FontSize != null ? run.FontSize.Value / 100f : 18f;
                    A.RgbColorModelHex textColor = run?.GetFirstChild<A.SolidFill>()?.RgbColorModelHex;
                    using (Font font = new Font(FontFamily.GenericSansSerif, Math.Max(1f, points * 12700f * scaleY), GraphicsUnit.Pixel))
                    using (Brush brush = new SolidBrush(textColor != null ? ColorTranslator.FromHtml("#" + textColor.Val.Value) : Color.Black))
                    {
                        graphics.DrawString(PowerPointShape.TextOf(shape.TextBody, "\n"), font, brush, bounds);
                    }
                }
            }
        }

        /// <summary>
        /// The shape's frame in EMU: its own transform, or for a placeholder without one the frame
        /// of the matching placeholder on the slide layout or master.
        /// </summary>
        private RectangleF? Frame(OpenXmlElement element)
        {
            A.Offset offset = element.Descendants<A.Offset>().FirstOrDefault();
            A.Extents extents = element.Descendants<A.Extents>().FirstOrDefault();
            if (offset != null && extents != null)
            {
                return new RectangleF(offset.X, offset.Y, extents.Cx, extents.Cy);
            }
            P.PlaceholderShape placeholder = element.Descendants<P.PlaceholderShape>().FirstOrDefault();
            SlideLayoutPart layoutPart = Part.SlideLayoutPart;
            if (placeholder == null || layoutPart == null)
            {
                return null;
            }
            OpenXmlElement[] trees = { layoutPart.SlideLayout.CommonSlideData.ShapeTree, layoutPart.SlideMasterPart?.SlideMaster.CommonSlideData.ShapeTree };
            foreach (OpenXmlElement tree in trees.Where(t => t != null))
            {
                foreach (P.Shape candidate in tree.Elements<P.Shape>())
                {
                    P.PlaceholderShape other = candidate.Descendants<P.PlaceholderShape>().FirstOrDefault();
                    if (other != null && SamePlaceholder(placeholder, other))
                    {
                        RectangleF? frame = Frame(candidate);
                        if (frame != null)
                        {
                            return frame;
                        }
                    }
                }
            }
            return null;
        }

        private static bool SamePlaceholder(P.PlaceholderShape placeholder, P.PlaceholderShape other)
        {
            P.PlaceholderValues type = placeholder.Type != null ? placeholder.Type.Value : P.PlaceholderValues.Object;
            P.PlaceholderValues otherType = other.Type != null ? other.Type.Value : P.PlaceholderValues.Object;
            if (placeholder.Index != null && other.Index != null)
            {
                return placeholder.Index.Value == other.Index.Value;
            }
            return type == otherType;
        }

        private class ShapeCollection : Shapes
        {
            private readonly List<PowerPointShape> items;

            internal ShapeCollection(PowerPointSlide slide)
            {
                items = slide.Part.Slide.CommonSlideData.ShapeTree.ChildElements
                    .Where(e => e is P.Shape || e is P.Picture || e is P.GroupShape || e is P.GraphicFrame || e is P.ConnectionShape)
                    .Select(e => new PowerPointShape(slide, e)).ToList();
            }

            public int Count
            {
                get { return items.Count; }
            }

            public IEnumerator GetEnumerator()
            {
                return items.GetEnumerator();
            }
        }

        private class Transition : SlideShowTransition
        {
            private readonly PowerPointSlide slide;

            internal Transition(PowerPointSlide slide)
            {
                this.slide = slide;
            }

            private P.Transition Element(bool create)
            {
                P.Slide slideElement = slide.Part.Slide;
                if (slideElement.Transition == null && create)
                {
                    slideElement.Transition = new P.Transition();
                }
                return slideElement.Transition;
            }

            public MsoTriState AdvanceOnClick
            {
                get
                {
                    P.Transition transition = Element(false);
                    return transition == null || transition.AdvanceOnClick == null || transition.AdvanceOnClick.Value ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                }
                set
                {
                    Element(true).AdvanceOnClick = PowerPointApplication.IsTrue(value);
                    slide.Changed();
                }
            }

            public MsoTriState AdvanceOnTime
            {
                get
                {
                    P.Transition transition = Element(false);
                    return transition != null && transition.AdvanceAfterTime != null ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                }
                set
                {
                    P.Transition transition = Element(true);
                    if (PowerPointApplication.IsTrue(value))
                    {
                        transition.AdvanceAfterTime = transition.AdvanceAfterTime ?? "0";
                    }
                    else
                    {
                        transition.AdvanceAfterTime = null;
                    }
                    slide.Changed();
                }
            }
        }
    }
}
