/*
 * Shows a borderless screen that lists recorded students and plays the chosen student's recording
 * through a Windows Media Player object. SetContent fills the list and wires each box's Stuclick
 * to StuClick, which moves the highlight, shows the name and calls Start. CurrentStuBox and
 * MusicMedia are the shared state: the selected box and the active player. Start always calls Stop
 * first, so only one player is ever driven. picPlay.Tag holds the play state, and timer1 moves the
 * bar until playback ends.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TraceBoard.Models.Preview.Native;
using WMPLib;

namespace TraceBoard.Models.Preview.Pages.Forms
{
    public partial class RecordForm : PreviewFormBase
    {
        public RecordForm()
        {
            InitializeComponent();
            // Removes the frame so the form fills its screen as a display surface.
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        }

        private void RecordForm_Load(object sender, EventArgs e)
        {
            // At the designed 1425x800 size, panPlay becomes 637x560 and sits at (50,120), and the
            // list starts at (737,170).
            panPlay.Width = (this.Width - 150) / 2;
            panPlay.Height = (int)((this.Height - 100) * 0.8);
            layoutStudents.Width = panPlay.Width;
            layoutStudents.Height = panPlay.Height;
            int x = 50;
            int y = (this.Height - panPlay.Height) / 2;
            panPlay.Location = new Point(x, y);
            layoutStudents.Location = new Point(x + panPlay.Width + 50, y + 50);
            submitStudent1.Location = new Point((panPlay.Width - submitStudent1.Width) / 2, (panPlay.Height - submitStudent1.Height) / 2);
            panTool.Location = new Point((panPlay.Width - panTool.Width) / 2, submitStudent1.Location.Y + submitStudent1.Height + 50);
            lblTitle.Location = new Point((this.Width - lblTitle.Width) / 2, 50);
            // The form starts at Opacity 0.01, so it stays nearly invisible until this background
            // thread waits 100 ms and then, through Invoke on the UI thread, makes it opaque.
            Thread thread = new Thread(() =>
            {
                Thread.Sleep(100);
                this.Invoke(new MethodInvoker(() =>
                {
                    this.Opacity = 1;
                    // UniteShowWindow runs only with a single screen or when this form's
                    // ScreenIndex is the default primary index.
                    if (Screen.AllScreens.Count() == 1 || (ScreenIndex == ClassroomFacade.Instance.Preview.DefaultPrimaryScreenIndex))
                    {
                        Win32API.UniteShowWindow(this.Handle);
                    }
                }));
            })
            { IsBackground = true };
            thread.Start();
        }

        /// <summary>
        /// Stays null until a student is clicked, and picPlay_Click ignores clicks while it is
        /// null.
        /// </summary>
        Pages.Controls.StudentRecordBox CurrentStuBox = null;
        WindowsMediaPlayerClass MusicMedia = null;
        public void SetContent(object[] args)
        {
            // Stops and deselects before rebuilding, so no recording from the previous list keeps
            // playing.
            Stop();
            CurrentStuBox = null;
            submitStudent1.ClearInfo();
            foreach (Control old in layoutStudents.Controls.Cast<Control>().ToList())
            {
                var oldBox = old as Pages.Controls.StudentRecordBox;
                if (oldBox != null)
                {
                    oldBox.Stuclick -= StuClick;
                }
                old.Dispose();
            }
            layoutStudents.Controls.Clear();
            // Each arg is dynamic and must expose studentid, studentname and record, or the
            // binding fails at runtime.
            foreach (dynamic arg in args)
            {
                var ctrl = new Pages.Controls.StudentRecordBox();
                ctrl.SetData(arg.studentid, arg.studentname, arg.record, "");
                ctrl.Stuclick += StuClick;
                layoutStudents.Controls.Add(ctrl);
            }
            MusicMedia = new WindowsMediaPlayerClass();
        }

        private void btnPlay_Click(object sender, EventArgs e)
        {

        }

        public void StuClick(object sender, EventArgs e)
        {
            var ctrl = sender as Pages.Controls.StudentRecordBox;
            if (ctrl != null)
            {
                // Clears the old highlight so that only one box shows as selected.
                if (CurrentStuBox != null)
                {
                    CurrentStuBox.SetSelectState(false);
                }
                CurrentStuBox = ctrl;
                submitStudent1.AddStuInfo(CurrentStuBox.StudentName, "");
                submitStudent1.UpdateStuInfo(5, 1);
                CurrentStuBox.SetSelectState(true);
                Start();
            }
        }

        public void Start()
        {
            // Every start builds a new player after stopping and closing the old one.
            Stop();
            MusicMedia = new WindowsMediaPlayerClass();
            MusicMedia.URL = CurrentStuBox.Mp3file;
            MusicMedia.uiMode = "None";
            MusicMedia.settings.volume = 100;
            MusicMedia.settings.playCount = 1;
            MusicMedia.autoStart = false;
            // Duration is truncated to whole seconds for the bar, so 12.7 s gives a Maximum of 12.
            var d= MusicMedia.newMedia(CurrentStuBox.Mp3file).duration;
            fusionTrackBar1.Maximum = (int)d;
            MusicMedia.play();
            timer1.Start();
            picPlay.Image = PreviewResource.播放区暂停;
            // A Tag of 1 is read by picPlay_Click as playing, so the next click stops playback.
            picPlay.Tag = 1;
        }

        public void Stop()
        {
            if (MusicMedia != null)
            {
                MusicMedia.stop();
                MusicMedia.close();
                picPlay.Image = PreviewResource.播放区播放;
                picPlay.Tag = 0;
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Playback is finished once the truncated position reaches Maximum or the player
            // reports stopped, and the button then returns to its play state.
            fusionTrackBar1.Value = (int)MusicMedia.currentPosition;
            if ((fusionTrackBar1.Value >= fusionTrackBar1.Maximum) || (MusicMedia.playState == WMPPlayState.wmppsStopped))
            {
                picPlay.Image = PreviewResource.播放区播放;
                picPlay.Tag = 0;
                timer1.Stop();
            }
        }

        private void RecordForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Stop();
        }

        private void RecordForm_VisibleChanged(object sender, EventArgs e)
        {
            if (!this.Visible)
            {
                Stop();
            }
        }

        private void picPlay_Click(object sender, EventArgs e)
        {
            if (CurrentStuBox == null)
            {
                return;
            }
            // ToString matches both the designer's string "0" and the int 0 that Stop sets.
            if (picPlay.Tag.ToString() == "0")
            {
                Start();
            }
            else
            {
                Stop();
            }
        }

        private void submitStudent1_Load(object sender, EventArgs e)
        {

        }
    }
}
