using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using DocumentFormat.OpenXml.Packaging;
using WelneZo;
using Xunit;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;

namespace TraceBoard.Tests.PowerPoint
{
    /// <summary>
    /// PowerPointControlLib's OpenXmlPowerPoint on decks the tests write: split, pack and unpack, the external
    /// hyperlink list, copying with linked files re-linked, and slide thumbnails.
    /// </summary>
    public class OpenXmlPowerPointTests
    {
        private static string[] Texts(string file)
        {
            using (PresentationDocument document = PresentationDocument.Open(file, false))
            {
                PresentationPart part = document.PresentationPart;
                return part.Presentation.SlideIdList.Elements<P.SlideId>()
                    .Select(id => ((SlidePart)part.GetPartById(id.RelationshipId)).Slide.Descendants<A.Text>().First().Text).ToArray();
            }
        }

        private static string[] Entries(string file)
        {
            using (ZipArchive zip = ZipFile.OpenRead(file))
            {
                return zip.Entries.Select(e => e.FullName).ToArray();
            }
        }

        [Fact]
        public void SplitWritesEachPageGroupToItsFileWithTheMediaItsSlidesUse()
        {
            using (TestDeck deck = new TestDeck())
            {
                deck.AddSlide("one");
                deck.AddMedia(deck.AddSlide("two"), "Movie", true);
                deck.AddSlide("three");
                string file = deck.Save();
                string first = Path.Combine(deck.Folder, "split", "first.pptx");
                string second = Path.Combine(deck.Folder, "split", "second.pptx");
                ConcurrentBag<string> progress = new ConcurrentBag<string>();

                List<string> files = OpenXmlPowerPoint.PowerPointSlideSplit(file, Path.Combine(deck.Folder, "split"),
                    new Dictionary<string, string> { { "1", first }, { "2,3", second } }, proRateCallback: (index, amount) => progress.Add(index + "/" + amount));

                Assert.Equal(new[] { first, second }, files);
                Assert.Equal(new[] { "one" }, Texts(first));
                Assert.Equal(new[] { "two", "three" }, Texts(second));
                Assert.DoesNotContain(Entries(first), e => e.StartsWith("ppt/media/"));
                Assert.Contains(Entries(second), e => e.StartsWith("ppt/media/"));
                SpinWait.SpinUntil(() => progress.Count == 2, 5000);
                Assert.Equal(new[] { "1/2", "2/2" }, progress.OrderBy(p => p));
            }
        }

        [Fact]
        public void UnpackedDeckPacksBackIntoTheSameSlides()
        {
            using (TestDeck deck = new TestDeck())
            {
                deck.AddSlide("one");
                deck.AddPicture(deck.AddSlide("two"), "Picture");
                string file = deck.Save();
                string folder = Path.Combine(deck.Folder, "unpacked");
                string packed = Path.Combine(deck.Folder, "packed.pptx");

                Assert.True(OpenXmlPowerPoint.UnPackagePptx(file, folder));
                Assert.True(File.Exists(Path.Combine(folder, "ppt", "presentation.xml")));
                Assert.True(OpenXmlPowerPoint.PackagePptx(packed, folder));

                Assert.Equal(new[] { "one", "two" }, Texts(packed));
                Assert.Equal(Entries(file).OrderBy(e => e), Entries(packed).OrderBy(e => e));
            }
        }

        [Fact]
        public void HyperlinksAreListedBySlideNumberAndRelationshipId()
        {
            using (TestDeck deck = new TestDeck())
            {
                string local = deck.AddHyperlink(deck.AddSlide("one"), "clip", "clip.mp4");
                string web = deck.AddHyperlink(deck.AddSlide("two"), "site", "http://example.com/page");
                string file = deck.Save();

                Dictionary<string, string> links = OpenXmlPowerPoint.GetAllExternalHyperlinksInPresentation(file, new List<string>());

                Assert.Equal(2, links.Count);
                Assert.Equal("clip.mp4", links["1:" + local]);
                Assert.Equal("http://example.com/page", links["2:" + web]);
            }
        }

        [Fact]
        public void CopyPutsLinkedFilesBesideTheCopyAndRelinksThem()
        {
            using (TestDeck deck = new TestDeck())
            {
                string local = deck.AddHyperlink(deck.AddSlide("one"), "clip", "clip.mp4");
                string web = deck.AddHyperlink(deck.AddSlide("two"), "site", "http://example.com/page");
                string file = deck.Save();
                File.WriteAllText(Path.Combine(deck.Folder, "clip.mp4"), "movie");
                string copy = Path.Combine(deck.Folder, "copies", "lesson.pptx");

                Assert.True(OpenXmlPowerPoint.CopyPPTFile(file, copy, true, null, false));

                Dictionary<string, string> links = OpenXmlPowerPoint.GetAllExternalHyperlinksInPresentation(copy, new List<string>());
                Assert.Equal("lesson.files/01.clip.mp4", links["1:" + local]);
                Assert.Equal("http://example.com/page", links["2:" + web]);
                Assert.Equal("movie", File.ReadAllText(Path.Combine(deck.Folder, "copies", "lesson.files", "01.clip.mp4")));
                Assert.Equal(new[] { "one", "two" }, Texts(copy));
            }
        }

        [Fact]
        public void SlideThumbnailsHaveTheSlidesSize()
        {
            using (TestDeck deck = new TestDeck(12192000, 6858000))
            {
                deck.AddSlide("one");
                deck.AddPicture(deck.AddSlide("two"), "Picture");
                string file = deck.Save();
                List<Size> sizes = new List<Size>();

                Assert.True(OpenXmlPowerPoint.FetchSlideThumbnailList(file, bitmap => sizes.Add(bitmap.Size)));

                Assert.Equal(new[] { new Size(1280, 720), new Size(1280, 720) }, sizes);
            }
        }

        [Fact]
        public void RepairDropsGarbledBytesButLeavesAMisnestedSlideAlone()
        {
            using (TestDeck deck = new TestDeck())
            {
                string misnested = Path.Combine(deck.Folder, "slide1.xml");
                File.WriteAllText(misnested, "<sld><a>text</b></sld>");
                string garbled = Path.Combine(deck.Folder, "slide2.xml");
                File.WriteAllBytes(garbled, System.Text.Encoding.UTF8.GetBytes("<sld><a>te")
                    .Concat(new byte[] { 0xFF }).Concat(System.Text.Encoding.UTF8.GetBytes("xt</a></sld>")).ToArray());

                Assert.Null(OpenXmlPowerPoint.CheckAndRepairXMLFile(misnested));
                Assert.Equal("<sld><a>text</b></sld>", File.ReadAllText(misnested));
                Assert.True(OpenXmlPowerPoint.CheckAndRepairXMLFile(garbled));
                Assert.Equal("<sld><a>text</a></sld>", File.ReadAllText(garbled));
            }
        }
    }
}
