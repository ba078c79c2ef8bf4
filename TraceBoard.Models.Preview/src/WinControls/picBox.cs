/*
 * The zoomable picture of the image view: Image is drawn centred at CurrentZoom times its own
 * size (DefaultZoom, 1, shows it as it is), and the control scrolls when the zoomed picture is
 * larger than it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WinControls
{
    public class picBox : ScrollableControl
    {
        private Image _image;
        private float _currentZoom = 1f;

        public picBox()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            this.AutoScroll = true;
        }

        /// <summary>
        /// 默认缩放比例
        /// </summary>
        [Browsable(false)]
        public float DefaultZoom
        {
            get { return 1f; }
        }

        /// <summary>
        /// 当前缩放比例
        /// </summary>
        [Browsable(false)]
        public float CurrentZoom
        {
            get { return _currentZoom; }
            set
            {
                if (value <= 0f) return;
                _currentZoom = value;
                UpdateScrollSize();
            }
        }

        public Image Image
        {
            get { return _image; }
            set
            {
                _image = value;
                UpdateScrollSize();
            }
        }

        private Size ZoomedSize
        {
            get { return new Size((int)(_image.Width * _currentZoom), (int)(_image.Height * _currentZoom)); }
        }

        private void UpdateScrollSize()
        {
            this.AutoScrollMinSize = _image == null ? Size.Empty : ZoomedSize;
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_image == null) return;
            Size size = ZoomedSize;
            // Centred while smaller than the control, otherwise placed by the scroll position.
            int x = size.Width < this.ClientSize.Width ? (this.ClientSize.Width - size.Width) / 2 : this.AutoScrollPosition.X;
            int y = size.Height < this.ClientSize.Height ? (this.ClientSize.Height - size.Height) / 2 : this.AutoScrollPosition.Y;
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            e.Graphics.DrawImage(_image, new Rectangle(new Point(x, y), size));
        }
    }
}
