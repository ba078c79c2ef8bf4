/*
 * A flat button drawn from three pictures: ImageNormal, ImageHover while the pointer is over it
 * and ImagePressed while it is held. State tells which one shows. With SupportLongPressClick a
 * press held longer than LongPressMilliseconds raises Click once, without waiting for the release.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TraceBoard.Models.Preview.Pages.Controls
{
    /// <summary>
    /// 按钮状态
    /// </summary>
    public enum ControlState
    {
        Normal,
        Hover,
        Pressed
    }

    public class ImageButton : Button
    {
        private const int LongPressMilliseconds = 800;

        private ControlState _state = ControlState.Normal;
        private Image _imageNormal;
        private readonly Timer _longPressTimer = new Timer();
        private bool _longPressClicked;

        public ImageButton()
        {
            _longPressTimer.Interval = LongPressMilliseconds;
            _longPressTimer.Tick += LongPressTimer_Tick;
        }

        public Image ImageNormal
        {
            get { return _imageNormal; }
            set
            {
                _imageNormal = value;
                if (_state == ControlState.Normal)
                {
                    this.Image = value;
                }
            }
        }

        public Image ImageHover { get; set; }

        public Image ImagePressed { get; set; }

        public bool SupportLongPressClick { get; set; }

        public ControlState State
        {
            get { return _state; }
            set
            {
                _state = value;
                Image image = _state == ControlState.Hover ? ImageHover : _state == ControlState.Pressed ? ImagePressed : ImageNormal;
                if (image != null)
                {
                    this.Image = image;
                }
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            State = ControlState.Hover;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _longPressTimer.Stop();
            State = ControlState.Normal;
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            State = ControlState.Pressed;
            _longPressClicked = false;
            if (SupportLongPressClick && e.Button == MouseButtons.Left)
            {
                _longPressTimer.Start();
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _longPressTimer.Stop();
            State = this.ClientRectangle.Contains(e.Location) ? ControlState.Hover : ControlState.Normal;
            base.OnMouseUp(e);
        }

        protected override void OnClick(EventArgs e)
        {
            // A press that already clicked by being held does not click again on release.
            if (_longPressClicked)
            {
                _longPressClicked = false;
                return;
            }
            base.OnClick(e);
        }

        private void LongPressTimer_Tick(object sender, EventArgs e)
        {
            _longPressTimer.Stop();
            base.OnClick(EventArgs.Empty);
            _longPressClicked = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _longPressTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
