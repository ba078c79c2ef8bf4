using System;
using System.Drawing;
using System.IO;
using SVGLib;
using SVGLib.Utils;
using TraceBoard.Tests.PowerPoint;
using WelneZo;
using Xunit;

namespace TraceBoard.Tests.SvgLib
{
    [CollectionDefinition("SvgLib", DisableParallelization = true)]
    public class SvgLibCollection
    {
    }

    [Collection("SvgLib")]
    public class SvgDocumentTests
    {
        /// <summary>
        /// A page that carries a PowerPoint file: its bytes as base64 text under the root.
        /// </summary>
        private static string PowerPointPage(TestDeck deck)
        {
            deck.AddSlide("slide 1");
            string pptx = Convert.ToBase64String(File.ReadAllBytes(deck.Save()));
            return "<svg width=\"1280\" height=\"1024\" SlideType=\"1\" GUID=\"" + Guid.NewGuid().ToString("N") + "\">" + pptx + "</svg>";
        }

        /// <summary>
        /// A .tbk as the teacher's program writes it: a WelneZo root holding one svg per page, every
        /// character shifted by Common.EncyptOffset when encrypted.
        /// </summary>
        private static void WriteTbk(string file, bool encrypted, params string[] pages)
        {
            string text = "<?xml version=\"1.0\"?>\r\n<WelneZo AppVersion=\"1.0\" DocVersion=\"2\" DocTrace=\"\">" + string.Concat(pages) + "\r\n</WelneZo>";
            if (encrypted)
            {
                char[] chars = text.ToCharArray();
                for (int i = 0; i < chars.Length; i++)
                    chars[i] = (char)(chars[i] + Common.EncyptOffset);
                text = new string(chars);
            }
            File.WriteAllText(file, text);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void OpensEachPageOfATbkAndDrawsItsThumbnail(bool encrypted)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "lesson.tbk");
            try
            {
                using (TestDeck deck = new TestDeck())
                    WriteTbk(file, encrypted, SvgDocTests.Page("Red"), PowerPointPage(deck), SvgDocTests.Page("Blue"));

                using (new PrinterFolder())
                using (SvgDocument doc = SvgDocument.FromFile(file))
                {
                    Assert.Equal(3, doc.Count);
                    Assert.Equal("2", doc.DocVersion);
                    using (Bitmap thumbnail = (Bitmap)doc[0].ThumbnailImage)
                        Assert.Equal(Color.Red.ToArgb(), thumbnail.GetPixel(10, 10).ToArgb());
                    Assert.Equal(SlideType.PowerPoint, doc[1].SlideType);
                    using (Image thumbnail = doc[1].ThumbnailImage)
                        Assert.Equal(new Size(1024, 768), thumbnail.Size);
                    using (Bitmap thumbnail = (Bitmap)doc[2].ThumbnailImage)
                        Assert.Equal(Color.Blue.ToArgb(), thumbnail.GetPixel(10, 10).ToArgb());
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ConvertsATbkToAnEncryptedPadTbkmWhoseImagesAreFilesBesideIt()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string dest = Path.Combine(dir, "pad");
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "lesson.tbk");
            try
            {
                using (TestDeck deck = new TestDeck())
                    WriteTbk(file, false, PowerPointPage(deck),
                        SvgDocTests.Page("White", "<image x=\"100\" y=\"100\" width=\"40\" height=\"40\" ImageHRef=\"" + SvgDocTests.GreenImage() + "\"/>"));

                Assert.True(SvgDocument.TBKToTBKM(file, dest));

                string tbkm = Path.Combine(dest, "lesson.tbkm");
                Assert.Equal(TBKFileFormat.Encrypt, Common.FetchTbkFileFormat(tbkm));
                Assert.Single(Directory.GetFiles(Path.Combine(dest, "lesson"), "2_*.png"));
                Assert.Single(Directory.GetFiles(Path.Combine(dest, "lesson"), "*.pptx"));
                using (new PrinterFolder())
                using (SvgDocument pad = SvgDocument.FromFile(tbkm))
                {
                    Assert.Equal("Pad", pad.DocTrace);
                    Assert.Equal(2, pad.Count);
                    using (Image thumbnail = pad[0].ThumbnailImage)
                        Assert.Equal(new Size(1024, 768), thumbnail.Size);
                    Assert.DoesNotContain(SvgDocTests.GreenImage(), pad[1].GetXML());
                    using (Bitmap thumbnail = (Bitmap)pad[1].ThumbnailImage)
                        Assert.Equal(Color.Lime.ToArgb(), thumbnail.GetPixel(120, 120).ToArgb());
                }
            }
            finally
            {
                Common.PadFile = false;
                Directory.Delete(dir, true);
            }
        }
    }
}
