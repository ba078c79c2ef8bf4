/*
 * A small tile showing one student's name, a count and a photo. AddStuInfo fills in the text, and
 * SetPhoto may replace the designer's default picture with a round crop of a file.
 */
using System.Windows.Forms;
using TraceBoard.Models.ClassModel.Utility;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects;

namespace TraceBoard.Models.Preview.Pages.Forms.V25
{
    public partial class PraiseStudent : UserControl
    {
        public string StuID { get; set; }

        public PraiseStudent()
        {
            InitializeComponent();
        }

        public void AddStuInfo(string stuname, int count)
        {
            lblName.Text = stuname;
            lblCount.Text = count.ToString();
        }

        public void SetPhoto(string imagepath)
        {
            // Only in HD class mode, and only when the file exists; otherwise the default photo
            // stays. The ellipse is cut over the whole image at its own size, so a square photo
            // becomes a circle.
            if (ClassConfig.Instance.ClassMode == ClassMode.HD && System.IO.File.Exists(imagepath))
            {
                var image = System.Drawing.Image.FromFile(imagepath);
                var headPhotoImage = TraceBoard.Models.ClassModel.Utility.Common.CutEllipseImage(image, new System.Drawing.Rectangle(0, 0, image.Width, image.Height), new System.Drawing.Size(image.Width, image.Height));
                picPhoto.Image = headPhotoImage;
            }
        }
    }
}
