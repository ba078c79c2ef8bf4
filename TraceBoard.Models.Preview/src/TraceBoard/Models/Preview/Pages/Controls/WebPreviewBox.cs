/*
 * A tile that previews one lesson item, either as a stretched thumbnail image or as a page hosted
 * in an embedded WebBrowser, and can send that item to one of the teacher's screens. SetContent
 * stores the dynamic item and must come before ReLayout, which reads its name, one, url and picurl
 * members, sizes the tile and builds the content control. Assigning PreviewScreenIndex opens,
 * moves or closes the page on a screen through the classroom facade. PageObjectRemoved and Closed
 * notifications reset that index on the UI thread. Thumbnail mouse events are passed on to
 * handlers supplied by the caller.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using WebBrowser = InternetExplorer.WebBrowser;

using TraceBoard.Models.Activities;
using TraceBoard.Models.Preview;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Preview.Native;
using TRACEBoard.Logger;

namespace TraceBoard.Models.Preview.Pages.Controls
{
    /// <summary>
    /// Needed because ReLayout gives this control to the question browser as its
    /// ObjectForScripting, and the WebBrowser only accepts an object that is visible to COM.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class WebPreviewBox : UserControl, IPreviewBox, IEquatable<IPreviewBox>
    {
        #region private fields
        /// <summary>
        /// The cursor must move more than this many pixels horizontally, strictly, before a press
        /// becomes a drag; at exactly 30 nothing happens.
        /// </summary>
        const int const_draging_x_min = 30;         //拖动切换屏幕是，距离最近

        /// <summary>
        /// Set once the threshold is crossed, so a single press switches screens at most once and
        /// the release is not treated as a click.
        /// </summary>
        private bool dragging = false;             //正在拖动
        private bool mouseDown = false;             //鼠标正在按下
        /// <summary>
        /// The page currently showing this item on a screen; null when the item is not shown
        /// anywhere.
        /// </summary>
        private IPreviewPage previewPage = null;

        /// <summary>
        /// Dynamic lesson item; the code reads its id, name, one, url and picurl members, and any
        /// missing member fails at run time.
        /// </summary>
        private dynamic _data;                      //题目数据    
        private string _name;                      //名称 
        private LessionPreviewType _type;          //预览数据类型
        /// <summary>
        /// Copied from SetContent's isInit; the click paths raise BoxClick only while this is true.
        /// </summary>
        private bool _supportClick = false;
        private bool _resize = false;
        private bool _showImageOnly = false;
        /// <summary>
        /// Current content control, a PictureBox in image mode or a WebBrowser otherwise, replaced
        /// on every ReLayout.
        /// </summary>
        private Control _content;
        #endregion

        //isScroll 是否支持上下点击滚动，用作老师电脑预览时区分
        public WebPreviewBox(bool isScroll)
            : this(isScroll, false, null, null, null)
        {
        }
        private Point dragStart = Point.Empty;
        /// <summary>
        /// -1 means the item is not on any screen; non-negative values are screen indexes from the
        /// classroom preview service.
        /// </summary>
        private int previewScreenIndex = -1;
        private Padding padding = new Padding(0);

        /// <summary>
        /// Height kept free under the content panel for the name label, which is 27 pixels tall in
        /// the designer layout.
        /// </summary>
        private int _previewTitleHeight = 27;


        /// <summary>
        /// The three mouse actions are stored and called directly by the thumbnail handlers, so
        /// they must be non-null whenever image mode runs with multi-screen support.
        /// </summary>
        public WebPreviewBox(bool isScroll, bool showImageOnly,
            Action<object, System.Windows.Forms.MouseEventArgs> mouseDown,
            Action<object, System.Windows.Forms.MouseEventArgs> mouseMove,
            Action<object, System.Windows.Forms.MouseEventArgs> mouseUp)
        {
            _showImageOnly = showImageOnly;//是否是纯图片预览
            // DisplayType records the chosen mode for callers; ReLayout itself branches on
            // _showImageOnly.
            if (showImageOnly)
            {
                DisplayType = TraceBoard.Models.Preview.DisplayTypes.Picture;
            }
            else
            {
                DisplayType = TraceBoard.Models.Preview.DisplayTypes.Browser;
            }
            // Runs before the mouse actions are stored; that is harmless, since nothing raises
            // mouse events until ReLayout creates the thumbnail.
            Init();

            _multiScreenMouseDownEvent = mouseDown;
            _multiScreenMouseMoveEvent = mouseMove;
            _multiScreenMouseUp = mouseUp;

        }

        private void Init()
        {
            this.InitializeComponent();

            // These four styles together make the control paint double-buffered in its own Paint
            // handling, which stops flicker when the tile is resized.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.UserPaint,true);

            _resize = false;
            this.BackColor = Color.Transparent;

            this.BorderStyle = BorderStyle.None;

            // Padding is zero, so the content panel starts at the tile's top-left corner and fills
            // its full width.
            this.Padding = padding;
            this.panelContent.Margin = padding;

            // A click on the panel's own area, outside any hosted control, reports the item
            // through BoxClick.
            this.panelContent.Click += picBox_Click;

            this.picPreviewState.Visible = false;
            this.Paint += PreviewBox_Paint;
        }

        /// <summary>
        /// Sends the item data and its preview type, so a listener does not need to ask the tile
        /// for them.
        /// </summary>
        private void picBox_Click(object sender, System.EventArgs e)
        {
            if (_supportClick && BoxClick != null)
            {
                BoxClick(this, new JsonDataArgs(_data, _type));
            }
        }

        /// <summary>
        /// 指定到对应的屏幕，特指老师机子电脑的多屏
        /// </summary>
        public IPreviewBox CloneBox(Form form)
        {
            // The copy uses the one-argument constructor, so it is always in browser mode and the
            // null mouse actions are never used; isInit true turns on its click events.
            WebPreviewBox box = new WebPreviewBox(false);
            box.SetContent(_type, _data, true);
            box.ReLayout(form.Width, form.Height);
            return box;
        }

        public string StudentId { get; set; }

        public bool IsDisplay { get; set; }

        public dynamic Data
        {
            get { return _data; }
        }

        public DisplayTypes DisplayType { get; set; }
        public string ObjectId { get; set; }

        public string StuName
        {
            get
            {
                return _name;
            }
        }


        public event EventHandler<JsonDataArgs> BoxClick;

        #region IPreviewBox 成员

        private string GetHtmlFullPath()
        {
            string fileName = string.Empty;
            // one selects the question template and anything else the answer template; FileInfo
            // resolves the relative path against the process's current directory.
            if (_data.one)
            {
                fileName = new FileInfo(@"template/question.html").FullName;
            }
            else
            {
                fileName = new FileInfo(@"template/answer.html").FullName;
            }
            return fileName;
        }



        private void browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {

        }

        /// <summary>
        /// Raises the same notification as picBox_Click, so a click reports the item the same way
        /// whichever control receives it.
        /// </summary>
        private void Document_Click(object sender, HtmlElementEventArgs e)
        {
            if (_supportClick && BoxClick != null)
            {
                BoxClick(this, new JsonDataArgs(_data, _type));
            }
        }
        public IPreviewPage FilePage
        {
            get { return previewPage; }
            set { previewPage = value; }
        }

        #endregion

        #region IEquatable 成员
        public bool Equals(IPreviewBox other)
        {
            if (other == null)
            {
                return false;
            }
            // Two boxes are equal when their control Names match; content and screen state are not
            // compared.
            return this.Name.Equals(other.Name);
        }
        #endregion

        #region 查看屏幕功能
        public event EventHandler PlayNext;  //播放下一个
        public event EventHandler PlayAudio; //播放语音

        /// <summary>
        /// Example: with width 800 and height 600, the 2-pixel margins on each side and zero
        /// padding give a 796 by 596 tile, and the content panel is 596 minus 27, that is 569,
        /// pixels high.
        /// </summary>
        public void ReLayout(int width, int height)
        {
            this.Margin = new Padding(2, 2, 2, 2);
            this.Width = width - this.Margin.Left - this.Margin.Right - this.Padding.Left - this.Padding.Right;
            this.Height = height - this.Margin.Top - this.Margin.Bottom - this.Padding.Top - this.Padding.Bottom;
     

            panelContent.Margin = padding;
            panelContent.Location = new Point(padding.Left, padding.Top);
            // Leaves a strip of _previewTitleHeight at the bottom for the name label, which is
            // placed next so that its bottom edge lines up with the tile's.
            panelContent.Size = new Size(this.Width - padding.Right - padding.Left, this.Height - padding.Top - padding.Bottom - this._previewTitleHeight);

            lblName.BackColor = Color.Transparent;
            lblName.Location = new Point(padding.Left, this.Height - lblName.Height);
            lblName.Text = _data.name;

            // Image mode disposes the previous PictureBox and its Image before making a new one,
            // because Image.FromFile keeps the file open until the image is disposed.
            if (this._showImageOnly)
            {
                if (_content != null)
                {
                    if (_content.GetType().Equals(typeof(PictureBox)))          //图片预览
                    {
                        System.Windows.Forms.PictureBox pic = (PictureBox)_content;
                        if (pic.Image != null)
                        {
                            pic.Image.Dispose();
                        }
                    }
                    _content.Dispose();
                }
                _content = new PictureBox();
                PictureBox imageBox = _content as PictureBox;
                imageBox.Cursor = Cursors.Hand;
                imageBox.Dock = DockStyle.Fill;
                imageBox.SizeMode = PictureBoxSizeMode.StretchImage;
                imageBox.BackColor = System.Drawing.Color.White;
                // With multi-screen support the thumbnail passes press, move and release to the
                // caller; without it, a click simply shows the item on the primary screen.
                if (ClassroomFacade.Instance.Lession.CheckSupportMultiScreen())                                               //支持多屏支持拖动
                {
                    imageBox.MouseDown += picBox_MouseDown;
                    imageBox.MouseUp += picBox_MouseUp;
                    imageBox.MouseMove += picBox_MouseMove;
                }
                else
                {
                    //不支持多屏，点击到主屏预览
                    imageBox.Click += (sender, e) =>
                    {
                        // Goes through the property setter, which opens the page on that screen,
                        // or returns at once if it is already there.
                        PreviewScreenIndex = ClassroomFacade.Instance.Preview.PrimaryScreenIndex;
                    };
                }
                // Tag points back to this tile, so a mouse handler that only gets the PictureBox
                // as sender can find its box.
                imageBox.Tag = this;

                // A missing thumbnail file falls back to a built-in placeholder image rather than
                // throwing.
                if (File.Exists(_data.picurl))
                {
                    imageBox.Image = Image.FromFile(_data.picurl);
                }
                else
                {
                    imageBox.Image = PreviewResource.TestThumbail;
                }
            }
            else
            {
                if (_content != null)
                {
                    _content.Dispose();
                }
                // A true one flag loads the item's url directly and lets page script call this
                // control; otherwise the page loaded is the picurl path with .jpg replaced by
                // .html.
                if (_data.one)
                {
                    _content = new WebBrowser();
                    _content.Dock = DockStyle.Fill;
                    WebBrowser webBrowser = _content as WebBrowser;
                    Logger.Instance.Debug("WebPreviewBox::ReLayout, _data.url={0}", _data.url);
                    webBrowser.Url = new Uri(_data.url);
                    webBrowser.ObjectForScripting = this;
                    webBrowser.ScriptErrorsSuppressed = false;
                    webBrowser.DocumentCompleted += browser_DocumentCompleted;
                    webBrowser.IsWebBrowserContextMenuEnabled = false;
                    webBrowser.Capture = false;
                }
                else
                {
                    Logger.Instance.Debug("WebPreviewBox::ReLayout, _data.picurl={0}", _data.picurl);
                    _content = new WebBrowser();
                    _content.Dock = DockStyle.Fill;
                    WebBrowser presentationBrowser = _content as WebBrowser;
                    // For example, picurl C:\lesson\p3.jpg becomes C:\lesson\p3.html; a picurl
                    // that does not contain .jpg is used as it is.
                    presentationBrowser.Url = new Uri(_data.picurl.Replace(".jpg", ".html"));
                    presentationBrowser.ScriptErrorsSuppressed = false;
                    presentationBrowser.IsWebBrowserContextMenuEnabled = false;
                    presentationBrowser.Capture = false;
                }
            }

            // Every ReLayout adds a fresh control to the panel, so ReLayout is meant to run once
            // the content is set.
            this.panelContent.Controls.Add(_content);

            this.picPreviewState.Location = new Point(this.Width - this.picPreviewState.Width - 3, this.panelContent.Top);

            // The zoom buttons are placed relative to the tile's bottom edge: the zoom-out
            // button's top is 120 pixels above it.
            int yPos = 120;
            //显示放大缩小按钮
            if (!_showImageOnly)
            {
                this.picZoomIn.Visible = true;
                this.picZoomOut.Visible = true;

                this.picZoomOut.Left = 0;
                this.picZoomOut.Top = this.Height - yPos;
                this.picZoomOut.BringToFront();

                this.picZoomIn.Left = 0;
                // Example: in a tile 596 pixels high, with a 25-pixel zoom-out button, zoom-out
                // sits at 476 and zoom-in at 476 minus 25 minus 20, which is 431.
                this.picZoomIn.Top = this.Height - yPos - this.picZoomOut.Height - 20;
                this.picZoomIn.BringToFront();
            }
            else
            {
                this.picZoomIn.Visible = false;
                this.picZoomOut.Visible = false;
            }

            // New content starts at 100 percent, so the zoom buttons step from there again.
            zoom = 100;
        }

        private void pic_Click(object sender, System.EventArgs e)
        {
            if (_supportClick && BoxClick != null)
            {
                BoxClick(this, new JsonDataArgs(_data, _type));
            }
        }


        public int ParentIsIndex { get; set; } //1、是一屏，2、是二屏 ，4 、是四屏

        public bool IsMultiScreenPreview { get; set; }

        /// <summary>
        /// 将对应的屏幕显示在预览中
        /// </summary>
        public int PreviewScreenIndex
        {
            get
            {
                return previewScreenIndex;
            }
            set
            {
                // Locking on the control keeps the UI handlers that also lock it from interleaving
                // with a screen change.
                lock (this)
                {
                    // -1 hides the status icon, clears the page's ScreenIndex and closes the page;
                    // any value below -1 matches neither branch and changes nothing.
                    if (value == -1)            //取消之前分配的屏幕预览
                    {
                        previewScreenIndex = -1;
                        picPreviewState.Visible = false;
                        if (previewPage != null)
                        {
                            previewPage.ScreenIndex = -1;
                            if (previewPage != null)
                            {
                                previewPage.ManualClose();
                            }
                        }
                    }
                    else if (value >= 0)
                    {
                        // Assigning the screen that is already shown does nothing, so a repeated
                        // click does not reopen the page.
                        if (previewScreenIndex == value)           //已经显示过
                        {
                            return;
                        }

                        //如果小窗口本身是没有屏幕预览的，那么直接替换，如果已经有了预览，那么关闭原来的，将新的打开
                        if (previewScreenIndex == -1)
                        {
                            // First assignment: fetch the web page for that screen, subscribe to
                            // its removal notice and open the item as html converted from picurl,
                            // with the item name as title.
                            previewScreenIndex = value;
                            string fileName;
                            //设置内容
                            fileName = _data.picurl.Replace(".jpg", ".html");
                            previewPage = ClassroomFacade.Instance.Preview.GetPage(PreviewType.WebPage, value, true);
                            previewPage.PageObjectRemoved += previewPage_PageObjectRemoved;

                            previewPage.Open(this.ObjectId, fileName, PreviewType.WebPage, string.Empty, this.Data.name);
                        }
                        else
                        {
                            // Moving from another screen: the old page is closed before the new
                            // one is fetched and opened, and ScreenIndex is then set to the new
                            // index.
                            previewScreenIndex = value;
                            ClassroomFacade.Instance.Preview.GetPage(PreviewType.WebPage, value, false);
                            if (previewPage != null)
                            {
                                previewPage.ManualClose();
                            }
                            string fileName;
                            //设置内容
                            fileName = _data.picurl.Replace(".jpg", ".html");
                            previewPage = ClassroomFacade.Instance.Preview.GetPage(PreviewType.WebPage, value, true);
                            previewPage.PageObjectRemoved += previewPage_PageObjectRemoved;

                            previewPage.Open(this.ObjectId, fileName, PreviewType.WebPage, string.Empty, this.Data.name);
                            if (previewPage != null)
                            {
                                previewPage.ScreenIndex = value;
                            }
                        }
                    }
                }
            }
        }

        //某处将预览对象移出了预览界面
        void previewPage_PageObjectRemoved(object sender, ObjectEventArgs e)
        {
            // BeginInvoke needs a live window handle, so notices that arrive after disposal are
            // dropped.
            if (this.IsDisposed == true)
            {
                return;
            }
            // The notice may arrive off the UI thread; the reset is posted so that the control and
            // its fields change on the UI thread.
            this.BeginInvoke(new MethodInvoker(() =>
            {
                //移出了对象
                if (e.ObjectId == ObjectId && e.ScreenIndex == -1)
                {
                    // Acts only when the removed object is this item and it left every screen
                    // (ScreenIndex -1); the handler is then unsubscribed, so later notices from
                    // that page are ignored.
                    picPreviewState.Visible = false;
                    previewScreenIndex = -1;
                    if (previewPage != null)
                    {
                        //取消事件处理
                        previewPage.PageObjectRemoved -= previewPage_PageObjectRemoved;
                    }
                }
            }));
        }

        void previewPage_Closed(object sender, EventArgs e)
        {
            lock (this)
            {
                // Posts the reset to the UI thread, which hides the status icon and marks the item
                // as not on any screen.
                MethodInvoker method = null;
                if (method == null)
                {
                    method = new MethodInvoker(() =>
                    {
                        picPreviewState.Visible = false;
                        previewScreenIndex = -1;
                    });
                }
                
                this.BeginInvoke(method);
            }
        }


        private void one_FormClosed(object sender, FormClosedEventArgs e)
        {
            picPreviewState.Visible = false;
        }

        public bool IsPreviewShow
        {
            set
            {
                if (value)
                {
                    // Write-only: true tints the content panel green so a tile currently shown
                    // stands out, and false makes it transparent again.
                    panelContent.BackColor = Color.FromArgb(127, 255, 0);
                }
                else
                {
                    panelContent.BackColor = Color.Transparent;
                }
            }
        }
        #region 滚动浏览

        void PreviewBox_Paint(object sender, PaintEventArgs e)
        {
        }

        private void panelContent_Paint(object sender, PaintEventArgs e)
        {
            // Draws a 1-pixel light gray line on all four sides of the panel's client area.
            System.Windows.Forms.ControlPaint.DrawBorder(e.Graphics, this.panelContent.ClientRectangle,
               Color.LightGray, 1, ButtonBorderStyle.Solid, //左边
               Color.LightGray, 1, ButtonBorderStyle.Solid, //右边
               Color.LightGray, 1, ButtonBorderStyle.Solid, //顶边
               Color.LightGray, 1, ButtonBorderStyle.Solid);//底边
        }

        private void WebPreviewBox_Load(object sender, EventArgs e)
        {
            GraphicsPath path = null;
            // When a GraphicsPath comes back, it becomes the button's Region, which clips where
            // the button is drawn and where it takes clicks.
            path = Win32API.NoteGraphicsPath(this.picZoomIn.Image);
            if (path != null)
            {
                this.picZoomIn.Region = new Region(path);
            }
            path=Win32API.NoteGraphicsPath(this.picZoomOut.Image);
            if (path != null)
            {
                this.picZoomOut.Region = new Region(path);
            }
        }

        #region 这部分用来对正在预览的预览框进行鼠标事件处理
        private Action<object, System.Windows.Forms.MouseEventArgs> _multiScreenMouseDownEvent; //处理多屏幕的鼠标按下事件

        private Action<object, System.Windows.Forms.MouseEventArgs> _multiScreenMouseMoveEvent; //处理多屏幕的鼠标移动事件

        private Action<object, System.Windows.Forms.MouseEventArgs> _multiScreenMouseUp; //处理多屏幕的鼠标弹起事件

        /// <summary>
        /// Used only on thumbnails in multi-screen mode; the caller's action decides how the move
        /// is handled.
        /// </summary>
        private void picBox_MouseMove(object sender, MouseEventArgs e)
        {
            //先处理该题目在屏幕上预览的鼠标事件
            _multiScreenMouseMoveEvent(sender, e);
        }

        /// <summary>
        /// 1、鼠标点击放大内容，移动屏幕预览
        /// 2、鼠标拖动，切换预览屏幕
        /// </summary>
        private void Normal_MouseMove(object sender, MouseEventArgs e)
        {
            lock (this)
            {
                #region 鼠标拖动
                // Uses screen coordinates from Cursor.Position, the same source Normal_MouseDown
                // uses for dragStart, so the distance stays right even if the pointer leaves the
                // tile.
                Point p = Cursor.Position;
                if (mouseDown && (dragging == false))
                {
                    int dragDistanceX = (p.X - dragStart.X);

                    // Example: start at X 100; at 125 nothing happens, at 131 the distance 31
                    // moves to the next screen, and at 69 the distance -31 moves to the previous
                    // one.
                    if (Math.Abs(dragDistanceX) > const_draging_x_min)
                    {
                        dragging = true;
                        //开始拖动了
                        int screenIndex = 0;
                        #region
                            if (dragDistanceX > const_draging_x_min)   //显示下一个屏幕内容
                            {
                                if (ClassroomFacade.Instance.Preview.TryGetNextScreen(ScreenPosition.NearRight, previewScreenIndex, out screenIndex))
                                {
                                    // The screen change goes through the setter, which opens the
                                    // page there; the caller's release action then gets the new
                                    // page, or null if it is not an ExamPreviewOnePage.
                                    PreviewScreenIndex = screenIndex;
                                    //有屏幕切换时会触发这个上层传递下来的 方法
                                    _multiScreenMouseUp(previewPage as ExamPreviewOnePage, e);
                                }
                            }
                            else if (dragDistanceX < const_draging_x_min)//显示上一个屏幕内容
                            {
                                // Reached only when the distance is below -30, because its
                                // absolute value is above 30 and it is not above 30.
                                if (ClassroomFacade.Instance.Preview.TryGetNextScreen(ScreenPosition.NearLeft, previewScreenIndex, out screenIndex))
                                {
                                    PreviewScreenIndex = screenIndex;
                                    _multiScreenMouseUp(previewPage as ExamPreviewOnePage, e);
                                }
                            }
                        #endregion
                    }
                }
                #endregion
            }
        }

        private void picBox_MouseDown(object sender, MouseEventArgs e)
        {
            _multiScreenMouseDownEvent(sender, e);
        }

        private void Normal_MouseDown(object sender, MouseEventArgs e)
        {
            lock (this)
            {
                // Only the left button starts tracking; other buttons leave mouseDown and
                // dragStart as they were.
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    mouseDown = true;
                    dragging = false;
                    dragStart = Cursor.Position;
                }
            }

        }

        private void picBox_MouseUp(object sender, MouseEventArgs e)
        {
            _multiScreenMouseUp(sender, e);
        }

        private void Normal_MouseUp(object sender, MouseEventArgs e)
        {
            lock (this)
            {
                Point p = Cursor.Position;
                if (e.Button == MouseButtons.Left)
                {
                    mouseDown = false;
                    // A release with no drag counts as a click.
                    if (dragging == false)
                    {
                        //不是拖动
                        if (FilePage != null)//取消预览
                        {
                            // A click first closes any page already showing the item, which leaves
                            // the index at -1, so the next check always sends it to the primary
                            // screen; the item therefore ends up reopened on the primary screen.
                            PreviewScreenIndex = -1;
                            FilePage = null;
                        }
                        if (PreviewScreenIndex < 0)
                        {
                            PreviewScreenIndex = ClassroomFacade.Instance.Preview.PrimaryScreenIndex;
                        }
                    }
                }
            }
        }

        #endregion
        #endregion
        #endregion
        #region 看屏 //这些方法为老师学生都使用
        public void SetContent(LessionPreviewType type, dynamic data, bool isInit)
        {
            // isInit controls whether clicks raise BoxClick; this method stores the item only and
            // builds no controls, which waits for ReLayout.
            _supportClick = isInit;
            this._data = data;
            _type = type;
            _name = data.name;
            // ObjectId and StudentId both take the item's id; ObjectId is the key that removal
            // notices are matched against.
            this.ObjectId = data.id;
            this.StudentId = data.id;
        }
        #endregion

        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {

        }

        private void toolStripMenuItem3_Click(object sender, EventArgs e)
        {

        }

        private void toolStripMenuItem4_Click(object sender, EventArgs e)
        {

        }

        private void toolStripMenuItem5_Click(object sender, EventArgs e)
        {

        }

        private void toolStripMenuItem6_Click(object sender, EventArgs e)
        {

        }

        private void toolStripMenuItem7_Click(object sender, EventArgs e)
        {

        }

        private void toolStripMenuItem8_Click(object sender, EventArgs e)
        {

        }

        private void toolStripMenuItem9_Click(object sender, EventArgs e)
        {

        }

        private void toolStripMenuItem10_Click(object sender, EventArgs e)
        {

        }

        private void toolStripMenuItem11_Click(object sender, EventArgs e)
        {

        }

        private void toolStripDropDownButton1_Click(object sender, EventArgs e)
        {

        }

        private void menuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }


        private int zoom = 100;
        /// <summary>
        /// Steps of 25 with the check made before adding: from 400 it goes to 425 and stops there.
        /// </summary>
        private void picZoomIn_Click(object sender, EventArgs e)
        {
            if (zoom <= 400)
            {
                zoom += 25;
            }
            WebBrowser web = _content as WebBrowser;
            if (web != null && web.Document != null && web.Document.Body != null)
            {
                // Zoom applies through the body's inline style, so a browser whose document has
                // not loaded yet has no Body to set.
                web.Document.Body.Style = string.Format("zoom:{0}%;", zoom);
            }
        }

        private void picZoomOut_Click(object sender, EventArgs e)
        {
            // Stops at 50: starting from 100, clicks give 75, then 50, then no change.
            if (zoom > 50)
            {
                zoom -= 25;
            }
            WebBrowser web = _content as WebBrowser;
            if (web != null && web.Document != null && web.Document.Body != null)
            {
                web.Document.Body.Style = string.Format("zoom:{0}%;", zoom);
            }
        }
        public Image Img
        {
            get
            {
                // Only image mode has an image; browser content returns null.
                if (this._content is PictureBox)
                {
                    return (this._content as PictureBox).Image;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// IPreviewBox 成员，获取窗体名称
        /// </summary>
        string IPreviewBox.Name
        {
            get
            {
                return this.Name;
            }
            set
            {
                this.Name = value;
            }
        }

        /// <summary>
        /// IPreviewBox 成员，显示窗体
        /// </summary>
        void IPreviewBox.Show()
        {
            this.Show();
        }

        /// <summary>
        /// IPreviewBox 成员，隐藏窗体
        /// </summary>
        void IPreviewBox.Hide()
        {
            this.Hide();
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Releases the designer component container when present, then lets the base UserControl
        /// dispose child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed designer layout; ReLayout later moves the label, panel, status icon and
        /// zoom buttons to fit the real tile size.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebPreviewBox));
            this.lblName = new System.Windows.Forms.Label();
            this.panelContent = new System.Windows.Forms.Panel();
            this.picZoomOut = new System.Windows.Forms.PictureBox();
            this.picZoomIn = new System.Windows.Forms.PictureBox();
            this.picPreviewState = new System.Windows.Forms.PictureBox();
            this.panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picZoomOut)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picZoomIn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPreviewState)).BeginInit();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Bold);
            this.lblName.ForeColor = System.Drawing.Color.White;
            this.lblName.Location = new System.Drawing.Point(163, 326);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(57, 27);
            this.lblName.TabIndex = 4;
            this.lblName.Text = "S D";
            // 
            // panelContent
            // 
            this.panelContent.Controls.Add(this.picZoomOut);
            this.panelContent.Controls.Add(this.picZoomIn);
            this.panelContent.Location = new System.Drawing.Point(0, 0);
            this.panelContent.Name = "panelContent";
            this.panelContent.Padding = new System.Windows.Forms.Padding(3);
            this.panelContent.Size = new System.Drawing.Size(459, 210);
            this.panelContent.TabIndex = 5;
            this.panelContent.Paint += new System.Windows.Forms.PaintEventHandler(this.panelContent_Paint);
            // 
            // picZoomOut
            // 
            this.picZoomOut.BackColor = System.Drawing.Color.Transparent;
            this.picZoomOut.Image = ((System.Drawing.Image)(resources.GetObject("picZoomOut.Image")));
            this.picZoomOut.Location = new System.Drawing.Point(287, 57);
            this.picZoomOut.Name = "picZoomOut";
            this.picZoomOut.Size = new System.Drawing.Size(25, 25);
            this.picZoomOut.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picZoomOut.TabIndex = 1;
            this.picZoomOut.TabStop = false;
            this.picZoomOut.Click += new System.EventHandler(this.picZoomOut_Click);
            // 
            // picZoomIn
            // 
            this.picZoomIn.BackColor = System.Drawing.Color.Transparent;
            this.picZoomIn.Image = ((System.Drawing.Image)(resources.GetObject("picZoomIn.Image")));
            this.picZoomIn.Location = new System.Drawing.Point(221, 57);
            this.picZoomIn.Name = "picZoomIn";
            this.picZoomIn.Size = new System.Drawing.Size(24, 24);
            this.picZoomIn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picZoomIn.TabIndex = 0;
            this.picZoomIn.TabStop = false;
            this.picZoomIn.Click += new System.EventHandler(this.picZoomIn_Click);
            // 
            // picPreviewState
            // 
            this.picPreviewState.BackColor = System.Drawing.Color.White;
            this.picPreviewState.Image = PreviewResource.preview;
            this.picPreviewState.Location = new System.Drawing.Point(401, 11);
            this.picPreviewState.Name = "picPreviewState";
            this.picPreviewState.Size = new System.Drawing.Size(20, 20);
            this.picPreviewState.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picPreviewState.TabIndex = 6;
            this.picPreviewState.TabStop = false;
            // 
            // WebPreviewBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.picPreviewState);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.panelContent);
            this.Name = "WebPreviewBox";
            this.Size = new System.Drawing.Size(676, 440);
            this.Load += new System.EventHandler(this.WebPreviewBox_Load);
            this.panelContent.ResumeLayout(false);
            this.panelContent.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picZoomOut)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picZoomIn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPreviewState)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Panel panelContent;
        private System.Windows.Forms.PictureBox picPreviewState;
        private System.Windows.Forms.PictureBox picZoomIn;
        private System.Windows.Forms.PictureBox picZoomOut;
    }
}
