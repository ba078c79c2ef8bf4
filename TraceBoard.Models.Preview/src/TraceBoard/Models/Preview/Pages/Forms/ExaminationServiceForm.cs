/*
 * Shows an exam statistics page in a borderless form, using the WinForms WebBrowser when the
 * configured IE main version is 9 or higher and a Gecko browser otherwise. Navigate must run
 * first: it builds the browser, stores the paper id that later result and answer views use, and
 * loads the URL. Script in the page calls back into the form to open a student's result or answer
 * view, or to praise many students. The IE control reaches these methods through window.external,
 * and Gecko reaches them through named message events registered on Load. The zoom buttons rescale
 * the page body, and ReLaout places them on the primary screen.
 */
using Gecko;
using Gecko.Events;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using WebBrowser = InternetExplorer.WebBrowser;
using System.Runtime.InteropServices;
using TraceBoard.Models.Objects;
using TRACEBoard.Logger;
using TraceBoard.Core;

using TraceBoard.Models.Data;
using TraceBoard.Models.Preview.Native;

using TraceBoard.Models.Activities;
using TraceBoard.Models.Enums;

namespace TraceBoard.Models.Preview.Pages.Forms
{
    [ComVisible(true)]
    public partial class ExaminationServiceForm : PreviewFormBase
    {
        #region 变量
        /// <summary>
        /// Starts true and is cleared by ReLaout once the zoom buttons have been placed.
        /// </summary>
        public bool isReLayout = true;

        private StatisticsServicePageType _pageType;
        /// <summary>
        /// Paper id passed to the result and answer views; set by Navigate and by the four-argument
        /// OpenUserAnswer.
        /// </summary>
        private string _paperId = "";

        /// <summary>
        /// XULRunner runtime folder beside the executable, passed to Xpcom.Initialize before a
        /// Gecko browser is created.
        /// </summary>
        readonly string xulrunnerPath = Application.StartupPath + "/xulrunner";
        /// <summary>
        /// Static, so it is shared by every instance of this form; the constructor and Navigate
        /// reset it, so the first completed document after a reset activates the form once.
        /// </summary>
        private static bool isLoadCompleted;

        private GeckoWebBrowser Browser;
        private WebBrowser webBroswer;
        private bool isFormLoaded;
        #endregion

        #region 构造函数
        public ExaminationServiceForm()
        {
            InitializeComponent();
            ExaminationServiceForm.isLoadCompleted = false;
            Control.CheckForIllegalCrossThreadCalls = false;

            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyDown += new KeyEventHandler(ExaminationServiceForm_KeyDown);

            // Keeps the close button above the browser panel, which fills the form.
            btnClose.BringToFront();
        }
        #endregion

        #region 私有方法

        private void InitWebBrowser()
        {
            // With IE 9 or higher, ObjectForScripting set to this lets page script call this
            // form's public methods through window.external, which needs the class to be
            // ComVisible.
            if (ClassConfig.Instance.IEMainVersion >= 9)
            {
                if (this.webBroswer != null)
                    this.webBroswer.Dispose();
                this.webBroswer = new WebBrowser();
                this.webBroswer.ObjectForScripting = this;
                this.webBroswer.ScriptErrorsSuppressed = false;
                this.webBroswer.ScrollBarsEnabled = true;
                this.webBroswer.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBroswer_DocumentCompleted);
                this.webBroswer.Dock = DockStyle.Fill;

                // Clearing the panel first leaves only the newest IE control in it, with the close
                // button put back when Load had moved it there. The panel
                // stays hidden until a document completes, so a blank control never shows in the
                // meantime.
                bool closeInPanel = btnClose.Parent == panWB;
                panWB.Controls.Clear();
                panWB.Visible = false;
                panWB.Controls.Add(this.webBroswer);
                if (closeInPanel)
                {
                    btnClose.Parent = panWB;
                    btnClose.BringToFront();
                }
            }
            else
            {
                Xpcom.Initialize(xulrunnerPath);
                if (this.Browser != null)
                    this.Browser.Dispose();
                this.Browser = new GeckoWebBrowser();

                if (Browser != null)
                {
                    Browser.NoDefaultContextMenu = true;
                    Browser.DocumentCompleted += new EventHandler<GeckoDocumentCompletedEventArgs>(browser_DocumentCompleted);
                    Browser.BackColor = Color.White;
                    Browser.Dock = DockStyle.Fill;
                    panWB.Controls.Add(Browser);
                    if (isFormLoaded)
                        AddBrowserMessageListeners();

                    // The Gecko control starts on a blank page, and Navigate then loads the real
                    // URL.
                    Browser.Navigate("about:blank");
                }
            }
        }

        void webBroswer_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            panWB.Visible = true;
            // Only the first completed document after a reset activates the form, so later loads
            // inside the page don't pull focus back to it.
            if (!isLoadCompleted)
            {
                this.Activate();
                isLoadCompleted = true;
            }
        }

        private void browser_DocumentCompleted(object sender, GeckoDocumentCompletedEventArgs e)
        {
            if (!isLoadCompleted)
            {
                this.Activate();
                isLoadCompleted = true;
            }
        }

        private void ExaminationServiceForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Alt+Tab turns off TopMost so that other windows can come in front of this one.
            if (e.Alt && e.KeyCode == Keys.Tab && TopMost)
            {
                TopMost = false;
            }
        }

        #endregion

        #region 公共方法
        public void Navigate(string url, string paperId, StatisticsServicePageType pageType)
        {
            // Each call builds a new browser control, resets the load flag and stores the paper id
            // before loading, so callbacks from the new page use that paper.
            InitWebBrowser();

            ExaminationServiceForm.isLoadCompleted = false;
            _paperId = paperId;
            _pageType = pageType;

            if (ClassConfig.Instance.IEMainVersion >= 9)
            {
                if (this.webBroswer != null)
                    this.webBroswer.Navigate(url);
            }
            else
            {
                if (this.Browser != null)
                    this.Browser.Navigate(url);
            }

            Logger.Instance.Debug("ExaminationServiceForm::Navigate, url={0}", new object[] { url });
            Logger.Instance.Error("ExaminationServiceForm::Navigate, url={0}", new object[] { url });
        }
        #endregion

        #region 窗体方法

        public event EventHandler ExaminationServiceFormClosed;
        protected override void OnClosing(CancelEventArgs e)
        {
            // Only the Gecko control is disposed here; an IE control stays in panWB.
            if (Browser != null)
                Browser.Dispose();
        }

        #endregion

        public void SetPrimaryScreenIndex(int screenIndex)
        {
            // ReLaout compares ScreenIndex with the default primary screen index.
            ScreenIndex = screenIndex;
        }

        public void OpenUserResult(string userId)
        {
            Logger.Instance.Debug("ExaminationServiceForm::OpenUserResult(userId={0})", new object[] { userId });

            // GetStudent must find this id because its UserName is read at once; only a null name
            // is guarded below.
            string userName = ClassroomFacade.Instance.ClassRoom.GetStudent(userId).UserName;
            bool hasUserResult = ClassroomFacade.Instance.Lession.HasStudentResult(LessionPreviewType.Examination, _paperId, userId);
            // When no result is stored, a message naming the student is shown instead of an empty
            // result view.
            if (!hasUserResult)
            {
                string message = string.Format(TraceBoard.Internationality.ResourceCulture.Instance.GetString("preview_message_006"), userName != null ? userName : "");
                ClassroomFacade.Instance.Preview.GetPage(PreviewType.Prompt).Open(message, 2, 32);
                return;
            }
            // Opens the result view for this one student with an empty question id; OpenUserAnswer
            // opens the same view with a question id.
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView).Open(LessionPreviewType.Examination, new RStudent[] { new RStudent() { rstudentid = userId, rstudentname = userName } }, _paperId, "");
        }

        public void OpenQuestion(string questionId)
        {
        }

        public void OpenUserAnswer(string userId, string questionId, string optionkey)
        {
            Logger.Instance.Debug("ExaminationServiceForm::OpenUserAnswer(userId={0}, questionId={1}, optionkey={2})", new object[] { userId, questionId, optionkey });
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView).Open(LessionPreviewType.Examination, new RStudent[] { new RStudent() { rstudentid = userId, rstudentname = ClassroomFacade.Instance.ClassRoom.GetStudent(userId).UserName } }, _paperId, questionId);
        }

        public void OpenUserAnswer(string userId, string paperId, string questionId, string optionkey)
        {
            // The paper id is stored first, so it also becomes the paper for later OpenUserResult
            // and OpenUserAnswer calls.
            _paperId = paperId;
            OpenUserAnswer(userId, questionId, optionkey);
        }

        protected override void OnClosed(EventArgs e)
        { }

        /// <summary>
        /// 释放用户控件
        /// </summary>
        public void DisposeBrowser()
        {
            try
            {
                // Setting the field to null after disposing makes every later Browser != null
                // check skip the Gecko control, including the zoom handlers and BrowserDefault;
                // errors are only logged.
                if (Browser != null)
                {
                    Browser.Dispose();
                    Browser = null;
                }
            }
            catch (Exception ex)
            {
                if (Browser != null)
                {
                    Browser.Dispose();
                    Browser = null;
                }
                Logger.Instance.Error(ex.Message);
            }
        }

        private void AddBrowserMessageListeners()
        {
            try
            {
                Browser.AddMessageEventListener("OpenUserResult", new Action<string>(OpenUserResult));
                Browser.AddMessageEventListener("OpenUserAnswer", new Action<string>(OpenUserAnswertCall));
                Browser.AddMessageEventListener("PraiseAll", new Action<string>(PraiseAllCall));
            }
            catch { }
        }

        private void ExaminationServiceForm_Load(object sender, EventArgs e)
        {
            isFormLoaded = true;
            // Gecko listeners are registered here if Navigate already created the Gecko control
            // before Load; controls built later get them in InitWebBrowser. Each message carries
            // one string, which the Call methods below split.
            if (Browser != null)
            {
                try
                {
                    //JS声明UserResult函数
                    Action<string> act1 = new Action<string>(OpenUserResult);
                    Browser.AddMessageEventListener("OpenUserResult", act1);

                    //JS声明OpenUserAnswer函数
                    Action<string> actOpenUserAnswer = new Action<string>(OpenUserAnswertCall);
                    Browser.AddMessageEventListener("OpenUserAnswer", actOpenUserAnswer);

                    Action<string> actPraiseAll = new Action<string>(PraiseAllCall);
                    Browser.AddMessageEventListener("PraiseAll", actPraiseAll);
                }
                catch { }
            }

            if (btnClose.Visible)
            {
                // Moving the close button into panWB keeps it on top of the browser panel.
                btnClose.Parent = panWB;
                btnClose.Refresh();
            }
        }

        public void PraiseAllCall(string par)
        {
            PraiseAll(par);
        }

        /// <summary>
        /// par has the form "ids;question". For example, "u1,u2,;Q7(3)" gives the ids u1, u2 and an
        /// empty one, and the question id Q7. A par with no ';' throws and is only logged by the
        /// catch below.
        /// </summary>
        public void PraiseAll(string par)
        {
            try
            {
                string[] pars = par.Split(';');
                string[] userids = pars[0].Split(',');
                string questionId = pars[1];
                // A '(' at index 0 is not stripped, because the test is greater than zero.
                if (questionId.IndexOf('(') > 0)
                {
                    questionId = questionId.Substring(0, questionId.IndexOf('('));
                }
                foreach (string userid in userids)
                {
                    // Blank entries, such as the one after a trailing comma, are skipped.
                    if (userid.Trim().Length > 0)
                    {
                        var session = ClassroomFacade.Instance.ClassRoom.GetStudent(userid);
                        // Each student is sent message 210005 on their connection, and a praise of
                        // 100 is recorded. If a later student fails, the students already handled
                        // stay praised.
                        JApplication.Current.JServer.SendTo(session.ConnectionId, (int)ResponseCommandType.Prising,
                            new { user_id = session.UserId, Num = 100 });
                        ClassroomFacade.Instance.Lession.PraiseStudent(session.UserId, 100);
                    }
                }
                // Runs once after the loop, with the question id after the '(' part is removed.
                ClassroomFacade.Instance.Preview.GetPage(PreviewType.LessionResultTitle).Open(questionId, 1);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ex.Message);
            }
        }

        public void OpenUserAnswertCall(string par)
        {
            // par is "userId,questionId,optionkey"; with fewer than three parts this line throws.
            // The three-argument overload keeps the current paper.
            string[] pars = par.Split(',');
            OpenUserAnswer(pars[0], pars[1], pars[2]);
        }

        public void ReLaout()
        {
            // UniteShowWindow runs only with a single screen, or when this form's screen is the
            // default primary. The button positions below always use the current primary screen's
            // height.
            if (System.Windows.Forms.Screen.AllScreens.Count() == 1 || ScreenIndex == ClassroomFacade.Instance.Preview.DefaultPrimaryScreenIndex)
            {
                Win32API.UniteShowWindow(this.Handle);
            }
            int width;
            int height;
            int gap = 20;

            width = ClassroomFacade.Instance.Preview.GetScreen(ClassroomFacade.Instance.Preview.PrimaryScreenIndex).Bounds.Width;
            height = ClassroomFacade.Instance.Preview.GetScreen(ClassroomFacade.Instance.Preview.PrimaryScreenIndex).Bounds.Height;

            // Example: on a screen 1080 pixels high, the zoom-out button's top is 860. If its
            // image is 25 pixels high, zoom-in's top is 860 - 25 - 20 = 815. Both buttons sit at
            // the left edge.
            gap = 220;
            picZoomIn.Visible = true;
            picZoomOut.Visible = true;
            this.picZoomOut.Left = 0;
            this.picZoomOut.Top = height - gap;
            this.picZoomOut.BringToFront();

            this.picZoomIn.Left = 0;
            this.picZoomIn.Top = height - gap - picZoomOut.Height - 20;
            this.picZoomIn.BringToFront();

            this.Refresh();

            isReLayout = false;
        }

        /// <summary>
        /// Zoom percentage shared by both buttons and both browser kinds; it starts at 100.
        /// </summary>
        double zoom = 100;
        private void picZoomIn_Click(object sender, EventArgs e)
        {

            // The check runs before the step, so from 400 one more click reaches 425, the largest
            // value. Zoom-out stops at 100.
            if (zoom <= 400)
            {
                zoom = zoom + 25;
            }

            if (this.webBroswer != null && this.webBroswer.Document != null && this.webBroswer.Document.Body != null)
            {
                // Setting Style replaces the body's whole inline style, so the background image is
                // written again along with the zoom.
                this.webBroswer.Document.Body.Style = string.Format("zoom:{0}%;background-image:url(../images/background.png);", zoom);
            }

            if (Browser != null)
            {
                // Gecko gets a scale transform from the top-left corner instead; for example, zoom
                // 125 gives scale(1.25).
                string style = string.Format("-moz-transform-origin:top left;-moz-transform:scale({0});", zoom / 100);
                Browser.Document.GetElementsByTagName("body").First().SetAttribute("style", style);
            }
        }

        private void picZoomOut_Click(object sender, EventArgs e)
        {
            if (zoom > 100)
            {
                zoom = zoom - 25;
            }

            if (this.webBroswer != null && this.webBroswer.Document != null && this.webBroswer.Document.Body != null)
            {
                this.webBroswer.Document.Body.Style = string.Format("zoom:{0}%;background-image:url(../images/background.png);", zoom);
            }

            if (Browser != null)
            {
                string style = string.Format("-moz-transform-origin:top left;-moz-transform:scale({0});", zoom / 100);
                Browser.Document.GetElementsByTagName("body").First().SetAttribute("style", style);
            }
        }

        public static Bitmap SnapScreenShot(Rectangle region)
        {
            // Copies the given screen rectangle into a new bitmap, which the caller owns.
            Bitmap bitmap = new Bitmap(region.Width, region.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.CopyFromScreen(region.X, region.Y, 0, 0, new Size(region.Width, region.Height));
            }
            return bitmap;
        }
        public void RefreshImage(PictureBox picBox, Bitmap src)
        {
            // The picture box is hidden first so the screen capture shows what lies behind it. src
            // is then drawn over that capture at 0,0, so transparent parts of src show the
            // captured background.
            picBox.Visible = false;
            Point point = picBox.Parent.PointToScreen(picBox.Location);
            Rectangle rect = new Rectangle(point, picBox.Size);
            Bitmap bitmap = SnapScreenShot(rect);
            if (bitmap == null)
            {
                return;
            }
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.CompositingQuality = CompositingQuality.HighQuality;
                g.DrawImage(src, 0, 0);
            }
            picBox.Image = bitmap;
            picBox.Visible = true;
        }

        private void ExaminationServiceForm_FormClosing(object sender, FormClosingEventArgs e)
        { }


        public void BrowserDefault()
        {
            // Resets only the Gecko control; in IE mode it does nothing.
            if (Browser != null)
            {
                Browser.Navigate("about:blank");
            }
        }

        private void ExaminationServiceForm_VisibleChanged(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // Any exception from disposing the components or the base form is swallowed, and a
            // garbage collection is forced instead.
            bool gcCollecteFlag = false;
            try
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
            catch (Exception)
            {
                gcCollecteFlag = true;
            }
            if (gcCollecteFlag)
            {
                GC.Collect();
            }
        }
    }
}
