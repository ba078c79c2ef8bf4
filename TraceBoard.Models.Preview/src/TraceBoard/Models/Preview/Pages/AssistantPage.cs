/*
 * Sign-in preview page that shows an AssistantForm with a QR code. OpenAs hands its work to a
 * background thread, which queues it onto the activity host's UI thread. There the form is created
 * once and reused, shown, given a new QR code and placed by the generic base OpenAs. Screen
 * changes move the form through ScreenIndexChangeLocation.
 */
using System;
using System.Windows.Forms;
using Obderix.Controls;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Preview.Pages.Forms;
using System.Reactive.Linq;
using System.Reactive;

namespace TraceBoard.Models.Preview.Pages
{
    /// <summary>
    /// 签到活动预览页
    /// </summary>
    public class AssistantPage : PreviewPageBase<AssistantForm>
    {
        public AssistantPage(IPreviewActivity activity)
            : base(activity)
        {
            ScreenIndexChanged += new EventHandler<ScreenEventArgs>(AssistantPage_ScreenIndexChanged);
        }

        public override PreviewType PreviewType
        {
            get
            {
                return PreviewType.AssistantPage;
            }
        }

        public override void OpenAs(bool exclusive, params object[] args)
        {
            // Returns at once: Observable.Start runs the lambda on the thread pool, and the lambda
            // only queues the real work with BeginInvoke.
            Observable.Start(() =>
            {
                Activity.Host.BeginInvoke(new MethodInvoker(() =>
                {

                    if (Page == null)
                    {
                        Page = new AssistantForm();
                    }
                    Page.Show();
                    Page.CreateQRCode();
                    base.OpenAs(exclusive, args);
                }), null);

            });
        }

        /// <summary>
        /// Forwards to the form only while it exists and is visible; otherwise the call is dropped.
        /// </summary>
        public void Play(int millionSencondsToPlay)
        {
            if (Page != null && Page.Visible)
            {
                Page.Play(millionSencondsToPlay);
            }
        }

        public void ShowPage()
        {
            if (Page != null)
            {
                // Invoke blocks until the host's UI thread has shown the form.
                Activity.Host.Invoke(new MethodInvoker(() =>
                {
                    Page.Show();
                }), null);
            }
        }

        public void HidePage()
        {
            if (Page != null)
            {
                Activity.Host.Invoke(new MethodInvoker(() =>
                {
                    Page.Hide();
                }), null);
            }
        }

        private void AssistantPage_ScreenIndexChanged(object sender, ScreenEventArgs e)
        {
            if (Page != null)
                Page.ScreenIndexChangeLocation(e.NewScreenIndex);
        }
    }
}
