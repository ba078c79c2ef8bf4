using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TraceBoard.Models;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Preview.Pages;
using TraceBoard.Models.Preview.Pages.Common;
using TraceBoard.Models.Preview.Pages.Forms;
using TraceBoard.Models.Preview.Pages.Forms.V25;
using TraceBoard.Tests.Core;
using Xunit;

namespace TraceBoard.Tests.Preview
{
    /// <summary>
    /// The pages that put a short notice on the screen (countdown, prompts, praise, progress),
    /// opened as the controllers open them, under Xvfb.
    /// </summary>
    [Collection(ClassServerCollection.Name)]
    public class PreviewPromptPagesTests : IClassFixture<PreviewFixture>
    {
        private readonly PreviewHost _host;

        public PreviewPromptPagesTests(PreviewFixture fixture)
        {
            _host = fixture.Host;
            Preview.CloseAll();
        }

        private static IPreviewActivity Preview
        {
            get { return ClassroomFacade.Instance.Preview; }
        }

        private string TextOf<TLabel>(Form form) where TLabel : Label
        {
            return _host.OnUi(() => form.Controls.OfType<TLabel>().Single().Text);
        }

        /// <summary>
        /// The share of the control's place on the screen that is white (every fourth pixel).
        /// </summary>
        private static double WhiteShare(Control control)
        {
            var bounds = Rectangle.Intersect(control.RectangleToScreen(control.ClientRectangle), Screen.PrimaryScreen.Bounds);
            using (var shot = new Bitmap(bounds.Width, bounds.Height))
            {
                using (var graphics = Graphics.FromImage(shot))
                    graphics.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
                int white = 0, all = 0;
                for (int x = 0; x < shot.Width; x += 4)
                    for (int y = 0; y < shot.Height; y += 4, all++)
                        white += shot.GetPixel(x, y).ToArgb() == Color.White.ToArgb() ? 1 : 0;
                return (double)white / all;
            }
        }

        [Fact]
        public void The_countdown_counts_from_five_and_its_close_is_the_pages_close()
        {
            var page = Preview.GetPage(PreviewType.Countdown, -1, true);
            var closed = new ManualResetEventSlim();
            page.Closed += (sender, e) => closed.Set();

            page.Open();
            var form = _host.WaitForForm<DownCountForm>();
            Assert.Equal("5", TextOf<Label>(form));
            _host.WaitUntil(() => TextOf<Label>(form) == "4");
            // The white digits show on the background.
            _host.WaitUntil(() => WhiteShare(form) > 0 && WhiteShare(form) < 0.5);

            Assert.True(closed.Wait(TimeSpan.FromSeconds(8)));
            Assert.True(_host.OnUi(() => form.IsDisposed));
        }

        [Fact]
        public void A_prompt_shows_its_text_in_its_size_and_hides_after_its_seconds()
        {
            Preview.GetPage(PreviewType.Prompt, -1, true).Open("请张三回答", 1, 30);

            var form = _host.WaitForForm<PromptForm23>();
            Assert.Equal("请张三回答", TextOf<TraceLabel>(form));
            Assert.Equal(30, _host.OnUi(() => (int)form.Controls.OfType<TraceLabel>().Single().Font.Size));
            _host.WaitUntil(() => !form.Visible);
        }

        [Fact]
        public void The_score_prompt_shows_the_score_as_five_stars()
        {
            Preview.GetPage(PreviewType.TimelyQuestionStatistics, -1, true).Open("老师评分", 3.5);

            var form = _host.WaitForForm<PromptForm>();
            _host.WaitUntil(() => form.Controls.OfType<FlowLayoutPanel>().Single().Controls.Count == 5);
            Assert.Equal("老师评分", TextOf<TraceLabel>(form));
        }

        [Fact]
        public void Praise_shows_its_text_for_a_few_seconds()
        {
            Preview.GetPage(PreviewType.Praising, -1, true).Open("表扬第一组", 1);

            var form = _host.WaitForForm<PriseForm25>();
            Assert.Equal("表扬第一组", TextOf<TraceLabel>(form));
            _host.WaitUntil(() => !form.Visible);
        }

        [Fact]
        public void The_progress_bar_runs_until_the_page_closes_it()
        {
            var page = Preview.GetPage(PreviewType.ProgressHint, -1, true);
            var closed = new ManualResetEventSlim();
            page.Closed += (sender, e) => closed.Set();

            page.Open(PreviewType.MultiResultsView);
            var form = _host.WaitForForm<ProgressForm>();
            Func<string> places = () => string.Join(",", form.Controls.OfType<PictureBox>().Select(p => p.Left));
            string start = _host.OnUi(places);
            _host.WaitUntil(() => places() != start);

            page.Close(false);
            Assert.True(closed.Wait(TimeSpan.FromSeconds(5)));
        }
    }
}
