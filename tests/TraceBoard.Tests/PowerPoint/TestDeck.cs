using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;

namespace TraceBoard.Tests.PowerPoint
{
    /// <summary>
    /// Small .pptx files for the PowerPoint tests, written with DocumentFormat.OpenXml into a
    /// folder of their own: a master and a layout, and slides with text shapes, tagged shapes,
    /// pictures, linked video and audio, groups and hyperlinks.
    /// </summary>
    internal sealed class TestDeck : IDisposable
    {
        private static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");
        private readonly PresentationDocument document;
        private readonly SlideLayoutPart layout;
        private uint nextShapeId = 2;

        public TestDeck(int slideWidth = 9144000, int slideHeight = 6858000)
        {
            Folder = Path.Combine(Path.GetTempPath(), "ppt-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            FilePath = Path.Combine(Folder, "deck.pptx");
            document = PresentationDocument.Create(FilePath, PresentationDocumentType.Presentation);
            PresentationPart part = document.AddPresentationPart();
            SlideMasterPart master = part.AddNewPart<SlideMasterPart>();
            master.SlideMaster = new P.SlideMaster(new P.CommonSlideData(Tree()), new P.SlideLayoutIdList());
            layout = master.AddNewPart<SlideLayoutPart>();
            layout.SlideLayout = new P.SlideLayout(new P.CommonSlideData(Tree()));
            layout.AddPart(master);
            master.SlideMaster.SlideLayoutIdList.AppendChild(new P.SlideLayoutId { Id = 2147483649U, RelationshipId = master.GetIdOfPart(layout) });
            part.Presentation = new P.Presentation(
                new P.SlideMasterIdList(new P.SlideMasterId { Id = 2147483648U, RelationshipId = part.GetIdOfPart(master) }), new P.SlideIdList(),
                new P.SlideSize { Cx = slideWidth, Cy = slideHeight }, new P.NotesSize { Cx = 6858000, Cy = 9144000 });
        }

        private static P.ShapeTree Tree()
        {
            return new P.ShapeTree(
                new P.NonVisualGroupShapeProperties(new P.NonVisualDrawingProperties { Id = 1, Name = "" },
                    new P.NonVisualGroupShapeDrawingProperties(), new P.ApplicationNonVisualDrawingProperties()),
                new P.GroupShapeProperties());
        }

        public string Folder { get; private set; }

        public string FilePath { get; private set; }

        public SlidePart AddSlide(string text)
        {
            PresentationPart presentationPart = document.PresentationPart;
            SlidePart slidePart = presentationPart.AddNewPart<SlidePart>();
            slidePart.Slide = new P.Slide(new P.CommonSlideData(Tree()));
            slidePart.AddPart(layout);
            P.SlideIdList list = presentationPart.Presentation.SlideIdList;
            list.AppendChild(new P.SlideId { Id = (uint)(256 + list.Count()), RelationshipId = presentationPart.GetIdOfPart(slidePart) });
            if (text != null)
            {
                AddText(slidePart, "Title", text);
            }
            return slidePart;
        }

        public P.Shape AddText(SlidePart slide, string name, string text, OpenXmlElement tree = null)
        {
            P.Shape shape = new P.Shape(
                new P.NonVisualShapeProperties(new P.NonVisualDrawingProperties { Id = nextShapeId++, Name = name },
                    new P.NonVisualShapeDrawingProperties(), new P.ApplicationNonVisualDrawingProperties()),
                new P.ShapeProperties(Frame()),
                new P.TextBody(new A.BodyProperties(), new A.Paragraph(new A.Run(new A.RunProperties { FontSize = 2400 }, new A.Text(text)))));
            (tree ?? slide.Slide.CommonSlideData.ShapeTree).AppendChild(shape);
            return shape;
        }

        public void Tag(SlidePart slide, OpenXmlElement shape, params string[] namesAndValues)
        {
            UserDefinedTagsPart tags = slide.AddPart(document.PresentationPart.AddNewPart<UserDefinedTagsPart>());
            tags.TagList = new P.TagList();
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                tags.TagList.AppendChild(new P.Tag { Name = namesAndValues[i], Val = namesAndValues[i + 1] });
            }
            shape.FirstChild.GetFirstChild<P.ApplicationNonVisualDrawingProperties>()
                .AppendChild(new P.CustomerDataList(new P.CustomerDataTags { Id = slide.GetIdOfPart(tags) }));
        }

        public P.Picture AddPicture(SlidePart slide, string name)
        {
            return AddPicture(slide, name, new P.NonVisualDrawingProperties { Id = nextShapeId++, Name = name }, new P.ApplicationNonVisualDrawingProperties());
        }

        /// <summary>
        /// A movie or sound linked from ppt/media, shown as a picture the way PowerPoint stores it.
        /// </summary>
        public P.Picture AddMedia(SlidePart slide, string name, bool isVideo)
        {
            MediaDataPart media = document.CreateMediaDataPart(isVideo ? MediaDataPartType.MpegVideo : MediaDataPartType.Mp3);
            using (MemoryStream data = new MemoryStream(new byte[] { 1, 2, 3 }))
            {
                media.FeedData(data);
            }
            string link = isVideo ? slide.AddVideoReferenceRelationship(media).Id : slide.AddAudioReferenceRelationship(media).Id;
            OpenXmlElement file = isVideo ? (OpenXmlElement)new A.VideoFromFile { Link = link } : new A.AudioFromFile { Link = link };
            return AddPicture(slide, name,
                new P.NonVisualDrawingProperties(new A.HyperlinkOnClick { Id = "", Action = "ppaction://media" }) { Id = nextShapeId++, Name = name },
                new P.ApplicationNonVisualDrawingProperties(file));
        }

        private P.Picture AddPicture(SlidePart slide, string name, P.NonVisualDrawingProperties drawing, P.ApplicationNonVisualDrawingProperties application)
        {
            ImagePart image = slide.AddImagePart(ImagePartType.Png);
            using (MemoryStream data = new MemoryStream(Png))
            {
                image.FeedData(data);
            }
            P.Picture picture = new P.Picture(
                new P.NonVisualPictureProperties(drawing, new P.NonVisualPictureDrawingProperties(), application),
                new P.BlipFill(new A.Blip { Embed = slide.GetIdOfPart(image) }, new A.Stretch(new A.FillRectangle())),
                new P.ShapeProperties(Frame()));
            slide.Slide.CommonSlideData.ShapeTree.AppendChild(picture);
            return picture;
        }

        public P.GroupShape AddGroup(SlidePart slide, string name)
        {
            P.GroupShape group = new P.GroupShape(
                new P.NonVisualGroupShapeProperties(new P.NonVisualDrawingProperties { Id = nextShapeId++, Name = name },
                    new P.NonVisualGroupShapeDrawingProperties(), new P.ApplicationNonVisualDrawingProperties()),
                new P.GroupShapeProperties());
            slide.Slide.CommonSlideData.ShapeTree.AppendChild(group);
            return group;
        }

        /// <summary>
        /// A text shape whose text links to the given address (an external hyperlink).
        /// </summary>
        public string AddHyperlink(SlidePart slide, string text, string address)
        {
            string id = slide.AddHyperlinkRelationship(new Uri(address, UriKind.RelativeOrAbsolute), true).Id;
            P.Shape shape = AddText(slide, "Link", text);
            shape.TextBody.Descendants<A.RunProperties>().First().AppendChild(new A.HyperlinkOnClick { Id = id });
            return id;
        }

        private static A.Transform2D Frame()
        {
            return new A.Transform2D(new A.Offset { X = 914400, Y = 914400 }, new A.Extents { Cx = 2743200, Cy = 914400 });
        }

        /// <summary>
        /// Writes the file, laid out as PowerPoint writes it: media under ppt/media and every
        /// relationship target relative to its part (the SDK under Mono writes absolute ones).
        /// </summary>
        public string Save()
        {
            document.Dispose();
            using (ZipArchive zip = ZipFile.Open(FilePath, ZipArchiveMode.Update))
            {
                foreach (ZipArchiveEntry entry in zip.Entries.Where(e => e.FullName.StartsWith("media/")).ToList())
                {
                    Rewrite(zip, entry, "ppt/" + entry.FullName, text => text);
                }
                foreach (ZipArchiveEntry rels in zip.Entries.Where(e => e.FullName.EndsWith(".rels")).ToList())
                {
                    Uri source = new Uri("http://package/" + rels.FullName.Replace("_rels/", string.Empty));
                    Rewrite(zip, rels, rels.FullName, text => Regex.Replace(text.Replace("Target=\"/media/", "Target=\"/ppt/media/"), "Target=\"/([^\"]*)\"",
                        m => "Target=\"" + source.MakeRelativeUri(new Uri("http://package/" + m.Groups[1].Value)) + "\""));
                }
            }
            return FilePath;
        }

        private static void Rewrite(ZipArchive zip, ZipArchiveEntry entry, string name, Func<string, string> change)
        {
            byte[] data;
            using (Stream input = entry.Open())
            using (MemoryStream copy = new MemoryStream())
            {
                input.CopyTo(copy);
                data = copy.ToArray();
            }
            if (name.EndsWith(".rels"))
            {
                data = Encoding.UTF8.GetBytes(change(Encoding.UTF8.GetString(data)));
            }
            entry.Delete();
            using (Stream output = zip.CreateEntry(name).Open())
            {
                output.Write(data, 0, data.Length);
            }
        }

        public void Dispose()
        {
            document.Dispose();
            Directory.Delete(Folder, true);
        }

        public static int SlideCount(string file)
        {
            using (PresentationDocument opened = PresentationDocument.Open(file, false))
            {
                return opened.PresentationPart.Presentation.SlideIdList.Count();
            }
        }
    }
}
