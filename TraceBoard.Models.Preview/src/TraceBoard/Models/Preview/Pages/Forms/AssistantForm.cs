/*
 * Runs a small floating, always-on-top window that the teacher drags around the screen, with
 * picture buttons for handing out the current page, ending the class and showing a join code. A
 * press records the cursor position, and a release within 5 pixels of it counts as a click that
 * flips the main window between full screen and normal; larger moves only drag the form. A
 * once-a-second timer, started in OnShown, keeps the form on top and the taskbar visible. Handing
 * out and ending go through ClassroomFacade for lesson state and through JServer.SendTo for
 * messages to students and the teacher; ending finishes in page_Closed once the countdown page
 * closes. CreateQRCode writes the join details to a file and puts a QR image of the server URL on
 * picCoder, whose saved path picCoder_Click opens later.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using TraceBoard.Core;
using TraceBoard.Internationality;
using TraceBoard.Models.ConstData.Utility;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Preview.Native;
using TraceBoard.Models.Preview.Pages.Forms.V23;
using TRACEBoard.Logger;
using WelneZo.ExtensionAssociations;
using TraceBoard.Models.Activities;
using System.IO;
using TraceBoard.Models.Data;
using Newtonsoft.Json;

namespace TraceBoard.Models.Preview.Pages.Forms
{
    public class AssistantForm : Form23Base
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Keeps the form on top of other windows and hides the base close button.
        /// </summary>
        public AssistantForm()
        {
            InitializeComponent();
            this.Opacity = 1;
            this.TopMost = true;
            IsDisplayCloseButton = false;
            AllowTransparency = false;
        }

        
        public void Play(int millionSecondsToPlay = 2000)
        {
        }
        /// <summary>
        /// Cursor position inside the form at the last press, subtracted in MouseMove so the
        /// grabbed point stays under the cursor.
        /// </summary>
        public Point mouse_offset;
        /// <summary>
        /// Screen cursor position at the last press, compared in MouseUp to tell a click from a
        /// drag.
        /// </summary>
        public Point mousePoint;
        /// <summary>
        /// Holds the state most recently applied to the main window, which is the opposite of what
        /// IsFullScreen reported at click time.
        /// </summary>
        private bool _isCoursewareMaximize = false;
        /// <summary>
        /// The timer only starts here, so the periodic top-most call and taskbar call begin once
        /// the form is first shown.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            BackgroundImage = PreviewResource.icon_robot_normal;
            // Each change of BackgroundImage is followed by SetBitmap with the same bitmap, the
            // same pattern as in MouseDown and Click.
            SetBitmap((Bitmap)this.BackgroundImage, 255);
            BackgroundImageLayout = ImageLayout.Center;
            UpdateAssistantPos(this.DesktopLocation);
            timer.Start();
            Win32API.SetWindowPos(Handle, -1, 0, 0, 0, 0, 19);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        /// <summary>
        /// Returning true lets the form appear without taking focus from the lesson window.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The position comes from the screen at PrimaryScreenIndex, not from screenIndex;
        /// ScreenIndexChangeLocation is the variant that uses the given index. The form sits two of
        /// its own widths and heights in from the bottom-right corner: for a 1920x1080 screen at
        /// the origin and a 140x104 form, it lands at (1640, 872).
        /// </summary>
        public override void ChangeScreen(int screenIndex)
        {
            Screen screen = ClassroomFacade.Instance.Preview.GetScreen(ClassroomFacade.Instance.Preview.PrimaryScreenIndex);
            //机器狗的位置
            this.Location = new Point(screen.Bounds.Location.X + screen.Bounds.Width - this.Width * 2, screen.Bounds.Location.Y + screen.Bounds.Height - this.Height * 2);
        }

        /// <summary>
        /// Swaps to the selected image while the button is held; AssistantForm_Click swaps back to
        /// the normal image.
        /// </summary>
        private void AssistantForm_MouseDown(object sender, MouseEventArgs e)
        {
            mouse_offset = new Point(e.X, e.Y);
            mousePoint = Cursor.Position;
            UpdateAssistantPos(this.DesktopLocation);
            BackgroundImage = PreviewResource.icon_robot_selected;
            SetBitmap((Bitmap)this.BackgroundImage, 255);
        }

        private void AssistantForm_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // For example, a press at (20, 30) inside the form with the cursor now at (500,
                // 400) on screen moves the form to (480, 370).
                Point location = Control.MousePosition;
                location.Offset(-mouse_offset.X, -mouse_offset.Y);
                this.Location = location;
            }
        }

        /// <summary>
        /// Two guards come first: with no teacher, or with an unfinished package, only a message is
        /// shown and nothing is sent.
        /// </summary>
        private void picSend_Click(object sender, EventArgs e)
        {
            //提示创建课堂后才可以打开分发电子教材
            if (ClassroomFacade.Instance.ClassRoom.Teacher == null)
            {
                var messageBox = new V23.PreviewMessageBox();
                messageBox.ShowMessage(ResourceCulture.Instance.GetString("classmodel_message_012"), MessageBoxButtons.OKCancel);                
                return;
            }

            if (ClassroomFacade.Instance.Lession.HasUnCompletedPackage())
            {
                var messageBox = new V23.PreviewMessageBox();
                messageBox.ShowMessage(ResourceCulture.Instance.GetString("preview_message_012"), MessageBoxButtons.OKCancel);
                return;
            }

            PreviewMessageBox confirm = new PreviewMessageBox();
            var result = confirm.ShowMessage(ResourceCulture.Instance.GetString("preview_message_010"), MessageBoxButtons.OKCancel);
            if (result == DialogResult.OK)
            {
                // The form is hidden around CaptureCurrentPage and shown again right after, so it
                // is out of view while the page is captured.
                this.Hide();
                var activityInfo = ClassroomFacade.Instance.Lession.CaptureCurrentPage();
                // The current task is recorded with the captured activity id before the
                // distribution page opens and before any student is told.
                LessionState.Instance.SetCurrentTask(LessionPreviewType.Dispense_Text, activityInfo.pactivityid);
                this.Show();
                var students = ClassroomFacade.Instance.ClassRoom.AllStudents;
                ClassroomFacade.Instance.Preview.GetPage(PreviewType.SubmitStatisticsPage).Open(students);
                // Every student and then the teacher receive the same activityInfo object, each
                // under their own command type.
                students.ForEach(s => JApplication.Current.JServer.SendTo(s.ConnectionId, Models.Objects.JsonCommandTypes.welnezo_command_distribution_lesson, activityInfo));
                JApplication.Current.JServer.SendTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, Models.Objects.JsonCommandTypes.welnezo_command_preview_distribution_lesson_notice_teacher, activityInfo);
            }
        }

        private void AssistantForm_Click(object sender, EventArgs e)
        {
            BackgroundImage = PreviewResource.icon_robot_normal;
            SetBitmap((Bitmap)this.BackgroundImage, 255);
        }

        /// <summary>
        /// Press at (100, 100) and release at (103, 98) gives deltas 3 and 2, so this counts as a
        /// click and toggles the window; release at (108, 100) gives 8 and counts as a drag, so
        /// nothing changes.
        /// </summary>
        private void AssistantForm_MouseUp(object sender, MouseEventArgs e)
        {
            UpdateAssistantPos(this.DesktopLocation);
            Point pressPoint = mousePoint;
            Point releasePoint = Cursor.Position;
            int ixDelt = Math.Abs(pressPoint.X - releasePoint.X);
            int iyDelt = Math.Abs(pressPoint.Y - releasePoint.Y);
            if (ixDelt < 5 && iyDelt < 5)
            {
                // With no known main window handle the toggle is skipped and the stored state is
                // reset to not maximized.
                if (ClassConfig.Instance.TraceBoardMainWindowHandle == IntPtr.Zero)
                {
                    _isCoursewareMaximize = false;
                    return;
                }
                _isCoursewareMaximize = Win32API.IsFullScreen(ClassConfig.Instance.TraceBoardMainWindowHandle);
                _isCoursewareMaximize = !_isCoursewareMaximize;
                Win32API.SetWindowState(ClassConfig.Instance.TraceBoardMainWindowHandle, _isCoursewareMaximize);
            }
        }

        /// <summary>
        /// Runs every 1000 ms, repeating the top-most call from OnShown so other windows cannot
        /// stay above the form.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            Win32API.ShowWindowsTaskbar();
            Win32API.SetWindowPos(Handle, -1, 0, 0, 0, 0, 19);
        }

        /// <summary>
        /// Confirming first marks the lesson as going back to preparation, saves the online count,
        /// and tells all students the class has ended; the rest happens in page_Closed when the
        /// countdown page closes.
        /// </summary>
        private void picEndClass_Click(object sender, EventArgs e)
        {
            //课堂倒计时
            PreviewMessageBox confirm = new PreviewMessageBox();
            var result = confirm.ShowMessage(ResourceCulture.Instance.GetString("preview_message_011"), MessageBoxButtons.OKCancel);
            if (result == DialogResult.OK)
            {
                ClassroomFacade.Instance.Lession.SetCurrentLessonStatusValue(LessonStatusValues.LS_EndResultAction, (int)LessonEndResultActions.LER_BackToPrepare);
                //记录完成人数
                ClassroomFacade.Instance.Lession.SaveCurrentLessionOnlineUserCount();
                ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s => JApplication.Current.JServer.SendTo(s.ConnectionId, JsonCommandTypes.welnezo_command_endclass, null));
                IPreviewPage page = ClassroomFacade.Instance.Preview.GetPage(PreviewType.Countdown, -1, true);
                // A handler is added to each countdown page opened, so the end sequence runs once
                // per confirmed end.
                page.Closed += page_Closed;
                page.Open();
            }
        }

        /// <summary>
        /// 课堂结束画面倒计时结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void page_Closed(object sender, EventArgs e)
        {
            // Every step shares one try block, so an exception stops the remaining steps and is
            // only logged.
            try
            {
                TRACEBoard.Logger.Logger.Instance.Debug("AssistantForm::page_Closed, CountDown page closed");

                ClassroomFacade.Instance.Preview.RemovePage(PreviewType.Countdown, ClassroomFacade.Instance.Preview.PrimaryScreenIndex);
                //关闭状态监听
                ClassroomFacade.Instance.UserStatus.StopUserStatusMonitor();
                User teacher = ClassroomFacade.Instance.ClassRoom.Teacher;
                //更新下课状态信息
                if (teacher != null)
                {
                    JApplication.Current.JServer.SendTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, JsonCommandTypes.welnezo_command_screen_owner_end, null);
                }
                //教师端 在进入 课堂结束修改为课堂结束未完成
                ClassroomFacade.Instance.Lession.SetCurrentLessonStatusValue(LessonStatusValues.LS_EndResultAction, (int)LessonEndResultActions.LER_BackToPrepare_Unfinished);

                ClassroomFacade.Instance.Preview.GetPage(PreviewType.Countdown, -1, true).Close(false);// 关闭课堂结束提示画面   
                ClassroomFacade.Instance.Lession.EndClass();
            }
            catch (Exception error)
            {
                TRACEBoard.Logger.Logger.Instance.Error("AssistantForm::EndClass, error={0}", error.ToString());
            }
        }

        /// <summary>
        /// Adds the layered style on every window creation, whatever the base class sets.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 524288; // WS_EX_LAYERED
                return cp;
            }
        }

        /// <summary>
        /// BeginInvoke posts the move to the UI thread, so callers on other threads can use it, but
        /// the form's handle must already exist.
        /// </summary>
        public void ScreenIndexChangeLocation(int screenIndex)
        {
            this.BeginInvoke(new Action(() =>
           {
               Screen screen = ClassroomFacade.Instance.Preview.GetScreen(screenIndex);
               //机器狗的位置
               this.Location = new Point(screen.Bounds.Location.X + screen.Bounds.Width - this.Width * 2, screen.Bounds.Location.Y + screen.Bounds.Height - this.Height * 2);
               Activate();
           }));
        }
        /// <summary>
        /// The JSON of class and teacher details goes only to code.txt; the QR image encodes just
        /// the upload URL on ServerIp with a fixed port.
        /// </summary>
        public void CreateQRCode()
        {
            string result = string.Empty;
            var model = new
            {
                pip = JApplication.Current.ServerIp,
                pservername = JApplication.Current.AppConfig.AppName,
                pserverid = JApplication.Current.AppConfig.AppId,
                piinum = JApplication.Current.IiNum,
                pteacherid = JApplication.Current.TeacherID,
                pteachername = JApplication.Current.TeacherName,
                pclassname = JApplication.Current.ClassName,
                pclassid = JApplication.Current.ClassID,
                pmode = JApplication.Current.PMode,
                pcode = JApplication.Current.PCode
            };
            result = Newtonsoft.Json.JsonConvert.SerializeObject(model);

            string qrFilePath = Path.Combine(ClassConfig.Instance.ClassDir, "qrcode", "code.txt");
            try
            {
                if (File.Exists(qrFilePath))
                {
                    File.Delete(qrFilePath);
                }

                // Deleting and recreating the qrcode folder also removes images saved by earlier
                // calls; failures here are ignored and the write below still runs.
                if (Directory.Exists(Path.Combine(ClassConfig.Instance.ClassDir, "qrcode")))
                {
                    Directory.Delete(Path.Combine(ClassConfig.Instance.ClassDir, "qrcode"), true);
                }
                Directory.CreateDirectory(Path.Combine(ClassConfig.Instance.ClassDir, "qrcode"));

            }
            catch
            {

            }

            File.WriteAllText(qrFilePath, result);

            string url = string.Format("http://{0}:{1}/file/upload/getqrcode", JApplication.Current.ServerIp, 10004);
            ThoughtWorks.QRCode.Codec.QRCodeEncoder qrCodeEncoder = new ThoughtWorks.QRCode.Codec.QRCodeEncoder();
            qrCodeEncoder.QRCodeEncodeMode = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ENCODE_MODE.BYTE;
            // Scale 4 draws each QR module as 4 pixels, and version 8 fixes the symbol size
            // whatever the URL length.
            qrCodeEncoder.QRCodeScale = 4;
            qrCodeEncoder.QRCodeVersion = 8;
            qrCodeEncoder.QRCodeErrorCorrect = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.M;
            System.Drawing.Image image = qrCodeEncoder.Encode(url);
            string fileName = DateTime.Now.ToString("yyyymmddhhmmssfff").ToString() + ".jpg";

            string savePath = Path.Combine(ClassConfig.Instance.ClassDir, "qrcode", fileName);

            FileStream fs = new FileStream(savePath, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);

            image.Save(fs, System.Drawing.Imaging.ImageFormat.Jpeg);

            fs.Close();

            image.Dispose();

            //显示到界面
            Image oldImage = picCoder.Image;
            using (Image loaded = Image.FromFile(savePath))
            {
                picCoder.Image = new Bitmap(loaded);
            }
            if (oldImage != null)
            {
                oldImage.Dispose();
            }
            picCoder.Visible = true;

            // Stored so picCoder_Click can open the latest image; until the first call it is
            // empty.
            imagepath = savePath;
        }

        private void picCoder_Click(object sender, EventArgs e)
        {
            using (QRCodeForm form = new QRCodeForm(imagepath))
            {
                form.ShowDialog();
            }
        }
        private IntPtr _bookHandler = IntPtr.Zero;

        private string imagepath = string.Empty;

        /// <summary>
        /// Disposes the designer container, which owns the timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.picSend = new System.Windows.Forms.PictureBox();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.picEndClass = new System.Windows.Forms.PictureBox();
            this.picCoder = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSend)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picEndClass)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCoder)).BeginInit();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(5, 67);
            // 
            // picSend
            // 
            this.picSend.BackColor = System.Drawing.Color.Transparent;
            this.picSend.Image = global::TraceBoard.Models.Preview.PreviewResource.icon_download;
            this.picSend.Location = new System.Drawing.Point(1, 38);
            this.picSend.Name = "picSend";
            this.picSend.Size = new System.Drawing.Size(37, 37);
            this.picSend.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picSend.TabIndex = 2;
            this.picSend.TabStop = false;
            this.picSend.Click += new System.EventHandler(this.picSend_Click);
            // 
            // timer
            // 
            this.timer.Interval = 1000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // picEndClass
            // 
            this.picEndClass.BackColor = System.Drawing.Color.Transparent;
            this.picEndClass.Image = global::TraceBoard.Models.Preview.PreviewResource.icon_class;
            this.picEndClass.Location = new System.Drawing.Point(106, 36);
            this.picEndClass.Name = "picEndClass";
            this.picEndClass.Size = new System.Drawing.Size(37, 37);
            this.picEndClass.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picEndClass.TabIndex = 3;
            this.picEndClass.TabStop = false;
            this.picEndClass.Click += new System.EventHandler(this.picEndClass_Click);
            // 
            // picCoder
            // 
            this.picCoder.BackColor = System.Drawing.Color.Transparent;
            this.picCoder.Image = global::TraceBoard.Models.Preview.PreviewResource.star_full;
            this.picCoder.Location = new System.Drawing.Point(44, 51);
            this.picCoder.Name = "picCoder";
            this.picCoder.Size = new System.Drawing.Size(55, 51);
            this.picCoder.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picCoder.TabIndex = 4;
            this.picCoder.TabStop = false;
            this.picCoder.Visible = false;
            this.picCoder.Click += new System.EventHandler(this.picCoder_Click);
            // 
            // AssistantForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::TraceBoard.Models.Preview.PreviewResource.icon_robot_normal;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(140, 104);
            this.Controls.Add(this.picCoder);
            this.Controls.Add(this.picEndClass);
            this.Controls.Add(this.picSend);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "AssistantForm";
            this.Text = "AssistantForm";
            this.Click += new System.EventHandler(this.AssistantForm_Click);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AssistantForm_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.AssistantForm_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.AssistantForm_MouseUp);
            this.Controls.SetChildIndex(this.picSend, 0);
            this.Controls.SetChildIndex(this.picEndClass, 0);
            this.Controls.SetChildIndex(this.picCoder, 0);
            this.Controls.SetChildIndex(this.btnClose, 0);
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSend)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picEndClass)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCoder)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.PictureBox picSend;
        /// <summary>
        /// Ticks every 1000 ms once OnShown starts it.
        /// </summary>
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.PictureBox picEndClass;
        private System.Windows.Forms.PictureBox picCoder;
    }
}
