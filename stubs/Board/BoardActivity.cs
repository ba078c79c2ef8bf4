/*
 * Stand-in for the whiteboard host of the teacher's PC (ClassroomFacade's boardactivity), which
 * does not run here: it keeps the tool the teacher picked (mouse, chalk, eraser, curtain,
 * spotlight ...) and the window put full screen, moves the pointer to the spot the pad touched,
 * and captures the screen (CopyFromScreen) as a bitmap or a JPEG of the quality asked for.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TraceBoard.Models;
using TraceBoard.Models.Activities;

namespace Board
{
    public class BoardActivity : IBoardActivity
    {
        public IServiceHost Host { get; set; }

        /// <summary>
        /// The tool in use (Mouse at start).
        /// </summary>
        public BoardActions CurrentTool { get; private set; } = BoardActions.Mouse;

        /// <summary>
        /// The window last put full screen.
        /// </summary>
        public IntPtr FullScreenHandle { get; private set; }

        public void FullScreen(IntPtr handle)
        {
            FullScreenHandle = handle;
        }

        public bool DoBoardActions(BoardActions boardActions)
        {
            CurrentTool = boardActions;
            return true;
        }

        public bool OpenTools(BoardActions boardActions)
        {
            CurrentTool = boardActions;
            return true;
        }

        /// <summary>
        /// (rx, ry) on the pad's rwidth x rheight area, moved to the same spot of the primary screen.
        /// </summary>
        public bool DoMouseOperation(int rwidth, int rheight, int rx, int ry, int rtype)
        {
            if (rwidth <= 0 || rheight <= 0)
                return false;
            Rectangle bounds = Screen.PrimaryScreen.Bounds;
            Cursor.Position = new Point(bounds.X + rx * bounds.Width / rwidth, bounds.Y + ry * bounds.Height / rheight);
            return true;
        }

        public bool DoMouseClick()
        {
            return false;
        }

        public Bitmap CaptureDesktop(int quality = 100)
        {
            Rectangle bounds = Screen.PrimaryScreen.Bounds;
            var bitmap = new Bitmap(bounds.Width, bounds.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
            }
            return bitmap;
        }

        public MemoryStream Capture(int quality = 100)
        {
            var stream = new MemoryStream();
            using (Bitmap bitmap = CaptureDesktop(quality))
            {
                ImageCodecInfo jpeg = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
                var parameters = new EncoderParameters(1);
                parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
                bitmap.Save(stream, jpeg, parameters);
            }
            stream.Position = 0;
            return stream;
        }
    }
}
