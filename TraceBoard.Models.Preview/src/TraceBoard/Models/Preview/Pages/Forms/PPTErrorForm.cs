/*
 * Shows a presentation as full-screen slide pictures and can play one media file per slide.
 * GetTeacherTasks reads each slide's embedded resources into the classroom's TeacherTasks and sets
 * pageCount. LoadPpt then fills the image list from the img folder, or from placeholder pages when
 * rendered images are absent. Paging keeps a one-based currentPage, but task lookups use
 * zero-based ppage, so every lookup subtracts one. Remote callers page and control video through
 * BeginInvoke. A left click advances with wrap-around and sends the new zero-based page to the
 * teacher and every student.
 */
using System.Linq;

namespace TraceBoard.Models.Preview.Pages.Forms
{
    /// <summary>
    /// Full-screen viewer: a black zoomed PictureBox fills the form, with a page counter over it
    /// and a centred video panel that is hidden by default.
    /// </summary>
    public class PPTErrorForm : PreviewFormBase
    {
        /// <summary>
        /// Replaced on every GetTeacherTasks call and closed by CloseResource, so it always refers
        /// to the most recently loaded presentation.
        /// </summary>
        private WelneZo.PPTDocumentViewEventExtends.PPTDocRunViewEventMonitor lsPPTDocRvem;

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Panel panel1;

        private System.Windows.Forms.PictureBox picShow;

        private System.Windows.Forms.Label lblCount;

        private AxWMPLib.AxWindowsMediaPlayer axWindowsMediaPlayer1;

        /// <summary>
        /// Hosts the media player. Every page change hides it, and only PlayVideo shows it again.
        /// </summary>
        private System.Windows.Forms.Panel panVideo;

        public PPTErrorForm()
        {
            this.InitializeComponent();
            // A transparent label paints its parent's background, so parenting it to picShow lets
            // the slide image show behind the counter text.
            this.lblCount.Parent = this.picShow;
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.btnClose.Visible = false;
        }

        /// <summary>
        /// Holds one image per page: page n is at index n - 1.
        /// </summary>
        private System.Collections.Generic.List<System.Drawing.Image> images = new System.Collections.Generic.List<System.Drawing.Image>();

        /// <summary>
        /// One-based page number. TeacherTasks store zero-based ppage values, so slide 1 matches
        /// ppage 0.
        /// </summary>
        private int currentPage = 1;

        /// <summary>
        /// Set by GetTeacherTasks from the reader's page count and used as the loop bound when
        /// images are loaded.
        /// </summary>
        private int pageCount;

        public void LoadPpt(string file)
        {
            this.panVideo.Visible = false;
            // Must run before the image loops, because it is what sets pageCount for this file.
            ClassroomFacade.Instance.ClassRoom.TeacherTasks = this.GetTeacherTasks(file);
            this.picShow.Image = null;
            foreach (System.Drawing.Image oldImage in this.images)
            {
                oldImage.Dispose();
            }
            this.images.Clear();
            // Both working folders sit beside the file's own folder: for root/ppt/deck.pptx they
            // are root/imagescale and root/img.
            string imageScaleDir = System.IO.Path.Combine(System.IO.Directory.GetParent(System.IO.Path.GetDirectoryName(file)).FullName, "imagescale");
            if (!System.IO.Directory.Exists(imageScaleDir))
            {
                System.IO.Directory.CreateDirectory(imageScaleDir);
            }
            string imgDir = System.IO.Path.Combine(System.IO.Directory.GetParent(System.IO.Path.GetDirectoryName(file)).FullName, "img");
            if (!System.IO.Directory.Exists(imgDir))
            {
                System.IO.Directory.CreateDirectory(imgDir);
            }
            string fileName = System.IO.Path.Combine(imageScaleDir, "001.jpg");
            string firstPageImage = System.IO.Path.Combine(imgDir, "1.jpg");
            // Rendered images count as present only when both imagescale/001.jpg and img/1.jpg
            // exist. Otherwise every page falls back to the placeholder.
            if (!System.IO.File.Exists(fileName) || !System.IO.File.Exists(firstPageImage))
            {
                // Writes the placeholder as img/1.jpg through img/N.jpg and then zips the whole
                // img folder into img/0.zip.
                for (int i = 1; i <= this.pageCount; i++)
                {
                    System.Drawing.Bitmap defaultpage = global::TraceBoard.Models.Preview.PreviewResource.defaultpage1;
                    this.images.Add(defaultpage);
                    defaultpage.Save(System.IO.Path.Combine(imgDir, string.Format("{0}.jpg", i)), System.Drawing.Imaging.ImageFormat.Jpeg);
                }
                using (Ionic.Zip.ZipFile zipFile = new Ionic.Zip.ZipFile())
                {
                    zipFile.AddDirectory(imgDir, "");
                    zipFile.Save(System.IO.Path.Combine(imgDir, "0.zip"));
                }
            }
            else
            {
                // Loads img/1.jpg through img/pageCount.jpg in order, so Image.FromFile throws if
                // any page file is missing.
                for (int j = 1; j <= this.pageCount; j++)
                {
                    string filename = System.IO.Path.Combine(imgDir, string.Format("{0}.jpg", j));
                    this.images.Add(System.Drawing.Image.FromFile(filename));
                }
            }
            // With zero pages the list stays empty and the picture stays cleared, while the counter
            // and page number keep their previous values.
            if (this.images.Count > 0)
            {
                this.lblCount.Text = string.Format("{0}/{1}", 1, this.images.Count);
                this.picShow.Image = this.images[0];
                this.currentPage = 1;
                string mediaUrl = string.Empty;
                // Only the first task found for a slide is used. A task with null data, such as a
                // question whose JSON file was missing, gets no media.
                TraceBoard.Models.Objects.TeacherTaskEntity teacherTaskEntity = ClassroomFacade.Instance.ClassRoom.TeacherTasks.Where(
                    (TraceBoard.Models.Objects.TeacherTaskEntity task) => {
                        return task.ppage == this.currentPage - 1; 
                    }).FirstOrDefault<TraceBoard.Models.Objects.TeacherTaskEntity>();
                if (teacherTaskEntity != null && teacherTaskEntity.data != null)
                {
                    if (teacherTaskEntity.ptasktype == (int)WelneZo.PPTDocumentViewEventExtends.ShapeResourceTypes.Movie || teacherTaskEntity.ptasktype == (int)WelneZo.PPTDocumentViewEventExtends.ShapeResourceTypes.Sound)
                    {
                        mediaUrl = teacherTaskEntity.data.ToString();
                        mediaUrl = mediaUrl.Replace("file://", "");
                        this.axWindowsMediaPlayer1.URL = mediaUrl;
                    }
                }
            }
        }

        /// <summary>
        /// 下一页
        /// </summary>
        public void NextPage(int index)
        {
            // Jumps to a one-based page on the UI thread and returns at once. For example, index 3
            // with 5 images shows images[2] with "3/5". An index above the image count is ignored.
            // Unlike the click path, it neither wraps nor notifies any device.
            base.BeginInvoke(
                new global::System.Windows.Forms.MethodInvoker(() => {
                    if (index > this.images.Count)
                    {
                        return;
                    }
                    this.lblCount.Text = string.Format("{0}/{1}", index, this.images.Count);
                    this.picShow.Image = this.images[index - 1];
                    this.currentPage = index;
                    // Hides and stops the previous slide's video before looking up media for the
                    // new slide.
                    this.panVideo.Visible = false;
                    this.axWindowsMediaPlayer1.Ctlcontrols.stop();
                    string mediaUrl = string.Empty;
                    TraceBoard.Models.Objects.TeacherTaskEntity teacherTaskEntity = ClassroomFacade.Instance.ClassRoom.TeacherTasks.Where(
                        (TraceBoard.Models.Objects.TeacherTaskEntity task) => {
                                return task.ppage == this.currentPage - 1; 
                            }).FirstOrDefault<TraceBoard.Models.Objects.TeacherTaskEntity>();
                    if (teacherTaskEntity != null && teacherTaskEntity.data != null)
                    {
                        if (teacherTaskEntity.ptasktype == (int)WelneZo.PPTDocumentViewEventExtends.ShapeResourceTypes.Movie || teacherTaskEntity.ptasktype == (int)WelneZo.PPTDocumentViewEventExtends.ShapeResourceTypes.Sound)
                        {
                            mediaUrl = teacherTaskEntity.data.ToString();
                            mediaUrl = mediaUrl.Replace("file://", "");
                            this.axWindowsMediaPlayer1.URL = mediaUrl;
                        }
                    }
                }));
        }

        /// <summary>
        /// Builds one task per slide resource with non-null data; resources with null data are
        /// skipped. ptaskid starts as a 32-hex-digit GUID without hyphens.
        /// </summary>
        private System.Collections.Generic.List<TraceBoard.Models.Objects.TeacherTaskEntity> GetTeacherTasks(string file)
        {
            System.Collections.Generic.List<TraceBoard.Models.Objects.TeacherTaskEntity> taskList = new System.Collections.Generic.List<TraceBoard.Models.Objects.TeacherTaskEntity>();
            this.lsPPTDocRvem = new WelneZo.PPTDocumentViewEventExtends.PPTDocRunViewEventMonitor(new PPTLibEx.CustomPresentationReader(file));
            System.Collections.Generic.List<WelneZo.PPTDocumentViewEventExtends.TBSlideEntity> slideResources = this.lsPPTDocRvem.GetSlideResources();
            // pageCount comes from the reader itself, not from the number of slides that have
            // resources.
            this.pageCount = this.lsPPTDocRvem.GetPageCount();
            foreach (WelneZo.PPTDocumentViewEventExtends.TBSlideEntity slide in slideResources)
            {
                foreach (WelneZo.PPTDocumentViewEventExtends.TBShapeResourceEntity resource in slide.Resources)
                {
                    object resourceData = resource.GetResourceData();
                    if (resourceData != null)
                    {
                        TraceBoard.Models.Objects.TeacherTaskEntity item = new TraceBoard.Models.Objects.TeacherTaskEntity
                        {
                            ppage = slide.PPTSlideCR.SlideIndex - 1,
                            ptaskid = System.Guid.NewGuid().ToString("N"),
                            ptaskname = resource.ResourceName,
                            ptasktype = (int)resource.ResourceType,
                            PPTShape = resource
                        };
                        // For questions, the resource data is a path to a UTF-8 JSON file. If the
                        // file exists, it is deserialized and its pauuid replaces the random task
                        // id. If the file is missing, data stays null.
                        if (resource.ResourceType == WelneZo.PPTDocumentViewEventExtends.ShapeResourceTypes.Question)
                        {
                            string path = resourceData.ToString().Replace("file://", "");
                            if (System.IO.File.Exists(path))
                            {
                                TraceBoard.Models.Objects.NewExamFormat.StudentExamintionContentNew studentExamintionContentNew = null;
                                string json = System.IO.File.ReadAllText(path, System.Text.Encoding.UTF8);
                                item.data = (studentExamintionContentNew = Newtonsoft.Json.JsonConvert.DeserializeObject<TraceBoard.Models.Objects.NewExamFormat.StudentExamintionContentNew>(json));
                                item.ptaskid = studentExamintionContentNew.pauuid;
                            }
                        }
                        else
                        {
                            // Kmind and Video resources store GetMediaUrl() as data. Every other
                            // type keeps its raw resource data.
                            if (resource.ResourceType == WelneZo.PPTDocumentViewEventExtends.ShapeResourceTypes.Kmind || resource.ResourceType == WelneZo.PPTDocumentViewEventExtends.ShapeResourceTypes.Video)
                            {
                                item.data = resource.GetMediaUrl();
                            }
                            else
                            {
                                item.data = resourceData;
                            }
                        }
                        taskList.Add(item);
                    }
                }
            }
            return taskList;
        }

        private void picShow_Click(object sender, System.EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Starts the media at the current URL and shows the video panel. Because it uses
        /// BeginInvoke, it returns before playback begins.
        /// </summary>
        public void PlayVideo()
        {
            base.BeginInvoke(new global::System.Windows.Forms.MethodInvoker(() => {
                this.axWindowsMediaPlayer1.Ctlcontrols.play();
                this.panVideo.Visible = true;
            }));
        }

        /// <summary>
        /// Pauses on the UI thread and leaves the video panel visible.
        /// </summary>
        public void PauseVideo()
        {
            base.BeginInvoke(new global::System.Windows.Forms.MethodInvoker(() => {
                this.axWindowsMediaPlayer1.Ctlcontrols.pause();
            }));
        }

        /// <summary>
        /// Runs on the caller's thread: it closes the reader from the last load and stops the
        /// player.
        /// </summary>
        public void CloseResource()
        {
            this.lsPPTDocRvem.Close();
            this.axWindowsMediaPlayer1.Ctlcontrols.stop();
        }

        /// <summary>
        /// Advances one page and wraps after the last: with 5 images, page 5 goes to 6, which
        /// exceeds 5, so it becomes 1.
        /// </summary>
        private void NextPage()
        {
            try
            {
                this.currentPage++;
                // With zero images, currentPage wraps to 1. images[0] then throws, and the catch
                // below logs the error.
                if (this.currentPage > this.images.Count)
                {
                    this.currentPage = 1;
                }
                this.lblCount.Text = string.Format("{0}/{1}", this.currentPage, this.images.Count);
                this.picShow.Image = this.images[this.currentPage - 1];
                this.panVideo.Visible = false;
                this.axWindowsMediaPlayer1.Ctlcontrols.stop();
                string mediaUrl = string.Empty;
                TraceBoard.Models.Objects.TeacherTaskEntity teacherTaskEntity = ClassroomFacade.Instance.ClassRoom.TeacherTasks.Where(
                    (TraceBoard.Models.Objects.TeacherTaskEntity task) => {
                            return task.ppage == this.currentPage - 1; 
                        }).FirstOrDefault<TraceBoard.Models.Objects.TeacherTaskEntity>();
                if (teacherTaskEntity != null && teacherTaskEntity.data != null)
                {
                    if (teacherTaskEntity.ptasktype == (int)WelneZo.PPTDocumentViewEventExtends.ShapeResourceTypes.Movie || teacherTaskEntity.ptasktype == (int)WelneZo.PPTDocumentViewEventExtends.ShapeResourceTypes.Sound)
                    {
                        mediaUrl = teacherTaskEntity.data.ToString();
                        mediaUrl = mediaUrl.Replace("file://", "");
                        this.axWindowsMediaPlayer1.URL = mediaUrl;
                    }
                }
                if (ClassroomFacade.Instance.ClassRoom.Teacher != null)
                {
                    // The teacher, when present, is sent message 310108 with the zero-based page.
                    // For example, showing page 2 sends 1.
                    TraceBoard.Core.JApplication.Current.JServer.SendTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, (int)TraceBoard.Models.Enums.ResponseCommandType.WelneZoTurnPage, new { ppage = this.currentPage - 1 });
                }
                // Every student gets the same message. An exception from any send skips the
                // remaining sends and is logged.
                ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(delegate(TraceBoard.Models.Data.User s)
                {
                    TraceBoard.Core.JApplication.Current.JServer.SendTo(s.ConnectionId, (int)TraceBoard.Models.Enums.ResponseCommandType.WelneZoTurnPage, new { ppage = this.currentPage - 1 });
                });
            }
            catch (System.Exception ex)
            {
                TRACEBoard.Logger.Logger.Instance.Error("PPT翻页错误," + ex.Message, new object[0]);
            }
        }

        /// <summary>
        /// Only the left button advances; other buttons are ignored.
        /// </summary>
        private void picShow_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                this.NextPage();
            }
        }

        private void PPTErrorForm_Load(object sender, System.EventArgs e)
        {
            // The window is handed to UniteShowWindow only when there is a single screen, or when
            // this form's screen is the configured primary one.
            if (System.Windows.Forms.Screen.AllScreens.Count<System.Windows.Forms.Screen>() == 1 || base.ScreenIndex == ClassroomFacade.Instance.Preview.DefaultPrimaryScreenIndex)
            {
                TraceBoard.Models.Preview.Native.Win32API.UniteShowWindow(base.Handle);
            }
            // Centres the counter horizontally at 95% of the form height. At 1145x682 with a
            // 141-wide label, it sits at (502, 647).
            this.lblCount.Location = new System.Drawing.Point((base.Width - this.lblCount.Width) / 2, (int)(base.Height * 0.95));
            this.panVideo.Visible = false;
            // Centres the 550x360 video panel. At 1145x682 it sits at (297, 161).
            this.panVideo.Location = new System.Drawing.Point((base.Width - this.panVideo.Width) / 2, (base.Height - this.panVideo.Height) / 2);
            // With autoStart off, setting URL on a page change loads the media without playing it.
            this.axWindowsMediaPlayer1.settings.autoStart = false;
        }

        /// <summary>
        /// lblCount is added to panel1 here, but the constructor then moves it onto picShow. The
        /// final SetChildIndex call puts panel1 above btnClose in the z-order.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PPTErrorForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.panVideo = new System.Windows.Forms.Panel();
            this.axWindowsMediaPlayer1 = new AxWMPLib.AxWindowsMediaPlayer();
            this.lblCount = new System.Windows.Forms.Label();
            this.picShow = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            this.panel1.SuspendLayout();
            this.panVideo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picShow)).BeginInit();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(5, 645);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panVideo);
            this.panel1.Controls.Add(this.lblCount);
            this.panel1.Controls.Add(this.picShow);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1145, 682);
            this.panel1.TabIndex = 3;
            // 
            // panVideo
            // 
            this.panVideo.Controls.Add(this.axWindowsMediaPlayer1);
            this.panVideo.Location = new System.Drawing.Point(304, 146);
            this.panVideo.Name = "panVideo";
            this.panVideo.Size = new System.Drawing.Size(550, 360);
            this.panVideo.TabIndex = 2;
            // 
            // axWindowsMediaPlayer1
            // 
            this.axWindowsMediaPlayer1.Enabled = true;
            this.axWindowsMediaPlayer1.Location = new System.Drawing.Point(0, 0);
            this.axWindowsMediaPlayer1.Name = "axWindowsMediaPlayer1";
            this.axWindowsMediaPlayer1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWindowsMediaPlayer1.OcxState")));
            this.axWindowsMediaPlayer1.Size = new System.Drawing.Size(550, 357);
            this.axWindowsMediaPlayer1.TabIndex = 0;
            // 
            // lblCount
            // 
            this.lblCount.BackColor = System.Drawing.Color.Transparent;
            this.lblCount.Font = new System.Drawing.Font("宋体", 22F, System.Drawing.FontStyle.Bold);
            this.lblCount.Location = new System.Drawing.Point(491, 616);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(141, 38);
            this.lblCount.TabIndex = 1;
            this.lblCount.Text = "0/0";
            this.lblCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // picShow
            // 
            this.picShow.BackColor = System.Drawing.Color.Black;
            this.picShow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picShow.Location = new System.Drawing.Point(0, 0);
            this.picShow.Name = "picShow";
            this.picShow.Size = new System.Drawing.Size(1145, 682);
            this.picShow.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picShow.TabIndex = 0;
            this.picShow.TabStop = false;
            this.picShow.Click += new System.EventHandler(this.picShow_Click);
            this.picShow.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picShow_MouseClick);
            // 
            // PPTErrorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(1145, 682);
            this.Controls.Add(this.panel1);
            this.Name = "PPTErrorForm";
            this.Text = "PPTErrorForm";
            this.Load += new System.EventHandler(this.PPTErrorForm_Load);
            this.Controls.SetChildIndex(this.btnClose, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panVideo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picShow)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
