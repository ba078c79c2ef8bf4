using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using PowerPointControlLib;
using Xunit;

namespace TraceBoard.Tests.PowerPoint
{
    /// <summary>
    /// PowerPointControlLib's PowerPointPrintHelper exporting slides through the PowerPoint stand-in into the
    /// folder the TRACEPrint printer's registry setting names (here a folder of the test's own).
    /// </summary>
    public class PowerPointPrintHelperTests : IDisposable
    {
        private readonly PrinterFolder printer = new PrinterFolder();

        public void Dispose()
        {
            printer.Dispose();
        }

        private static string Deck(TestDeck deck, int slides)
        {
            for (int i = 1; i <= slides; i++)
            {
                deck.AddSlide("slide " + i);
            }
            return deck.Save();
        }

        private static Size SizeOf(string file)
        {
            using (Image image = Image.FromFile(file))
            {
                return image.Size;
            }
        }

        [Fact]
        public void PrintOutExportsEachSlideAsA1024By768BitmapAndReportsEachPage()
        {
            using (TestDeck deck = new TestDeck())
            {
                string file = Deck(deck, 3);
                PowerPointPrintHelper helper = new PowerPointPrintHelper();
                ConcurrentBag<string> progress = new ConcurrentBag<string>();
                helper.SlidePrintOutProgressChanged += (sender, index, total, path) => progress.Add(index + "/" + total + " " + Path.GetFileName(path));

                Assert.True(helper.PrintOut(file));

                Assert.True(SpinWait.SpinUntil(() => helper.PrintOutFiles.Length == 3 && progress.Count == 3, 5000));
                Assert.Equal(new[] { 0, 1, 2 }.Select(i => printer.Folder + "TRACEPrint_Page_" + i + ".bmp"), helper.PrintOutFiles.OrderBy(f => f));
                Assert.All(helper.PrintOutFiles, f => Assert.Equal(new Size(1024, 768), SizeOf(f)));
                Assert.Equal(3, progress.Select(p => p.Split(' ')[0]).Distinct().Count());
                Assert.All(progress, p => Assert.Matches("^[123]/3 TRACEPrint_Page_[012].bmp$", p));
                helper.Dispose();
            }
        }

        [Fact]
        public void PrintOutOfARangeExportsOnlyThoseSlidesAndClampsTheEnd()
        {
            using (TestDeck deck = new TestDeck())
            {
                string file = Deck(deck, 3);
                PowerPointPrintHelper helper = new PowerPointPrintHelper();
                ConcurrentBag<int> totals = new ConcurrentBag<int>();
                helper.SlidePrintOutProgressChanged += (sender, index, total, path) => totals.Add(total);

                Assert.True(helper.PrintOut(file, 2, 9));

                Assert.True(SpinWait.SpinUntil(() => helper.PrintOutFiles.Length == 2 && totals.Count == 2, 5000));
                Thread.Sleep(300);
                Assert.Equal(2, helper.PrintOutFiles.Length);
                Assert.Equal(new[] { 2, 2 }, totals);
                helper.Dispose();
            }
        }

        [Fact]
        public void ThumbnailIsTheFirstSlidesPage()
        {
            using (TestDeck deck = new TestDeck())
            {
                string file = Deck(deck, 2);

                using (Image thumbnail = PowerPointPrintHelper.Thumbnail(file))
                {
                    Assert.NotNull(thumbnail);
                    Assert.Equal(new Size(1024, 768), thumbnail.Size);
                }
            }
        }
    }
}
