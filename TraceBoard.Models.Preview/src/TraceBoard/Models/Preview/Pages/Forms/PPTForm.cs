/*
 * Shows a slide show control in a borderless form and sends page changes to the classroom's
 * teacher and every student connection. When the show steps forward or back through an animation,
 * the handlers start a background task. That task captures the main window, crops it, scales it to
 * 720x540, saves it as a quality-40 JPEG under the lesson's temp folder, and broadcasts the page
 * and URL. A change in slide selection broadcasts only the zero-based page. The property accessors
 * wrap the slide show control and turn any exception into null, or into true for the saved flag.
 * Closing releases the PowerPoint objects and, when no presentations remain open, ends every
 * PowerPoint process.
 */
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Threading.Tasks;
using Newtonsoft.Json;

using TraceBoard.Models.Preview.Native;

using TraceBoard.Core;
using TraceBoard.Models.Data;

using TraceBoard.Models;
using TRACEBoard.Logger;
using TraceBoard.Models.ConstData.Utility;
using WelneZo.PPTDocumentViewEventExtends;
using ShapeResourceTypes = WelneZo.PPTDocumentViewEventExtends.ShapeResourceTypes;
using TraceBoard.Models.Objects.NewExamFormat;
using PowerPointControlLib;
using System.IO;
using TraceBoard.Models.Objects;


namespace TraceBoard.Models.Preview.Pages.Forms
{
    public partial class PPTForm : PreviewFormBase
    {
        /// <summary>
        /// PntEditor, GotoPage and the closing methods dereference this field without a check; only
        /// SetMouseHookEnable tests it for null.
        /// </summary>
        public WelneZo.OfficeInterface.UCSlideShow frmSlideShow;
        private PPTDocRunViewEventMonitor lsPPTDocRvem;

        /// <summary>
        /// Holds the crop rectangle from the latest animation capture; each capture overwrites it
        /// before using it.
        /// </summary>
        private System.Drawing.Rectangle byaRectangle = new Rectangle();

        public PowerPointControlLib.PowerPointEditorPanel PntEditor
        {
            get { return frmSlideShow.powerPointEditorPanel; }
        }
        /// <summary> 当前PPT是否已经保存 </summary>
        public bool PntSaved
        {
            get
            {
                // If the flag cannot be read, the file is reported as saved, so SaveCurrentPntFile
                // then skips the save.
                try { return frmSlideShow.Saved; }
                catch { return true; }
            }
        }
        /// <summary>放映窗口</summary>
        public SlideShowView PntShowView
        {
            get
            {
                try
                {
                    // Any exception from the control yields null instead of propagating, so
                    // callers must check for null.
                    return this.frmSlideShow.PntShowView;
                }
                catch
                {
                    return null;
                }
            }
        }
        /// <summary> 当前放映窗口 </summary>
        public SlideShowWindow PntShowWindow
        {
            get
            {
                try
                {
                    return frmSlideShow.PntShowWindow;
                }
                catch
                {
                    return null;
                }
            }
        }
        /// <summary>官方PPT插件程序</summary>
        public Microsoft.Office.Interop.PowerPoint.Application PntApp
        {
            get
            {
                try
                {
                    // The "as" cast also yields null when the control's application object is not
                    // a PowerPoint Application.
                    return frmSlideShow.PntApp as Microsoft.Office.Interop.PowerPoint.Application;
                }
                catch
                {
                    return null;
                }
            }
        }
        public Microsoft.Office.Interop.PowerPoint.Presentation PntPres
        {
            get
            {
                try
                {
                    return frmSlideShow.PntPres;
                }
                catch
                {
                    return null;
                }
            }
        }
        
        /// <summary>PPT全路径</summary>
        public string PptPath { get; set; }

        public PPTForm()
        {
            InitializeComponent();
            // Removes the window frame, so the form shows only its docked work area.
            this.FormBorderStyle = FormBorderStyle.None;
        }

        /// <summary>
        /// Builds the slide show control in the work area; it starts PowerPoint when it loads.
        /// </summary>
        private void PPTForm_Load(object sender, EventArgs e)
        {
            frmSlideShow = new WelneZo.OfficeInterface.UCSlideShow(OnTBNextBtnClick, ResFormFocus);
            frmSlideShow.Dock = DockStyle.Fill;
            panWorkArea.Controls.Add(frmSlideShow);
        }

        /// <summary>
        /// 加载PPT：isEShowing 是否放映，viewPageNum 起始页码（从1开始）
        /// </summary>
        public void LoadPpt(string path, bool isEShowing, int viewPageNum)
        {
            PptPath = path;
            frmSlideShow.Show(path, isEShowing, viewPageNum);
            // The shown deck's document-view monitor, which DisposeOfficePowerPoint closes.
            if (lsPPTDocRvem != null)
                lsPPTDocRvem.Close();
            lsPPTDocRvem = new PPTDocRunViewEventMonitor(new PPTLibEx.CustomPresentationReader(path));
            lsPPTDocRvem.ShapeButtonClick += lsPPTDocRvem_ShapeButtonClick;
            // The animation steps of the show are captured and sent by the handlers below.
            var app = PntApp;
            if (app != null)
            {
                app.SlideShowNextBuild -= _appPpt_SlideShowNextBuild;
                app.SlideShowNextBuild += _appPpt_SlideShowNextBuild;
                app.SlideShowOnPrevious -= PntApp_SlideShowOnPrevious;
                app.SlideShowOnPrevious += PntApp_SlideShowOnPrevious;
            }
        }

        
        /// <summary>
        /// Runs on each animation build step and returns at once; the capture, disk write and
        /// broadcast run on a thread-pool task.
        /// </summary>
        void _appPpt_SlideShowNextBuild(Microsoft.Office.Interop.PowerPoint.SlideShowWindow Wn)
        {

            Task.Factory.StartNew(() => {
                PPTAnamation(Wn);
            });
           
        }

        /// <summary>
        /// Stepping backward takes the same capture and broadcast path as stepping forward.
        /// </summary>
        void PntApp_SlideShowOnPrevious(Microsoft.Office.Interop.PowerPoint.SlideShowWindow Wn)
        {
            Task.Factory.StartNew(() =>
            {
                PPTAnamation(Wn);
            });
        }

        private void PPTAnamation(SlideShowWindow Wn)
        {
            // Converts the one-based SlideIndex to a zero-based page and clamps anything below 1
            // to 0. For example, slide 3 gives page 2, and slides 0 and 1 both give page 0.
            int currentPage = Wn.View.Slide.SlideIndex < 1 ? 0 : Wn.View.Slide.SlideIndex - 1;


            // Snapshots go to ClassDir\LessionID\LessionCode\temp. CreateDirectory makes any
            // missing parent folders on first use.
            string strClassPath = Path.Combine(ClassConfig.Instance.ClassDir, ClassConfig.Instance.LessionID, ClassConfig.Instance.LessionCode, "temp");

            if (!Directory.Exists(strClassPath))
            {

                Directory.CreateDirectory(strClassPath);
            }
            string strDirectoryPath = strClassPath;

            // The file is named after the current tick count, so every step writes a new file and
            // never replaces an earlier one.
            string imagePath = Path.Combine(strDirectoryPath, DateTime.Now.Ticks.ToString() + ".jpg");

            // Captures the window handle held by Win32API.proMainWindow, not the slide show window
            // passed in. The image is then trimmed to the rectangle that
            // GetImageEffectivePixelsMinRange returns.
            Bitmap bmp = PrtWindow(Win32API.proMainWindow.MainWindowHandle);
            byaRectangle = ImageHelper.GetImageEffectivePixelsMinRange(bmp, Padding.Empty);
            Image img = ImageHelper.ImageCut(bmp, new Point(byaRectangle.X, byaRectangle.Y), byaRectangle.Width, byaRectangle.Height);
            // Stretches the crop to a fixed 720x540 whatever its aspect ratio.
            Bitmap pptImg = new Bitmap(img, 720, 540);

            // GetPicThumbnail disposes pptImg itself. Its boolean result is ignored, so the URL is
            // broadcast even if the save failed.
            GetPicThumbnail(pptImg, 40, imagePath);
            bmp.Dispose();
            //传给老师
            if (ClassroomFacade.Instance.ClassRoom.Teacher != null)
            {
                // The teacher and each student get code 310109 with the zero-based ppage and the
                // URL that GlobalExtension.GetUrl builds from the local path.
                JApplication.Current.JServer.SendTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, (int)TraceBoard.Models.Enums.ResponseCommandType.PptSlideAnimation, new { ppage = currentPage, purl = TraceBoard.Models.ClassModel.Utility.GlobalExtension.GetUrl(imagePath) });
            }

            // There is no catch here: an exception from one SendTo stops the sends to the students
            // that follow it.
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s =>
            {
                JApplication.Current.JServer.SendTo(s.ConnectionId, (int)TraceBoard.Models.Enums.ResponseCommandType.PptSlideAnimation, new { ppage = currentPage, purl = TraceBoard.Models.ClassModel.Utility.GlobalExtension.GetUrl(imagePath) });
            });


            Logger.Instance.Error("动画翻页,ppage=" + currentPage + ",purl=" + TraceBoard.Models.ClassModel.Utility.GlobalExtension.GetUrl(imagePath));
        }


        /// <summary>
        /// Saves iSource with the encoder whose description is "JPEG", at the given quality. If no such
        /// encoder exists, it saves in the image's RawFormat. Any save failure returns false. The
        /// finally block always disposes iSource, so callers must not use the image after this
        /// call.
        /// </summary>
        public bool GetPicThumbnail(Image iSource, int quality, string outPath)
        {
            // Read before the save. For a bitmap built in memory, such as the scaled snapshot,
            // this is the memory-bitmap format rather than a file format.
            ImageFormat tFormat = iSource.RawFormat;
            //EncoderParameters数组存储将应用到图像的一个或多个参数
            EncoderParameters ep = new EncoderParameters();
            long[] qy = new long[1];
            qy[0] = quality;//设置压缩的比例1-100
            //创建类Encoder的一个对象，使用Quality成员
            EncoderParameter eParam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, qy);
            ep.Param[0] = eParam;
            try
            {

                ImageCodecInfo[] arrayICI = ImageCodecInfo.GetImageEncoders();
                ImageCodecInfo jpegICIinfo = null;
                for (int x = 0; x < arrayICI.Length; x++)
                {
                    // The match is a case-sensitive string comparison on FormatDescription, and
                    // the first matching encoder wins.
                    if (arrayICI[x].FormatDescription.Equals("JPEG"))
                    {
                        jpegICIinfo = arrayICI[x];
                        break;
                    }
                }
                if (jpegICIinfo != null)
                {
                    iSource.Save(outPath, jpegICIinfo, ep);
                }
                else
                {
                    iSource.Save(outPath, tFormat);
                }
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                iSource.Dispose();

            }
        }

        /// <summary>
        /// Tags every animated shape on every slide with a tag keyed by its own name, then hides
        /// it. ResemeShape later finds the shapes to show again by that same tag.
        /// </summary>
        private void HidePPTSlideAnimate()
        {
            foreach (Slide slide in frmSlideShow.powerPointEditorPanel.PowerPointDocument.Slides)
            {
                foreach (Shape shape in slide.Shapes)
                {
                    if (shape.AnimationSettings.Animate == Microsoft.Office.Core.MsoTriState.msoTrue)
                    {
                        shape.Tags.Add(shape.Name, "hide");
                        shape.Visible = Microsoft.Office.Core.MsoTriState.msoFalse;
                    }
                }
            }

        }

        public void ResemeShape()
        {
            foreach (Slide slide in frmSlideShow.powerPointEditorPanel.PowerPointDocument.Slides)
            {
                foreach (Shape shape in slide.Shapes)
                {
                    // Only shapes that still animate and carry the "hide" tag are shown again.
                    if (shape.AnimationSettings.Animate == Microsoft.Office.Core.MsoTriState.msoTrue && shape.Tags[shape.Name] == "hide")
                    {
                        shape.Visible = Microsoft.Office.Core.MsoTriState.msoTrue;
                    }
                }
            }

        }


        /// <summary>
        /// Builds one entry per slide with its zero-based page number. Animate is 1 if any shape on
        /// the slide animates and 0 otherwise. The inner loop keeps scanning after the first match,
        /// which does not change the result.
        /// </summary>
        private List<PPTPageInfo> CheckPPTSlideAnimate()
        {
            List<PPTPageInfo> pplist = new List<PPTPageInfo>();
            foreach (Slide slide in frmSlideShow.powerPointEditorPanel.PowerPointDocument.Slides)
            {
                PPTPageInfo ppinfo = new PPTPageInfo();
                ppinfo.PageNum = slide.SlideIndex < 1 ? 0 : slide.SlideIndex - 1;
                ppinfo.Animate = 0;
                foreach (Microsoft.Office.Interop.PowerPoint.Shape shape in slide.Shapes)
                {

                    if (shape.AnimationSettings.Animate == Microsoft.Office.Core.MsoTriState.msoTrue)
                    {
                        ppinfo.Animate = 1;
                    }

                }
                pplist.Add(ppinfo);

            }
            return pplist;
        }

        /// <summary>
        /// Turns every shape resource on every slide into a teaching task and skips resources whose
        /// data is null. Each task gets a new GUID (32 hex digits in "N" format), the resource name
        /// and its numeric type. Exam tasks whose file can be read take their id from the file's
        /// pauuid instead.
        /// </summary>
        private List<TeacherTaskEntity> GetTeacherTasks(PPTDocRunViewEventMonitor lsPPTDocRvem)
        {
            List<TeacherTaskEntity> result = new List<TeacherTaskEntity>();

            List<TBSlideEntity> resources = lsPPTDocRvem.GetSlideResources();

            foreach (TBSlideEntity tbse in resources)

                foreach (TBShapeResourceEntity tbsre in tbse.Resources)

                {

                    object data = tbsre.GetResourceData();

                    if (data == null)

                        continue;

                    //创建教学任务实体

                    TeacherTaskEntity tteTemp = new TeacherTaskEntity();

                    //页号

                    tteTemp.ppage = tbse.PPTSlide.SlideIndex - 1;

                    //教学任务Id

                    tteTemp.ptaskid = Guid.NewGuid().ToString("N");

                    //教学任务名称

                    tteTemp.ptaskname = tbsre.ResourceName;

                    //教学任务数据

                    tteTemp.ptasktype = (int)tbsre.ResourceType;

                    // Keeps a reference to the source resource, so a task can be traced back to
                    // its shape.
                    tteTemp.PPTShape = tbsre;

                    //根据教学任务类型区分

                    if (tbsre.ResourceType == ShapeResourceTypes.Exam)
                    {
                        ////如果未原始形态，重新计算对象

                        string strFilePath = data.ToString().Replace("file://", "");

                        if (File.Exists(strFilePath))
                        {

                            StudentExamintionContentNew temp = null;
                            // The file is read as UTF-8 and deserialized. Malformed JSON throws
                            // out of GetTeacherTasks, and a JSON null makes temp null, so the next
                            // line throws.
                            string text = File.ReadAllText(strFilePath, Encoding.UTF8);
                            tteTemp.data = temp = JsonConvert.DeserializeObject<StudentExamintionContentNew>(text);

                            tteTemp.ptaskid = temp.pauuid;
                        }

                    }

                    else

                    {

                        // Resources other than exams pass their data object through unchanged.
                        tteTemp.data = data;

                    }

                    result.Add(tteTemp);

                }

            return result;

        }

        void lsPPTDocRvem_ShapeButtonClick(object sender, ShapeButtonEventArgs e)
        {
            if (e == null)
                return;
            // The button event is only written to the console.
            Console.WriteLine(e.ActionType + "\r\n" + e.ActionData);
        }

        /// <summary>
        /// 当前页码改变
        /// </summary>
        /// <param name="slideIndex"></param>
        /// <param name="slideID"></param>
        private void OnSlideIndexChanged(int slideIndex, int slideID)
        {

        }

        /// <summary>
        /// 当前选中页码改变
        /// </summary>
        /// <param name="slideIndexNew">新页码</param>
        /// <param name="slideIDNew">新页面ID</param>
        /// <param name="slideIndexOld">旧页码</param>
        /// <param name="slideIDOld">旧页面ID</param>
        private void OnSlideSelectionChanged(int slideIndexNew, int slideIDNew, int slideIndexOld, int slideIDOld)
        {
            // Any exception during the broadcast is logged, so a page change never throws to the
            // caller.
            try
            {

                // Uses the same clamp as PPTAnamation: new slide 1 or 0 gives page 0, and slide 5
                // gives page 4.
                int currentPage = slideIndexNew;
                if (slideIndexNew < 1)
                {
                    currentPage = 0;

                }
                else
                {
                    currentPage = slideIndexNew - 1;
                }

                if (ClassroomFacade.Instance.ClassRoom.Teacher != null)
                {
                    // Code 310108 carries only the page and no snapshot URL.
                    JApplication.Current.JServer.SendTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, (int)TraceBoard.Models.Enums.ResponseCommandType.WelneZoTurnPage, new { ppage = currentPage });
                }

                ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s =>
                {

                    JApplication.Current.JServer.SendTo(s.ConnectionId, (int)TraceBoard.Models.Enums.ResponseCommandType.WelneZoTurnPage, new { ppage = currentPage });

                });

            }
            catch (Exception ex)
            {

                Logger.Instance.Error("PPT翻页错误," + ex.Message);
            }
        }

        public void ResFormFocus()
        {
            
        }

        public void OnTBNextBtnClick()
        {
            Logger.Instance.Debug("下翻页");
        }

        public void SaveCurrentPntFile()
        {
            try
            {
                // Skips the save when there are no changes, or when the saved flag could not be
                // read. Any error from the save is swallowed.
                if (this.PntSaved)
                {
                    return;
                }
                frmSlideShow.Save();
            }
            catch
            {
            }
        }

        /// <summary> 设置鼠标钩子是否可用 </summary>
        public void SetMouseHookEnable(bool enable)
        {
            if (this.frmSlideShow != null)
            {
                this.frmSlideShow.SetMouseHookEnable(enable);
            }
        }

        public void GotoPage(int page)
        {

            // The page is passed on as given, with no conversion or range check here.
            frmSlideShow.powerPointEditorPanel.GotoSlideByIndex(page);
        }

        #region [ PPT关闭 ]

        private void PPTForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing the form releases PowerPoint through the editor panel but leaves the
            // document view monitor open. DisposeOfficePowerPoint releases both.
            this.frmSlideShow.powerPointEditorPanel.DisposeOfficePowerPoint(true);
        }

        /// <summary>释放PPT对象</summary>
        public void DisposeOfficePowerPoint()
        {
            this.frmSlideShow.powerPointEditorPanel.DisposeOfficePowerPoint(true);
            // The monitor is closed only after PowerPoint has been released.
            lsPPTDocRvem.Close();
        }

        public void PntAppTermination()
        {
            // Starts true, so a failure to reach PowerPoint through COM still leads to the process
            // kill below.
            bool pntKillable = true;
            try
            {
                // PowerPoint runs as a single-instance COM server, so this attaches to any running
                // instance, and Presentations.Count then counts every open presentation.
                Microsoft.Office.Interop.PowerPoint.Application app = new Microsoft.Office.Interop.PowerPoint.Application();
                if (app != null)
                {
                     if (app.Presentations.Count == 0)
                     {
                         try
                         {
                             app.Quit();
                         }
                         catch
                         {
                         }
                     }
                     else
                     {
                         // An open presentation anywhere blocks the kill, and the running instance
                         // is left alone.
                         pntKillable = false;
                     }
                     try
                     {
                         // Releases the interop wrapper so this reference does not keep the
                         // process alive.
                         System.Runtime.InteropServices.Marshal.ReleaseComObject(app);
                     }
                     catch
                     {

                     }
                    app = null;
                }
            }
            catch
            {
            }

            try
            {
                if (pntKillable)
                {
                    //强制指定老师端PPT相关进程
                    System.Diagnostics.Process[] pptProcesss = System.Diagnostics.Process.GetProcessesByName("POWERPNT");
                    // Ends every process named POWERPNT on the machine, not only ones this form
                    // started, and saves nothing. An exception on one process stops the loop.
                    foreach (System.Diagnostics.Process pptProcess in pptProcesss)
                    {
                        pptProcess.Kill();
                    }

                    Logger.Instance.Info("WelneZoPreivewPage::OpenAs Kill POWERPNT ");
                }

            }
            catch
            {
            }

        }


        #endregion

        /// <summary>
        /// 捕捉屏幕
        /// </summary>
        /// <returns></returns>
        public static Bitmap PrtWindow(IntPtr hWnd)
        {

            // Activates the window, then copies it into a bitmap sized from GetWindowRect, so the
            // image includes the frame and title bar. When OSVersion exceeds 6, PrintWindow draws
            // the window even if it is covered. Otherwise BitBlt copies the on-screen pixels from
            // the window DC, including anything lying over the window.
            Win32API.SetActiveWindow(hWnd);
            IntPtr hScrDC = Win32API.GetWindowDC(hWnd); //获取窗体DC         
            Win32API.RECT r;
            r = new Win32API.RECT();
            Win32API.GetWindowRect(hWnd, ref r); //获取窗体RECT
            // Size comes from the window rectangle; for example, Left 100 and Right 1124 give a
            // width of 1024.
            IntPtr hBitmap = Win32API.CreateCompatibleBitmap(hScrDC, r.Right - r.Left, r.Bottom - r.Top);//根据窗体DC创建兼容位图
            IntPtr hMemDC = Win32API.CreateCompatibleDC(hScrDC);  //创建一个与窗体DC兼容的内存DC
            IntPtr hBitmapOld = Win32API.SelectObject(hMemDC, hBitmap); //把位图选入内存DC

            //判断系统版本
            if (ClassConfig.Instance.OSVersion > 6)
            {
                Win32API.PrintWindow(hWnd, hMemDC, 0);//将当前窗体以位图方式复制到指定设备(内存DC)        
            }
            else
            {
                Win32API.BitBlt(hMemDC, 0, 0, r.Right - r.Left, r.Bottom - r.Top, hScrDC, 0, 0, Win32API.SRCCOPY);

                Win32API.SelectObject(hMemDC, hBitmapOld);
            }
            // FromHbitmap copies the GDI bitmap into a new managed Bitmap, which the caller owns
            // and must dispose; the GDI bitmap and the DCs are then let go.
            Bitmap bitmap = Bitmap.FromHbitmap(hBitmap);
            Win32API.ReleaseDC(hWnd, hScrDC);
            Win32API.DeleteDC(hMemDC);
            Win32API.DeleteObject(hBitmap);

            return bitmap;
        }
    }
}
