/*
 * Shows a thumbnail of one student's work with its name, and turns clicks and horizontal drags on
 * the picture into opening that work in a preview page on a chosen screen. SetContent stores the
 * dynamic data and its type. When the lesson supports several screens, it forwards picture-box
 * mouse events to the callbacks given to the constructor; otherwise it wires a click that opens
 * the work on the primary screen. The PreviewScreenIndex setter does the actual work: -1 closes
 * the current page, a first non-negative value opens a page on that screen, and a later value
 * moves the preview from the old screen to the new one. ReLayout sizes the box and loads the
 * thumbnail image, and the drag handlers share mouseDown, dragging and dragStart under a lock on
 * the instance.
 */
using System;
using System.Drawing;
using System.Reactive.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using TraceBoard.Models.Preview.Pages.Controls;
using TraceBoard.Controllers;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Enums;
using TRACEBoard.Logger;

namespace TraceBoard.Models.Preview.Pages
{
    public partial class ImagePreviewBox : UserControl, IPreviewBox, IEquatable<IPreviewBox>
    {
        /// <summary>
        /// Horizontal threshold in pixels: a cursor move of more than 30 pixels from dragStart, in
        /// either direction, counts as a drag.
        /// </summary>
        const int const_draging_x_min = 30;
        const int const_draging_y_min = 100;

        /// <summary>
        /// Screen coordinates taken from Cursor.Position at the left press, so the distance is
        /// measured the same way as in Normal_MouseMove.
        /// </summary>
        Point dragStart = Point.Empty;

        /// <summary>
        /// Set once the threshold is passed, so one press changes the screen at most once;
        /// Normal_MouseUp also reads it to tell a click from a drag.
        /// </summary>
        bool dragging = false;

        bool mouseDown = false;

        /// <summary>
        /// 文件页面
        /// </summary>
        IPreviewPage previewPage;
        public IPreviewPage FilePage
        {
            get { return previewPage; }
            set { previewPage = value; }
        }

        /// <summary>
        /// -1 means no preview is open; the PreviewScreenIndex setter relies on it to choose
        /// between opening and switching.
        /// </summary>
        int previewScreenIndex = -1;

        /// <summary>
        /// 播放下一个
        /// </summary>
        public event EventHandler PlayNext;

        /// <summary>
        /// 播放音乐
        /// </summary>
        public event EventHandler PlayAudio;

        Padding padding = new Padding(5);

        int _previewTitleHeight = 20;

        int _width;
        int _height;
        bool _resize;

        /// <summary>
        /// Callbacks set by the four-argument constructor. The mouse-up callback is also called
        /// with an object[] sender holding the page and Name, to report which page was opened.
        /// </summary>
        Action<object, MouseEventArgs> _multiScreenMouseDownEvent;
        Action<object, MouseEventArgs> _multiScreenMouseMoveEvent;
        Action<object, MouseEventArgs> _multiScreenMouseUp;

        public int ParentIsIndex { get; set; }

        public bool IsDisplay { get; set; }

        /// <summary>
        /// Leaves the three mouse callbacks unset, so the picture's mouse events go nowhere;
        /// CloneBox builds its boxes this way.
        /// </summary>
        public ImagePreviewBox(bool isScroll)
        {
            Init();
        }

        public ImagePreviewBox(bool isScroll, Action<object, MouseEventArgs> mouseDown, Action<object, MouseEventArgs> mouseMove, Action<object, MouseEventArgs> mouseUp)
        {
            Init();
            _multiScreenMouseDownEvent = mouseDown;
            _multiScreenMouseMoveEvent = mouseMove;
            _multiScreenMouseUp = mouseUp;
        }

        /// <summary>
        /// Turns on user painting and double buffering. picBox.Tag points back to this box, so a
        /// handler that receives picBox as sender can reach it.
        /// </summary>
        void Init()
        {
            InitializeComponent();
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            _resize = false;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.picBox.Margin = this.padding;
            this.picBox.BackColor = System.Drawing.Color.White;
            picPreviewState.Visible = false;

            this.Paint += PreviewBox_Paint;
            picBox.Tag = this;
        }

        void picBox_MouseMove(object sender, MouseEventArgs e)
        {
            _multiScreenMouseMoveEvent?.Invoke(sender, e);
        }

        void Normal_MouseMove(object sender, MouseEventArgs e)
        {
            lock (this)
            {
                Point dragEnd = Cursor.Position;
                if (mouseDown && !dragging)
                {
                    int _dragging_x = dragEnd.X - dragStart.X;
                    var _dragging_y = dragEnd.Y - dragStart.Y;
                    // Example: with dragStart.X at 500, a cursor at 540 gives 40, which selects
                    // the right-hand screen; a cursor at 460 gives -40, which passes the Abs test,
                    // fails the "> 30" test and selects the left. The index and callback change
                    // only when TryGetNextScreen finds a screen, but dragging stays true either
                    // way.
                    if (Math.Abs(_dragging_x) > const_draging_x_min)
                    {
                        dragging = true;
                        if (_dragging_x > const_draging_x_min)
                        {
                            if (ClassroomFacade.Instance.Preview.TryGetNextScreen(ScreenPosition.NearRight, PreviewScreenIndex, out int newIndex))
                            {
                                // The index is set before the callback, so the setter has already
                                // opened the page that previewPage now points to.
                                PreviewScreenIndex = newIndex;
                                _multiScreenMouseUp(new object[] { this.previewPage as FilePreviewPage, this.Name }, e);
                            }
                        }
                        else if (_dragging_x < const_draging_x_min)
                        {
                            if (ClassroomFacade.Instance.Preview.TryGetNextScreen(ScreenPosition.NearLeft, PreviewScreenIndex, out int newIndex))
                            {
                                PreviewScreenIndex = newIndex;
                                _multiScreenMouseUp(new object[] { this.previewPage as FilePreviewPage, this.Name }, e);
                            }
                        }
                    }
                }
            }
        }

        void picBox_MouseDown(object sender, MouseEventArgs e)
        {
            _multiScreenMouseDownEvent?.Invoke(sender, e);
        }
        /// <summary>
        /// Only the left button starts tracking; other buttons leave the drag state unchanged.
        /// </summary>
        void Normal_MouseDown(object sender, MouseEventArgs e)
        {
            lock (this)
            {
                if (e.Button == MouseButtons.Left)
                {
                    mouseDown = true;
                    dragging = false;
                    dragStart = Cursor.Position;
                }
            }
        }

        void picBox_MouseUp(object sender, MouseEventArgs e)
        {
            _multiScreenMouseUp?.Invoke(sender, e);
        }

        /// <summary>
        /// A release with no drag counts as a click. Any open page is first closed through the -1
        /// setter and forgotten, so the index is then below zero and the work opens again on the
        /// primary screen instead of being toggled off.
        /// </summary>
        void Normal_MouseUp(object sender, MouseEventArgs e)
        {
            lock (this)
            {
                if (e.Button == MouseButtons.Left)
                {
                    mouseDown = false;
                    if (!dragging)
                    {
                        if(this.FilePage!=null)
                        {
                            this.PreviewScreenIndex = -1;
                            this.FilePage = null;

                        }
                        if (this.PreviewScreenIndex < 0)
                        {
                            this.PreviewScreenIndex = ClassroomFacade.Instance.Preview.PrimaryScreenIndex;
                            _multiScreenMouseUp(new object[] { this.previewPage as FilePreviewPage, this.Name }, e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// BoxClick fires with the stored data and type only when SetContent got isInit true and a
        /// handler is attached.
        /// </summary>
        void picBox_Click(object sender, EventArgs e)
        {
            if (_supportClick && BoxClick != null)
            {
                BoxClick(this, new JsonDataArgs(_data, _type));
                return;
            }
        }

        /// <summary>
        /// 多屏预览序号 
        /// </summary>
        public int PreviewScreenIndex
        {
            get { return previewScreenIndex; }
            // Values below -1 match neither branch and change nothing.
            set
            {
                lock (this)
                {
                    // The page is told it has no screen and closed, but the reference is kept.
                    if (value == -1)
                    {
                        previewScreenIndex = -1;
                        //取消预览
                        if (this.previewPage != null)
                        {
                            this.previewPage.ScreenIndex = -1;
                            this.previewPage.Close(false);
                        }
                    }
                    else if (value >= 0)
                    {
                        // First open. VideoFile items open tbk on a File page, and Image items
                        // with subType 6 open picurl; both return early, without the
                        // PageObjectRemoved subscription or the file check below. Image items with
                        // any other subType go on to the shared tbk path on a File page.
                        if (previewScreenIndex == -1)
                        {
                            previewScreenIndex = value;
                            if (_type == LessionPreviewType.VideoFile)
                            {
                                previewPage = ClassroomFacade.Instance.Preview.GetPage(PreviewType.File, value);

                                previewPage.Open(_data.tbk, ObjectId, StuName, this.Name);
                                return;
                            }
                            else if (_type == LessionPreviewType.Image)
                            { //图片修改图片图层

                                // Reading a member that the dynamic data lacks throws at run time,
                                // so a missing subType is treated as 0.
                                int subType = 0;
                                try
                                {
                                    subType = _data.subType;
                                }
                                catch (Exception)
                                {
                                    subType = 0;
                                }
                                if (subType == 6)
                                {
                                    previewPage = ClassroomFacade.Instance.Preview.GetPage(PreviewType.File, value);

                                    previewPage.Open(this._data.picurl, ObjectId, StuName, this.Name);
                                    return;
                                }
                            }
                            previewPage = ClassroomFacade.Instance.Preview.GetPage(PreviewType.File, value);

                            previewPage.PageObjectRemoved += previewPage_PageObjectRemoved;

                            // When tbk is empty or missing, a localized message page opens
                            // instead. The index is already set to value, so a later non-negative
                            // value takes the switch branch.
                            if (String.IsNullOrEmpty(_data.tbk) || !System.IO.File.Exists(_data.tbk))
                            {
                                string _msg = Internationality.ResourceCulture.Instance.GetString("classmodel_message_042");
                                ClassroomFacade.Instance.Preview.GetPage(PreviewType.Prompt).Open(_msg);//打开文件不存在
                                return;
                            }
                            else
                            {
                                previewPage.Open(this._data.tbk, ObjectId, StuName, this.Name);
                            }
                        }
                        else
                        {
                            // Switch branch. The old screen is remembered so that, for video,
                            // subType 6 images and other types, the FileSwitch page on that screen
                            // can be closed with ManualClose before the Open on the new screen.
                            oldScrenIndex = previewScreenIndex;
                            previewScreenIndex = value;
                            if (_type == LessionPreviewType.VideoFile)
                            {
                                previewPage = ClassroomFacade.Instance.Preview.GetPage(PreviewType.File, oldScrenIndex);
                                if (previewPage != null)
                                {
                                    previewPage.ManualClose();
                                }

                                previewPage = ClassroomFacade.Instance.Preview.GetPage(PreviewType.File, value);
                                previewPage.Open(this._data.tbk, StuName);
                                if (previewPage != null)
                                {
                                    previewPage.ScreenIndex = value;
                                }
                                return;
                            }
                            else if (_type == LessionPreviewType.Image)
                            {
                                //图片修改图片图层
                                int subType = 0;
                                try
                                {
                                    subType = _data.subType;
                                }
                                catch (Exception)
                                {
                                    subType = 0;
                                }
                                if (subType == 6)
                                {
                                    previewPage = ClassroomFacade.Instance.Preview.GetPage(PreviewType.File, oldScrenIndex);
                                    if (previewPage != null)
                                    {
                                        previewPage.ManualClose();
                                    }

                                    previewPage = ClassroomFacade.Instance.Preview.GetPage(PreviewType.File, value);

                                    // previewPage_Closed resets the index when this page closes,
                                    // so the next selection takes the first-open path again.
                                    previewPage.Closed += previewPage_Closed;//订阅图片图层关闭事件

                                    previewPage.Open(this._data.picurl, StuName);
                                    if (previewPage != null)
                                    {
                                        previewPage.ScreenIndex = value;
                                    }
                                    return;
                                }
                            }
                            else
                            {
                                // Other types fetch the File page on the old screen and close it
                                // with ManualClose, then fetch the target screen's page and open
                                // tbk on it. Example, moving from 0 to 1: GetPage(File, 0) is
                                // closed, then GetPage(File, 1) opened with ScreenIndex 1.
                                previewPage = ClassroomFacade.Instance.Preview.GetPage(PreviewType.File, oldScrenIndex);
                            }

                            if (previewPage != null)
                            {
                                previewPage.ManualClose();
                            }

                            previewPage = ClassroomFacade.Instance.Preview.GetPage(PreviewType.File, value);

                            previewPage.PageObjectRemoved += previewPage_PageObjectRemoved;

                            previewPage.Open(this._data.tbk, ObjectId, StuName, this.Name);
                            if (previewPage != null)
                            {
                                previewPage.ScreenIndex = value;
                            }
                        }

                        // Queued on the control's UI thread with an empty body.
                        this.BeginInvoke(new Action(() =>
                        {
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Set only inside the PreviewScreenIndex setter, to find the page on the screen being
        /// left.
        /// </summary>
        int oldScrenIndex = -1;
        /// <summary>
        /// Writes the field directly rather than through the setter, so the page that just closed
        /// isn't closed a second time.
        /// </summary>
        void previewPage_Closed(object sender, EventArgs e)
        {
            previewScreenIndex = -1;
        }

        void previewPage_PageObjectRemoved(object sender, ObjectEventArgs e)
        {
            if (this.IsDisposed) return;
        }
        #region 绘制方法

        private void PreviewBox_Paint(object sender, PaintEventArgs e)
        {
        }
        #endregion end 绘制
        /// <summary>
        /// Example: width 200 with Margin 2+2 and the control's Padding at zero gives a Width of
        /// 196. The old image is disposed before the new one is loaded; Image.FromFile keeps its
        /// file open until disposed. A missing thumbnail or a load error is logged, not thrown.
        /// </summary>
        public void ReLayout(int width, int height)
        {
            this.Margin = new Padding(2, 2, 2, 2);
            this.Width = width - this.Margin.Left - this.Margin.Right - this.Padding.Left - this.Padding.Right;
            this.Height = height - this.Margin.Top - this.Margin.Bottom - this.Padding.Top - this.Padding.Bottom;
            lblName.BackColor = Color.Transparent;
            lblName.Text = _data.name;

            this.picBox.Margin = this.padding;
            this.picBox.SizeMode = PictureBoxSizeMode.Zoom;
            try
            {
                //释放占用资源
                if (this.picBox.Image != null)
                {
                    picBox.Image.Dispose();
                }
                if (File.Exists(_data.picurl))
                    picBox.Image = Image.FromFile(_data.picurl);
                else
                    TRACEBoard.Logger.Logger.Instance.Error("{0}的成果未能生成缩略图:{1}", _name, _data.picurl);
            }
            catch (Exception ex)
            {
                TRACEBoard.Logger.Logger.Instance.Error("显示预览图时出错:{0}", ex);
            }
        }

        /// <summary>
        /// Copied from SetContent's isInit; it gates picBox_Click.
        /// </summary>
        bool _supportClick = false;

        /// <summary>
        /// Members read from it: name, id, tbk (the file opened for preview), picurl (the
        /// thumbnail, also opened for subType 6 images) and subType.
        /// </summary>
        dynamic _data;
        string _name;

        public object Data
        {
            get { return _data; }
        }

        LessionPreviewType _type;

        #region IPreviewBox Members

        /// <summary>
        /// ObjectId and StudentId both take data.id. When multi-screen is supported, the
        /// picture-box mouse events go to the constructor callbacks and the method returns, so the
        /// click-to-primary-screen handler is added only when it isn't.
        /// </summary>
        public void SetContent(LessionPreviewType type, dynamic data, bool isInit)
        {
            _supportClick = isInit;
            _data = data;
            _type = type;
            _name = data.name;
            this.ObjectId = data.id;
            this.StudentId = data.id;

            //判断互动是否支持多屏
            if (ClassroomFacade.Instance.Lession.CheckSupportMultiScreen())
            {
                this.picBox.MouseDown += new MouseEventHandler(picBox_MouseDown);
                this.picBox.MouseUp += new MouseEventHandler(picBox_MouseUp);
                this.picBox.MouseMove += new MouseEventHandler(picBox_MouseMove);
                return;
            }
            else if (type == LessionPreviewType.Image)
            {
                try
                {
                    int subType = data.subType;
                }
                catch
                {
                }
            }

            this.picBox.Click += (p1, p2) =>
            {
                PreviewScreenIndex = ClassroomFacade.Instance.Preview.PrimaryScreenIndex;

            };
        }
        #endregion

        public event EventHandler<JsonDataArgs> BoxClick;
        public event EventHandler BoxDragging;

        /// <summary>
        /// The clone gets isInit true, so clicking it raises BoxClick, and it is sized to the given
        /// form.
        /// </summary>
        public IPreviewBox CloneBox(Form form)
        {
            var box = new ImagePreviewBox(false);
            box.SetContent(_type, _data, true);
            box.ReLayout(form.Width, form.Height);
            return box;
        }

        /// <summary>
        /// Equality uses only the control Name, the same value passed to preview pages and mouse-up
        /// callbacks.
        /// </summary>
        public bool Equals(IPreviewBox other)
        {
            if (other == null)
            {
                return false;
            }
            return this.Name.Equals(other.Name);
        }

        public DisplayTypes DisplayType
        {
            get { return DisplayTypes.Picture; }
        }

        public string ObjectId { get; set; }
        public string StudentId { get; set; }

        public bool IsPreviewShow
        {
            set { }
        }
        string IPreviewBox.Name { get => this.Name; set => this.Name = value; }

        void IPreviewBox.Show()
        {
            this.Show();
        }

        void IPreviewBox.Hide()
        {
            this.Hide();
        }

        public string StuName
        {
            get { return _name; }
        }

        /// <summary>
        /// Draws a one-pixel light gray line on every side of the picture box's client area each
        /// time the picture box paints.
        /// </summary>
        private void picBox_Paint(object sender, PaintEventArgs e)
        {
            ControlPaint.DrawBorder(e.Graphics, this.picBox.ClientRectangle, Color.LightGray, 1, ButtonBorderStyle.Solid, Color.LightGray, 1, ButtonBorderStyle.Solid, Color.LightGray, 1, ButtonBorderStyle.Solid, Color.LightGray, 1, ButtonBorderStyle.Solid);
        }

        /// <summary>
        /// 是否是多屏预览
        /// </summary>
        public bool IsMultiScreenPreview { get; set; }

        /// <summary>
        /// 预览图中的图片对象
        /// </summary>
        public System.Drawing.Image Img
        {
            // Returns the image held by picBox, which ReLayout disposes on its next call; a caller
            // shouldn't keep it past that.
            get { return picBox.Image; }
        }
    }
}
