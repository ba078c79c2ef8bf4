/*
 * Shows a small two-button popup centred on the mouse pointer over an embedded exam shape, and
 * closes it once about three seconds have passed and the pointer is outside it. ShowExamControl is
 * the entry point: it closes any popup held in the static Instence, builds a new one and shows it.
 * On Loaded a background thread polls the pointer position through the dispatcher and closes the
 * window when its countdown is spent and the pointer has left. A button click copies the shape to
 * the clipboard, cuts out the bytes between the EXAMDATA tags in the clipboard shape data, writes
 * them to a cache file, and raises the static ShapeButtonClick event with that file's path.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Interop.PowerPoint;

namespace WelneZo.PPTDocumentViewEventExtends
{
    /// <summary>
    /// ExamExecTypeSltWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ExamExecTypeSltWindow : Window
    {
        #region 公共事件
        public static event ShapeButtonEventHandler ShapeButtonClick;
        #endregion

        /// <summary>
        /// Polling thread started on Loaded and aborted in Closing, so it stops even when the
        /// window is closed some other way.
        /// </summary>
        private System.Threading.Thread threadCloseTimeCtr;

        #region ResultWindow
        /// <summary>
        /// The one popup shown at a time. The constructor sets it, ShowExamControl reads it, and it
        /// is cleared when the window closes.
        /// </summary>
        static ExamExecTypeSltWindow Instence
        { get; set; }
        #endregion

        #region 形状 - shapeOLEObject
        private Microsoft.Office.Interop.PowerPoint.Shape ShapeOLEObject
        { get; set; }
        #endregion

        #region classctor
        /// <summary>
        /// Private, so windows are only created through ShowExamControl. The new window registers
        /// itself in Instence instead of being returned, and ShowExamControl reads it from there.
        /// It is centred on the current pointer position using the Width and Height from the XAML
        /// (200 by 60).
        /// </summary>
        private ExamExecTypeSltWindow(Microsoft.Office.Interop.PowerPoint.Shape shapeOLEObject)
        {
            //Initialize
            InitializeComponent();
            Instence = this;
            Left = System.Windows.Forms.Control.MousePosition.X - this.Width / 2;
            Top = System.Windows.Forms.Control.MousePosition.Y - this.Height / 2;
            ShapeOLEObject = shapeOLEObject;
            //Add EventHandles
            this.Loaded += new RoutedEventHandler(ExamExecTypeSltWindow_Loaded);
            this.Closing += new System.ComponentModel.CancelEventHandler(ExamExecTypeSltWindow_Closing);
        }
        #endregion

        #region ExamExecTypeSltWindow_loaded
        void ExamExecTypeSltWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // A background thread, so a poll loop that is still running does not keep the process
            // alive.
            threadCloseTimeCtr = new System.Threading.Thread(CloseTimeCtrMethod) { IsBackground = true };
            threadCloseTimeCtr.Start();
        }
        #endregion

        #region CloseTimeCtrMethod
        /// <summary>
        /// Countdown in 100 ms ticks: 30 ticks give the window a minimum lifetime of about three
        /// seconds.
        /// </summary>
        private int waitTimeCount = 30;
        private void CloseTimeCtrMethod()
        {
            // Starts true so the window stays up until the first dispatcher check has run. It is
            // written on the UI thread and read on this thread, so each loop test sees the result
            // of an earlier tick.
            bool lsIsMouseAre = true;
            // Loops while ticks remain or the pointer is inside the window. For example, if the
            // pointer rests over the buttons for 10 seconds, the window stays that long. It then
            // closes on the first tick after the pointer leaves, because the counter is already
            // spent.
            while (waitTimeCount -- > 0 || lsIsMouseAre)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        // Pointer position relative to the window's top-left corner, in window
                        // units. The pointer counts as
                        // inside when its offset from that corner lies within ActualWidth and
                        // ActualHeight, edges included. An exception, such as one thrown after the
                        // window has closed, leaves the previous value in place.
                        Point lsPoint = this.PointFromScreen(new Point(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y));
                        lsIsMouseAre = lsPoint.X >= 0
                            && lsPoint.X <= this.ActualWidth
                            && lsPoint.Y >= 0
                            && lsPoint.Y <= this.ActualHeight;
                    }
                    catch { }
                }));
                Thread.Sleep(100);
            }
            // Closing must run on the UI thread, hence the dispatcher. The Closing handler then
            // aborts this same thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Close();
                if (Instence == this)
                    Instence = null;
            }));
        }
        #endregion
         
        #region 按钮
        /// <summary>
        /// Both buttons share this handler and are told apart by their Tag, ViewExam or SendExam,
        /// as set in the XAML. Nothing is raised unless a cache file was written, so any failure
        /// while reading the clipboard or writing the file ends silently.
        /// </summary>
        void Buttons_Click(object sender, RoutedEventArgs e)
        {
            //检查状态
            if (this.ShapeOLEObject == null)
                return;
            //提取Tag
            System.Windows.Controls.Button button = sender as System.Windows.Controls.Button;
            if (button != null && button.Tag != null)
            {
                //导出PPT形状
                string lsOleDataPath = string.Empty;
                // Copying puts the shape on the system clipboard and replaces whatever was there.
                // The exam bytes are then read back from the clipboard, not from the shape.
                ShapeOLEObject.Copy();
                System.Windows.Forms.IDataObject lsIDataObject = System.Windows.Forms.Clipboard.GetDataObject();
                if (lsIDataObject != null)
                {
                    try
                    {
                        // Only the Office Drawing Shape Format entry is used, and only when it
                        // arrives as a MemoryStream.
                        if (lsIDataObject.GetDataPresent("Office Drawing Shape Format"))
                        {
                            object lsODSF = lsIDataObject.GetData("Office Drawing Shape Format");
                            if (lsODSF is MemoryStream)
                            {
                                MemoryStream lsMemoryStream = lsODSF as MemoryStream;
                                if (lsMemoryStream != null)
                                {
                                    lsMemoryStream.Position = 0;
                                    byte[] lsDatabuffer = new byte[lsMemoryStream.Length];
                                    lsMemoryStream.Read(lsDatabuffer, 0, lsDatabuffer.Length);
                                    int lsXmlHeadPos = -1;
                                    int lsXmlLastPos = -1;
                                    // Scans for the ASCII tags <EXAMDATA> (10 bytes) and
                                    // </EXAMDATA> (11 bytes), and the bound keeps i+10 inside the
                                    // buffer. Later matches overwrite earlier ones, so the last
                                    // start tag and the last end tag are used.
                                    for (int i = 0; i <= lsDatabuffer.Length - 11; i++)
                                    {
                                        if (lsDatabuffer[i] == '<'
                                            && lsDatabuffer[i + 1] == 'E'
                                            && lsDatabuffer[i + 2] == 'X'
                                            && lsDatabuffer[i + 3] == 'A'
                                            && lsDatabuffer[i + 4] == 'M'
                                            && lsDatabuffer[i + 5] == 'D'
                                            && lsDatabuffer[i + 6] == 'A'
                                            && lsDatabuffer[i + 7] == 'T'
                                            && lsDatabuffer[i + 8] == 'A'
                                            && lsDatabuffer[i + 9] == '>')
                                        {
                                            lsXmlHeadPos = i;
                                        }
                                        else if (lsDatabuffer[i] == '<'
                                            && lsDatabuffer[i + 1] == '/'
                                            && lsDatabuffer[i + 2] == 'E'
                                            && lsDatabuffer[i + 3] == 'X'
                                            && lsDatabuffer[i + 4] == 'A'
                                            && lsDatabuffer[i + 5] == 'M'
                                            && lsDatabuffer[i + 6] == 'D'
                                            && lsDatabuffer[i + 7] == 'A'
                                            && lsDatabuffer[i + 8] == 'T'
                                            && lsDatabuffer[i + 9] == 'A'
                                            && lsDatabuffer[i + 10] == '>')
                                        {
                                            // Index just past the end tag.
                                            lsXmlLastPos = i + 11;
                                        }
                                    }
                                    lsMemoryStream.Close();
                                    lsMemoryStream.Dispose();
                                    // Both tags must be found and the end must come after the
                                    // start.
                                    if (lsXmlLastPos > lsXmlHeadPos && lsXmlHeadPos >= 0)
                                    {
                                        // Length of the content between the tags. For a start tag
                                        // at 100 and an end tag at 150, lsXmlLastPos is 161 and
                                        // the length is 161 - 100 - 21 = 40, so bytes 110 to 149
                                        // are copied.
                                        byte[] lsOleHead7Buffer = new byte[lsXmlLastPos - lsXmlHeadPos - 21];
                                        Array.Copy(lsDatabuffer, (lsXmlHeadPos + 10), lsOleHead7Buffer, 0, lsOleHead7Buffer.Length);
                                        //保存至本地
                                        string lsFilePath = string.Format(@"{0}\WelneZo\ProcessDomWorks\{1}\ExamCache\{2}.tbe", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), System.Diagnostics.Process.GetCurrentProcess().Id, Guid.NewGuid().ToString("N"));
                                        // The cache file goes under the common application data
                                        // folder, in a folder named by the current process id,
                                        // with a fresh GUID as its name. Each click therefore
                                        // writes a new file and earlier ones are kept.
                                        Directory.CreateDirectory(Path.GetDirectoryName(lsFilePath));
                                        using (FileStream fsPPTWatchMark = new FileStream(lsFilePath, FileMode.Create))
                                        {
                                            fsPPTWatchMark.Write(lsOleHead7Buffer, 0, lsOleHead7Buffer.Length);
                                        }
                                        //设置本地路径
                                        lsOleDataPath = lsFilePath;
                                    }
                                }
                            }
                        }
                    }
                    catch { }
                }
                //发出形状单击事件
                if (!string.IsNullOrEmpty(lsOleDataPath) && System.IO.File.Exists(lsOleDataPath))
                {
                    // A Tag other than ViewExam or SendExam leaves the written file unused and
                    // raises nothing.
                    switch (button.Tag.ToString())
                    {
                        case "ViewExam":
                            {
                                // The event is raised off the UI thread so a slow handler does not
                                // block the popup. Exceptions from handlers are swallowed.
                                new System.Threading.Thread(() =>
                                {
                                    try
                                    {
                                        if (ShapeButtonClick != null)
                                        {
                                            ShapeButtonClick(ShapeOLEObject, new ShapeButtonEventArgs(ShapeActionTypes.ExamView, "file://" + lsOleDataPath));
                                        }
                                    }
                                    catch { }
                                })
                                { IsBackground = true }
                                .Start();
                                break;
                            }
                        case "SendExam":
                            {
                                new System.Threading.Thread(() =>
                                {
                                    try
                                    {
                                        if (ShapeButtonClick != null)
                                        {
                                            ShapeButtonClick(ShapeOLEObject, new ShapeButtonEventArgs(ShapeActionTypes.ExamSend, "file://" + lsOleDataPath));
                                        }
                                    }
                                    catch { }
                                })
                                { IsBackground = true }
                                .Start();
                                break;
                            }
                    }
                }
            }
        }
        #endregion

        #region ExamExecTypeSltWindow_Closing
        /// <summary>
        /// Runs for every close, including the one requested by the poll thread, and clears
        /// Instence.
        /// </summary>
        void ExamExecTypeSltWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (threadCloseTimeCtr != null)
                {
                    threadCloseTimeCtr.Abort();
                }
            }
            catch
            {

            }
            Instence = null;
        }
        #endregion

        #region 显示控件 - ShowExamControl

        /// <summary>
        /// Any failure while closing the old popup or showing the new one is swallowed, so callers
        /// never see an error. It must be called on a thread that can host WPF windows, because the
        /// window is created and shown directly.
        /// </summary>
        public static void ShowExamControl(Microsoft.Office.Interop.PowerPoint.Shape shapeOLEObject)
        {
            try
            {
                //关闭现有的结果窗口
                if (ExamExecTypeSltWindow.Instence != null)
                {
                    try
                    {
                        ExamExecTypeSltWindow.Instence.Close();
                        ExamExecTypeSltWindow.Instence = null;
                    }
                    catch { }
                }
                //创建并显示结果窗口
                new ExamExecTypeSltWindow(shapeOLEObject);
                ExamExecTypeSltWindow.Instence.Show();
            }
            catch { }
        }
        #endregion

    }
}
