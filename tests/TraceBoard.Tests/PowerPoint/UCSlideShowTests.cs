using System.Windows.Forms;
using WelneZo.OfficeInterface;
using Xunit;

namespace TraceBoard.Tests.PowerPoint
{
    /// <summary>
    /// PowerPointControlLib's UCSlideShow as TraceBoard.Models.Preview's PPT form holds it: it starts PowerPoint when it loads, shows a
    /// file as a slide show from a page, and calls the next-file callback when the show ends.
    /// </summary>
    public class UCSlideShowTests
    {
        [Fact]
        public void ShowRunsTheDeckFromThePageAndCallsNextWhenTheShowEnds()
        {
            using (TestDeck deck = new TestDeck())
            {
                deck.AddSlide("one");
                deck.AddSlide("two");
                deck.AddSlide("three");
                string file = deck.Save();
                int next = 0;
                int focus = 0;
                using (Form form = new Form())
                {
                    UCSlideShow slideShow = new UCSlideShow(() => next++, () => focus++) { Dock = DockStyle.Fill };
                    form.Controls.Add(slideShow);
                    form.Show();

                    slideShow.Show(file, true, 2);

                    Assert.Equal(1, focus);
                    Assert.Equal(file, slideShow.lastFile);
                    Assert.Equal(2, slideShow.PntShowView.Slide.SlideIndex);
                    Assert.True(slideShow.Saved);
                    Assert.False(slideShow.Save());
                    slideShow.PntShowView.Next();
                    Assert.Equal(3, slideShow.PntShowView.Slide.SlideIndex);
                    Assert.Equal(0, next);
                    slideShow.PntShowView.Next();
                    Assert.Equal(1, next);
                    Assert.Null(slideShow.PntShowView);
                    slideShow.powerPointEditorPanel.DisposeOfficePowerPoint(true);
                }
            }
        }
    }
}
