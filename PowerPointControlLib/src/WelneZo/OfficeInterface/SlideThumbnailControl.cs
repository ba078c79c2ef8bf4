/*
 * Draws one slide thumbnail tile: a one-sixth-scale copy of the slide image, a page number below
 * it, a check mark while selected, and a ring frame whose colours depend on hover and selection.
 * The constructor scales the source image, takes ownership of it and sizes the control from the
 * scaled image plus fixed padding. Mouse enter and leave set State, a click toggles Selected, and
 * each of these setters invalidates the control so that OnPaint redraws it from those two values.
 * Colours, pens, padding and the check-mark image are static and shared by every tile.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using FenmeNo;
using FenmeNo.Logger;
using System.Reflection;
namespace WelneZo.OfficeInterface
{
    public class SlideThumbnailControl : Control
    {
        /// <summary>
        /// Holds the one-sixth-scale 32-bit ARGB copy made in the constructor; the Thumbnail setter
        /// stores a new image as given, without rescaling it.
        /// </summary>
        private Image thumbnail = null;

        private bool selected = false;
        public UpdateSummary UpdateSummary;
        private static Image ImageFlag { get; set; }
        /// <summary>
        /// The number drawn right-aligned in the page-number strip under the frame.
        /// </summary>
        public int ID { get; set; }

        public Image Thumbnail
        {
            get
            {
                return thumbnail;
            }
            set
            {
                if (thumbnail != null && thumbnail != value)
                {
                    thumbnail.Dispose();
                }
                thumbnail = value;
                // Refresh repaints at once, while Selected and State only invalidate and wait for
                // the next paint.
                this.Refresh();
            }
        }

        public bool Selected
        {
            get
            {
                return selected;
            }

            set
            {
                selected = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Row 0 is used while hovered and row 1 while selected and not hovered; the six colours go
        /// from the outermost to the innermost 1-pixel ring drawn by OnPaint.
        /// </summary>
        private static Color[,] FrameColor { get; set; }
        private static Padding FramePadding { get; set; }
        /// <summary>
        /// Index 0 draws the thumbnail border when hovered or unselected, and index 1 when selected
        /// and not hovered.
        /// </summary>
        private static Pen[] PenThumbnailFrame { get; set; }

        private static int PageNumberHeight { get; set; }
        private static int Radio { get; set; }

        /// <summary>
        /// Runs once, before the first tile is created, so the check-mark image is loaded from the
        /// embedded resource only once and shared by all tiles.
        /// </summary>
        static SlideThumbnailControl()
        {
            PageNumberHeight = 12;
            Radio = 6;

            PenThumbnailFrame = new Pen[2] { new Pen(Color.FromArgb(148, 101, 62), 1), 
                new Pen(Color.FromArgb(41, 57, 85), 1)};
            FramePadding = new Padding(6);
            FrameColor = new Color[2, 6] { { Color.FromArgb(242, 149, 54), Color.FromArgb(251, 232, 213),
                Color.FromArgb(250, 227, 185), Color.FromArgb(248, 220, 172), 
                Color.FromArgb(242, 209, 155), Color.FromArgb(233, 197, 140) },
                { Color.FromArgb(123, 106, 66),Color.FromArgb(199, 175, 160),
                Color.FromArgb(213, 136, 27), Color.FromArgb(178, 126, 83),
                Color.FromArgb(164, 115, 75), Color.FromArgb(149, 104, 67) } };
            ImageFlag = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("PowerPointControlLib.OK32x32.png"));
        }

        /// <summary>
        /// Set up in the constructor as right-aligned, vertically centred, single-line text with an
        /// ellipsis when it does not fit.
        /// </summary>
        private StringFormat StringFormat = new StringFormat();
        private System.Drawing.Brush BrushText = new System.Drawing.SolidBrush(System.Drawing.Color.Black);

        public SlideThumbnailControl(Image srcThumbnail, int id)
        {
            // A null source is rejected before any style or size is set up.
            if (srcThumbnail == null)
            {
                throw new ArgumentNullException();
            }

            // User painting with double buffering; ResizeRedraw repaints the whole control on
            // every resize instead of only the newly exposed area.
            SetStyle(ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw
                | ControlStyles.SupportsTransparentBackColor
                | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Opaque, false);
            UpdateStyles();

            this.BackColor = Color.Transparent;
            this.Font = new System.Drawing.Font("微软雅黑", 9, FontStyle.Regular);//en-us: Microsoft YaHei
            StringFormat.Alignment = StringAlignment.Far;
            StringFormat.FormatFlags = System.Drawing.StringFormatFlags.NoWrap;
            StringFormat.LineAlignment = StringAlignment.Center;
            StringFormat.Trimming = StringTrimming.EllipsisCharacter;
            Selected = false;
            ID = id;
            PenPaddingRegion = new Pen(Color.Silver, 1);
            this.BackColor = Color.FromArgb(224, 224, 224);
            // Integer division: a 960x540 source gives a 160x90 thumbnail; a source narrower or
            // shorter than 6 pixels gives a zero size, which the Bitmap constructor rejects with
            // an exception.
            thumbnail = new Bitmap(srcThumbnail.Width / 6, srcThumbnail.Height / 6, PixelFormat.Format32bppArgb);
            Graphics grp = Graphics.FromImage(thumbnail);
            grp.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            grp.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            grp.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            grp.Clear(Color.Transparent);
            Rectangle rectSource = new Rectangle(0, 0, srcThumbnail.Width, srcThumbnail.Height);
            Rectangle rectDes = new Rectangle(0, 0, thumbnail.Width, thumbnail.Height);
            grp.DrawImage(srcThumbnail, rectDes, rectSource, GraphicsUnit.Pixel);
            grp.Dispose();
            // The caller's image is disposed here, so it must not be used after being passed in.
            srcThumbnail.Dispose();
            srcThumbnail = null;
            // For a 160x90 thumbnail the size is 160+6+6+2 = 174 by 90+6+6+2+12+3 = 119: a 1-pixel
            // margin on each side, the padding, and a 15-pixel strip for the page number.
            this.Size = new Size(Thumbnail.Width + FramePadding.Left + FramePadding.Right + 2,
                thumbnail.Height + FramePadding.Top + FramePadding.Bottom + 2 + PageNumberHeight + 3);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && thumbnail != null)
            {
                thumbnail.Dispose();
                thumbnail = null;
                PenPaddingRegion.Dispose();
                PenPaddingRegion = null;
                this.Font.Dispose();
                BrushText.Dispose();
                StringFormat.Dispose();
            }
            base.Dispose(disposing);
        }

        public Rectangle FocusBound
        {
            get
            {
                // For a 174x119 tile this is (1, 1, 172, 102), the area shared by the frame rings
                // and the thumbnail.
                return new Rectangle(1, 1, this.Width - 2, this.Height - 2 - PageNumberHeight - 3);
            }
        }

        public Rectangle TextBound
        {
            get
            {
                // For a 174x119 tile the text box starts at y = 119-1-12+3 = 109 and is 163 wide,
                // so the right-aligned number ends before the right padding.
                return new Rectangle(1, this.Height - 1 - PageNumberHeight + 3,
                               this.Width - 2 - FramePadding.Right - 3, PageNumberHeight);
            }
        }

        private Pen PenPaddingRegion { get; set; }

        private ControlState state;
        public ControlState State
        {
            get
            {
                return this.state;
            }
            set
            {
                this.state = value;
                this.Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                Graphics rr = e.Graphics;
                rr.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                rr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                rr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                rr.Clear(this.BackColor);
                Rectangle regionIn = this.FocusBound;
                // Hover takes precedence over selection: a hovered tile always uses the hover
                // colours, selected or not.
                if (this.State == ControlState.Hover
                    || (this.State == ControlState.Normal && this.Selected))
                {
                    int frColorOrient = (this.State == ControlState.Hover) ? 0 : 1;
                    // Each pass draws one ring and then shrinks the rectangle by one pixel per
                    // side; six passes turn 172x102 at (1,1) into 160x90 at (7,7), exactly the
                    // thumbnail.
                    for (int i = 0; i < 6; i++)
                    {
                        PenPaddingRegion.Color = FrameColor[frColorOrient, i];
                        rr.DrawRectangle(PenPaddingRegion, regionIn);
                        regionIn.Inflate(-1, -1);
                    }
                }
                else
                {
                    // With no rings the rectangle is inset by the same 6 pixels, so the thumbnail
                    // stays in place when the state changes.
                    regionIn.Inflate(-FramePadding.Left, -FramePadding.Top);
                }
                rr.DrawImage(Thumbnail, regionIn.Left, regionIn.Top);

            

                int colorOrie = 0;
                if (this.State == ControlState.Normal && this.Selected)
                {
                    colorOrie = 1;
                }
                rr.DrawRectangle(PenThumbnailFrame[colorOrie], regionIn);
                rr.DrawString(this.ID.ToString(), this.Font, BrushText, this.TextBound, StringFormat);

                if (Selected)
                {
                    // A 32x32 area, 2 pixels in from the top and right edges, drawn whenever
                    // Selected is true, whether hovered or not.
                    Rectangle regionImageFlag = new Rectangle(this.Width - 2 - 32, 2, 32, 32);
                    rr.DrawImage(ImageFlag, regionImageFlag, new Rectangle(0, 0, 32, 32), GraphicsUnit.Pixel);
                }
            }
            catch (Exception ex)
            {
                // Any drawing error is logged and swallowed, so the tile may stay partly drawn
                // instead of the exception leaving the paint handler.
                TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace, "SlideThumbnailControl,protected override void OnPaint(PaintEventArgs e)", "493", false, false);
            }
        }
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            this.State = ControlState.Hover;
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.State = ControlState.Normal;
        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // Each click flips the selection, so two clicks return the tile to its previous state.
            Selected = !Selected;
        }
    }
}
