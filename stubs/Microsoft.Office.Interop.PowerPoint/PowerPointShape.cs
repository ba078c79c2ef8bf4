/*
 * Stand-in for a PowerPoint shape on a slide, backed by its element in the slide's shape tree (see
 * PowerPointSlide.cs for what the stand-in covers). Tags live in the slide's user-defined tags
 * parts, as PowerPoint stores them; Tags.Add and setting Visible or Name change the document and
 * mark the presentation unsaved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Office.Core;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;

namespace Microsoft.Office.Interop.PowerPoint
{
    internal class PowerPointShape : Shape
    {
        private readonly PowerPointSlide slide;
        private readonly OpenXmlElement element;

        internal PowerPointShape(PowerPointSlide slide, OpenXmlElement element)
        {
            this.slide = slide;
            this.element = element;
        }

        /// <summary>
        /// The p:cNvPr of a shape tree element: the first one inside it is its own.
        /// </summary>
        internal static P.NonVisualDrawingProperties DrawingProperties(OpenXmlElement element)
        {
            return element.Descendants<P.NonVisualDrawingProperties>().First();
        }

        private P.ApplicationNonVisualDrawingProperties ApplicationProperties
        {
            get { return element.FirstChild.GetFirstChild<P.ApplicationNonVisualDrawingProperties>(); }
        }

        internal static string TextOf(P.TextBody body, string paragraphSeparator)
        {
            return string.Join(paragraphSeparator, body.Elements<A.Paragraph>().Select(p => string.Concat(p.Descendants<A.Text>().Select(t => t.Text))));
        }

        public object Parent
        {
            get { return slide; }
        }

        public int Id
        {
            get { return (int)DrawingProperties(element).Id.Value; }
        }

        public string Name
        {
            get { return DrawingProperties(element).Name; }
            set
            {
                DrawingProperties(element).Name = value;
                slide.Changed();
            }
        }

        public MsoShapeType Type
        {
            get
            {
                P.ApplicationNonVisualDrawingProperties properties = ApplicationProperties;
                if (element is P.Picture)
                {
                    return properties != null && (properties.GetFirstChild<A.VideoFromFile>() != null || properties.GetFirstChild<A.AudioFromFile>() != null)
                        ? MsoShapeType.msoMedia : MsoShapeType.msoPicture;
                }
                if (element is P.GroupShape)
                {
                    return MsoShapeType.msoGroup;
                }
                if (element is P.ConnectionShape)
                {
                    return MsoShapeType.msoLine;
                }
                if (element is P.GraphicFrame)
                {
                    if (element.Descendants<P.OleObject>().Any())
                    {
                        return MsoShapeType.msoEmbeddedOLEObject;
                    }
                    return element.Descendants<A.Table>().Any() ? MsoShapeType.msoTable : MsoShapeType.msoChart;
                }
                if (properties != null && properties.GetFirstChild<P.PlaceholderShape>() != null)
                {
                    return MsoShapeType.msoPlaceholder;
                }
                P.NonVisualShapeDrawingProperties shapeProperties = element.Descendants<P.NonVisualShapeDrawingProperties>().FirstOrDefault();
                return shapeProperties != null && shapeProperties.TextBox != null && shapeProperties.TextBox.Value ? MsoShapeType.msoTextBox : MsoShapeType.msoAutoShape;
            }
        }

        public PpMediaType MediaType
        {
            get
            {
                P.ApplicationNonVisualDrawingProperties properties = ApplicationProperties;
                if (properties != null && properties.GetFirstChild<A.VideoFromFile>() != null)
                {
                    return PpMediaType.ppMediaTypeMovie;
                }
                if (properties != null && properties.GetFirstChild<A.AudioFromFile>() != null)
                {
                    return PpMediaType.ppMediaTypeSound;
                }
                return PpMediaType.ppMediaTypeOther;
            }
        }

        public MsoTriState Visible
        {
            get { return DrawingProperties(element).Hidden?.Value == true ? MsoTriState.msoFalse : MsoTriState.msoTrue; }
            set
            {
                DrawingProperties(element).Hidden = PowerPointApplication.IsTrue(value) ? null : new BooleanValue(true);
                slide.Changed();
            }
        }

        public Tags Tags
        {
            get { return new ShapeTags(this); }
        }

        public AnimationSettings AnimationSettings
        {
            get { return new Animation(this); }
        }

        public TextFrame TextFrame
        {
            get
            {
                P.Shape shape = element as P.Shape;
                if (shape == null || shape.TextBody == null)
                {
                    throw new InvalidOperationException("The shape has no text frame.");
                }
                return new ShapeText(shape.TextBody);
            }
        }

        public OLEFormat OLEFormat
        {
            get { throw new NotSupportedException("The PowerPoint stand-in starts no OLE servers."); }
        }

        public ActionSettings ActionSettings
        {
            get { throw new NotSupportedException("The PowerPoint stand-in keeps no action settings."); }
        }

        public void Copy()
        {
            throw new NotSupportedException("The PowerPoint stand-in has no clipboard shape format.");
        }

        public ShapeRange Ungroup()
        {
            throw new NotSupportedException("The PowerPoint stand-in does not regroup shapes.");
        }

        public void ZOrder(MsoZOrderCmd ZOrderCmd)
        {
            throw new NotSupportedException("The PowerPoint stand-in does not reorder shapes.");
        }

        private class ShapeTags : Tags
        {
            private readonly PowerPointShape shape;

            internal ShapeTags(PowerPointShape shape)
            {
                this.shape = shape;
            }

            private IEnumerable<UserDefinedTagsPart> Parts
            {
                get
                {
                    P.CustomerDataList dataList = shape.ApplicationProperties?.GetFirstChild<P.CustomerDataList>();
                    if (dataList == null)
                    {
                        return Enumerable.Empty<UserDefinedTagsPart>();
                    }
                    return dataList.Elements<P.CustomerDataTags>().Select(t => shape.slide.Part.GetPartById(t.Id)).OfType<UserDefinedTagsPart>().ToList();
                }
            }

            private List<P.Tag> All
            {
                get { return Parts.Where(p => p.TagList != null).SelectMany(p => p.TagList.Elements<P.Tag>()).ToList(); }
            }

            public int Count
            {
                get { return All.Count; }
            }

            /// <summary>
            /// Names compare without regard to case; a missing tag reads "".
            /// </summary>
            public string this[string Name]
            {
                get
                {
                    P.Tag tag = All.FirstOrDefault(t => string.Equals(t.Name, Name, StringComparison.OrdinalIgnoreCase));
                    return tag == null ? string.Empty : tag.Val.Value;
                }
            }

            /// <summary>
            /// 1-based, as in PowerPoint.
            /// </summary>
            public string Name(int Index)
            {
                return All[Index - 1].Name;
            }

            /// <summary>
            /// Stores the tag upper-case, replacing one of the same name, in the shape's tags part
            /// (created in ppt/tags, where PowerPoint keeps them, when the shape has none).
            /// </summary>
            public void Add(string Name, string Value)
            {
                string name = Name.ToUpperInvariant();
                P.Tag tag = All.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
                if (tag != null)
                {
                    tag.Val = Value;
                    tag.Ancestors<P.TagList>().First().Save();
                }
                else
                {
                    UserDefinedTagsPart part = Parts.FirstOrDefault(p => p.TagList != null) ?? NewPart();
                    part.TagList.AppendChild(new P.Tag { Name = name, Val = Value });
                    part.TagList.Save();
                }
                shape.slide.Changed();
            }

            private UserDefinedTagsPart NewPart()
            {
                SlidePart slidePart = shape.slide.Part;
                UserDefinedTagsPart part = slidePart.AddPart(shape.slide.Presentation.Document.PresentationPart.AddNewPart<UserDefinedTagsPart>());
                part.TagList = new P.TagList();
                P.ApplicationNonVisualDrawingProperties properties = shape.ApplicationProperties;
                P.CustomerDataList dataList = properties.GetFirstChild<P.CustomerDataList>();
                if (dataList == null)
                {
                    dataList = new P.CustomerDataList();
                    OpenXmlElement extensions = properties.GetFirstChild<P.ApplicationNonVisualDrawingPropertiesExtensionList>();
                    if (extensions != null)
                    {
                        properties.InsertBefore(dataList, extensions);
                    }
                    else
                    {
                        properties.AppendChild(dataList);
                    }
                }
                dataList.AppendChild(new P.CustomerDataTags { Id = slidePart.GetIdOfPart(part) });
                return part;
            }

            public IEnumerator GetEnumerator()
            {
                return All.Select(t => t.Name.Value).ToList().GetEnumerator();
            }
        }

        private class Animation : AnimationSettings
        {
            private readonly PowerPointShape shape;

            internal Animation(PowerPointShape shape)
            {
                this.shape = shape;
            }

            /// <summary>
            /// True when the slide's timing targets the shape.
            /// </summary>
            public MsoTriState Animate
            {
                get
                {
                    P.Timing timing = shape.slide.Part.Slide.Timing;
                    string id = shape.Id.ToString();
                    return timing != null && timing.Descendants<P.ShapeTarget>().Any(t => t.ShapeId?.Value == id) ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                }
                set { throw new NotSupportedException("The PowerPoint stand-in does not edit animations."); }
            }
        }

        private class ShapeText : TextFrame, TextRange
        {
            private readonly P.TextBody body;

            internal ShapeText(P.TextBody body)
            {
                this.body = body;
            }

            public TextRange TextRange
            {
                get { return this; }
            }

            /// <summary>
            /// Paragraphs are separated by carriage returns, as PowerPoint reports them.
            /// </summary>
            public string Text
            {
                get { return TextOf(body, "\r"); }
                set { throw new NotSupportedException("The PowerPoint stand-in does not edit text."); }
            }

            public IEnumerator GetEnumerator()
            {
                return new[] { this }.GetEnumerator();
            }
        }
    }
}
