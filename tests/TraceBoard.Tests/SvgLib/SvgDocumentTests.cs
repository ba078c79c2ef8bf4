using System;
using System.Drawing;
using System.IO;
using SVGLib.Utils;
using WelneZo;
using Xunit;

namespace TraceBoard.Tests.SvgLib
{
    [Collection("SvgLib")]
    public class SvgDocumentTests
    {
        private static readonly string[] PageColours = { "Red", "Lime", "Blue" };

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
                WriteTbk(file, encrypted, Array.ConvertAll(PageColours, colour => SvgDocTests.Page(colour)));

                using (SvgDocument doc = SvgDocument.FromFile(file))
                {
                    Assert.Equal(PageColours.Length, doc.Count);
                    Assert.Equal("2", doc.DocVersion);
                    for (int i = 0; i < doc.Count; i++)
                    {
                        using (Bitmap thumbnail = (Bitmap)doc[i].ThumbnailImage)
                            Assert.Equal(Color.FromName(PageColours[i]).ToArgb(), thumbnail.GetPixel(10, 10).ToArgb());
                    }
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
                WriteTbk(file, false, SvgDocTests.Page("White"),
                    SvgDocTests.Page("White", "<image x=\"100\" y=\"100\" width=\"40\" height=\"40\" ImageHRef=\"" + SvgDocTests.GreenImage() + "\"/>"));

                Assert.True(SvgDocument.TBKToTBKM(file, dest));

                string tbkm = Path.Combine(dest, "lesson.tbkm");
                Assert.Equal(TBKFileFormat.Encrypt, Common.FetchTbkFileFormat(tbkm));
                Assert.Single(Directory.GetFiles(Path.Combine(dest, "lesson"), "2_*.png"));
                using (SvgDocument pad = SvgDocument.FromFile(tbkm))
                {
                    Assert.Equal("Pad", pad.DocTrace);
                    Assert.Equal(2, pad.Count);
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
