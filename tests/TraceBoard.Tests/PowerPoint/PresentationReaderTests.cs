using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using PPTLibEx;
using WelneZo.PPTDocumentViewEventExtends;
using Xunit;

namespace TraceBoard.Tests.PowerPoint
{
    /// <summary>
    /// WelneZo.PPTDocumentViewEventExtends's resource reading from an unpacked .pptx: the shape reader's types, tags and media
    /// paths, and each slide's teaching resources as the preview's PPT forms take them.
    /// </summary>
    public class PresentationReaderTests
    {
        [Fact]
        public void SlideResourcesComeFromTaggedShapesAndLinkedMedia()
        {
            using (TestDeck deck = new TestDeck())
            {
                SlidePart first = deck.AddSlide("one");
                deck.Tag(first, deck.AddText(first, "Question", "?"), "ACTIONTYPE", "SendQuestion", "ACTIONDATA", "{\"q\":1}", "ATTACHTEXT", "题目一");
                deck.AddMedia(first, "Movie 1", true);
                deck.AddMedia(first, "Sound 1", false);
                deck.AddPicture(first, "Picture 1");
                deck.AddSlide("two");
                PPTDocRunViewEventMonitor monitor = new PPTDocRunViewEventMonitor(new CustomPresentationReader(deck.Save()));
                try
                {
                    Assert.Equal(2, monitor.GetPageCount());
                    var slides = monitor.GetSlideResources();
                    Assert.Equal(new[] { 1, 2 }, slides.Select(s => s.PPTSlideCR.SlideIndex));
                    var resources = slides[0].Resources;
                    Assert.Equal(new[] { "Question", "Movie", "Sound" }, resources.Select(r => r.ResourceType.ToString()));
                    Assert.Equal("题目一", resources[0].ResourceName);
                    Assert.Equal("{\"q\":1}", resources[0].GetResourceData());
                    Assert.Equal("Movie 1", resources[1].GetResourceData());
                    string movie = resources[1].GetMediaUrl();
                    Assert.StartsWith("file://", movie);
                    Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(movie.Substring("file://".Length)));
                    Assert.EndsWith(".mp3", resources[2].GetMediaUrl());
                    Assert.Empty(slides[1].Resources);
                }
                finally
                {
                    monitor.Close();
                }
            }
        }

        [Fact]
        public void ShapeReaderTellsTypesAndReadsTagsByUpperCaseName()
        {
            using (TestDeck deck = new TestDeck())
            {
                SlidePart slide = deck.AddSlide(null);
                deck.Tag(slide, deck.AddText(slide, "Box", "exam"), "ACTIONTYPE", "SendExam");
                deck.AddPicture(slide, "Picture");
                deck.AddText(slide, "Inner", "grouped", deck.AddGroup(slide, "Group"));
                deck.AddMedia(slide, "Sound", false);
                CustomPresentationReader reader = new CustomPresentationReader(deck.Save());
                try
                {
                    var shapes = reader.Slides[0].Shapes.ToDictionary(s => s.Name);
                    Assert.Equal(MsoShapeType.msoAutoShape, shapes["Box"].Type);
                    Assert.Equal(MsoShapeType.msoPicture, shapes["Picture"].Type);
                    Assert.Equal(MsoShapeType.msoGroup, shapes["Group"].Type);
                    Assert.Equal(new[] { "Inner" }, shapes["Group"].Shapes.Select(s => s.Name));
                    Assert.Equal(MsoShapeType.msoMedia, shapes["Sound"].Type);
                    Assert.Equal(PpMediaType.ppMediaTypeSound, shapes["Sound"].MediaType);
                    Assert.Equal("SendExam", shapes["Box"].Tags["ACTIONTYPE"]);
                    Assert.Null(shapes["Box"].Tags["ActionType"]);
                    Assert.Null(shapes["Picture"].Tags["ACTIONTYPE"]);
                }
                finally
                {
                    reader.Close();
                }
                Assert.False(Directory.Exists(reader.PackagePath));
            }
        }

        [Fact]
        public void AGroupInsideAGroupIsReadAsAGroup()
        {
            using (TestDeck deck = new TestDeck())
            {
                SlidePart slide = deck.AddSlide(null);
                var outer = deck.AddGroup(slide, "Outer");
                var inner = deck.AddGroup(slide, "Inner");
                inner.Remove();
                outer.AppendChild(inner);
                deck.AddText(slide, "Deep", "grouped", inner);
                CustomPresentationReader reader = new CustomPresentationReader(deck.Save());
                try
                {
                    CustomShapeReader group = reader.Slides[0].Shapes.Single(s => s.Name == "Outer").Shapes.Single();
                    Assert.Equal("Inner", group.Name);
                    Assert.Equal(MsoShapeType.msoGroup, group.Type);
                }
                finally
                {
                    reader.Close();
                }
            }
        }
    }
}
