/*
 * Shows a score dialog with an optional user photo, a message line and either a numeric score or a
 * row of five star icons. ShowScore places the photo, grows the form when it is too small, centres
 * the message and then picks the score display from ClassConfig.Instance.UIStyle. In star mode
 * ShowIconScore fills whole stars through the int overload of ShowRequestWithImage, then
 * overwrites the one box after them with a half, full or grey icon. The three score image fields
 * are shared state: ShowScore reloads them before each star drawing, so the icon set always
 * follows the current style.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TraceBoard.Models.Preview;
using TraceBoard.Models.Preview.Pages.Common;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Preview.Pages;
using TraceBoard.Models.Objects;
namespace TraceBoard.Models.Preview.Pages.Forms.V23
{
    public class ScoreForm23 : Form23Base
    {
        /// <summary>
        /// Icon set for the five star boxes; score_half stays null until ShowScore assigns a
        /// style-specific set.
        /// </summary>
        private Image score_full;
        private Image score_half;
        private Image score_grey;

        private IContainer components;

        private TraceLabel lblMessage;
        private TraceLabel lblScore;
        private Panel starPanel;
        private PictureBox pictureBox5;
        private PictureBox pictureBox4;
        private PictureBox pictureBox3;
        private PictureBox pictureBox2;
        private PictureBox pictureBox1;
        private PictureBox picPhoto;
        /// <summary>
        /// Vertical gap in pixels between the photo, the message and the star panel; also used to
        /// pad the form height in ShowScore.
        /// </summary>
        private int control_margin = 30;
        /// <summary>
        /// Y position of the photo and the base offset of the form height.
        /// </summary>
        private int top = 100;
        /// <summary>
        /// Photo edge length, since the photo is drawn square; ShowScore treats it as 0 when there
        /// is no user.
        /// </summary>
        private int photoHeight = 200;

        public ScoreForm23()
        {
            this.InitializeComponent();
            base.ShowInTaskbar = false;
            // Alpha 0 makes the star panel and the boxes see-through over the form's background
            // image.
            Color color = Color.FromArgb(0, 255, 255, 255);
            this.starPanel.BackColor = color;
            this.pictureBox1.BackColor = color;
            this.pictureBox2.BackColor = color;
            this.pictureBox3.BackColor = color;
            this.pictureBox4.BackColor = color;
            this.pictureBox5.BackColor = color;
            this.starPanel.BackColor = color;
            // The star panel and lblScore start hidden, and only ShowIconScore makes the panel
            // visible. In Score style the number is appended to the message instead.
            this.starPanel.Visible = false;
            this.lblScore.Visible = false;
            this.starPanel.BringToFront();
            base.IsDisplayCloseButton = false;
            base.IsDisplay23CloseButton = true;
            this.score_full = PreviewResource.star_orange_new;
            this.score_grey = PreviewResource.star_white_new;
        }

        public void ShowScore(string message, int score)
        {
            this.ShowScore(message, score, null);
        }

        public void ShowScore(string message, int score, User user)
        {
            this.lblMessage.Text = message;
            // Local copy so a missing user can count as zero height without changing the field.
            int photoHeight = this.photoHeight;
            if (user != null)
            {
                // The previous photo is disposed only after the new one is assigned, so the box
                // never shows a disposed image.
                Image oldPhoto = this.picPhoto.Image;
                this.picPhoto.Image = this.GetUserPhoto(user);
                if (oldPhoto != null)
                {
                    oldPhoto.Dispose();
                }
                this.picPhoto.SizeMode = PictureBoxSizeMode.Zoom;
                this.picPhoto.Width = this.photoHeight;
                this.picPhoto.Height = this.photoHeight;
                this.picPhoto.Top = this.top;
                this.picPhoto.Left = (this.Width - this.picPhoto.Width) / 2;
                this.picPhoto.Show();
            }
            else
            {
                photoHeight = 0;
                this.picPhoto.Hide();
            }
            // Grows only, never shrinks. The test uses four margins but the new height adds five,
            // leaving one margin of slack. With no photo, a 24px label, a 76px panel and top 100:
            // 24 + 76 + 120 + 100 = 320, so a shorter form becomes 350.
            if (this.Height < photoHeight + this.lblMessage.Height + this.starPanel.Height + (this.control_margin * 4) + this.top)
            {
                this.Height = photoHeight + this.lblMessage.Height + this.starPanel.Height + (this.control_margin * 5) + this.top;
            }
            if (this.Width < this.lblMessage.Width)
            {
                this.Width = this.lblMessage.Width + 100;
            }
            this.lblMessage.Left = (this.Width - this.lblMessage.Width) / 2;
            // Positioned from picPhoto's bounds whether or not the photo is visible.
            this.lblMessage.Top = this.picPhoto.Top + this.picPhoto.Height + this.control_margin;
            switch (ClassConfig.Instance.UIStyle)
            {
                case UIStyle.Score:
                    this.ShowPureScore(score);
                    break;

                case UIStyle.Star:
                    this.score_full = PreviewResource.star_full;
                    this.score_grey = PreviewResource.star_grey;
                    this.score_half = PreviewResource.star_half;
                    this.ShowIconScore(score);
                    break;

                default:
                    this.score_full = PreviewResource.star_orange_new;
                    this.score_grey = PreviewResource.star_white_new;
                    this.score_half = PreviewResource.star_1_2;
                    this.ShowIconScore(score);
                    break;
            }
            // The form is shown only after layout and icons are set, so it never appears
            // half-built.
            base.Show();
            this.BringToFront();
        }

        private Image GetUserPhoto(User u)
        {
            Image defaultImage = null;
            // Image.FromFile keeps the file open until the image is disposed. A failed load, such
            // as a missing or unreadable file, falls back to the gender default.
            if (u.HasPhoto)
            {
                try
                {
                    if (defaultImage != null)
                    {
                        defaultImage.Dispose();
                    }
                    defaultImage = Image.FromFile(u.PhotoLocalPath);
                }
                catch (Exception)
                {
                    defaultImage = this.GetDefaultImage((GenderType)u.Gender);
                }
            }
            else
            {
                defaultImage = this.GetDefaultImage((GenderType)u.Gender);
            }
            return defaultImage;
        }

        /// <summary>
        /// Routes to the numeric or icon display from the current style, without reloading the icon
        /// set.
        /// </summary>
        private void ShowRequestWithImage(string str, int mark)
        {
            if (ClassConfig.Instance.UIStyle != UIStyle.Score)
            {
                this.ShowIconScore(mark);
            }
            else
            {
                this.ShowPureScore(mark);
            }
        }

        private void ShowPureScore(double mark)
        {
            // The score is appended directly to whatever message text ShowScore set; an int 85
            // becomes "85" with no decimals.
            this.lblMessage.Text = this.lblMessage.Text + mark.ToString();
        }

        private void ShowIconScore(int score)
        {
            // Twenty points per star. Score 70 gives 3.5 stars, so 3 full stars, and fraction 0.5
            // puts the half icon in box 4. Score 95 gives 4.75, so the full icon goes in box 5.
            double stars = score / 20.0;
            int fullStars = (int)stars;
            double fraction = stars - fullStars;
            // Scores above 100 are capped at five full stars with no partial star. For exactly 100
            // the fraction is 0 and fullStars + 1 is 6, which matches no case, so nothing is
            // overwritten.
            if (fullStars > 5)
            {
                fullStars = 5;
                fraction = 0.0;
            }
            this.ShowRequestWithImage(fullStars);
            Image image = null;
            // A fraction of up to one half shows a half star and anything larger rounds up to a
            // full star. A zero fraction writes grey into a box that is already grey.
            if ((fraction != 0.0) && (fraction <= 0.5))
            {
                image = this.score_half;
            }
            else if ((fraction != 0.0) && (fraction > 0.5))
            {
                image = this.score_full;
            }
            else
            {
                image = this.score_grey;
            }
            switch (++fullStars)
            {
                case 1:
                    this.pictureBox1.Image = image;
                    break;

                case 2:
                    this.pictureBox2.Image = image;
                    break;

                case 3:
                    this.pictureBox3.Image = image;
                    break;

                case 4:
                    this.pictureBox4.Image = image;
                    break;

                case 5:
                    this.pictureBox5.Image = image;
                    break;
            }
            // The panel is centred horizontally and placed one margin below the message.
            this.starPanel.Left = (this.Width - this.starPanel.Width) / 2;
            this.starPanel.Top = (this.lblMessage.Top + this.lblMessage.Height) + this.control_margin;
            this.starPanel.Visible = true;
        }

        /// <summary>
        /// Sets every one of the five boxes for counts 0 to 5, so icons from an earlier score never
        /// remain. Any other value leaves the boxes unchanged.
        /// </summary>
        private void ShowRequestWithImage(int mark)
        {
            switch (mark)
            {
                case 0:
                    this.pictureBox1.Image = this.score_grey;
                    this.pictureBox2.Image = this.score_grey;
                    this.pictureBox3.Image = this.score_grey;
                    this.pictureBox4.Image = this.score_grey;
                    this.pictureBox5.Image = this.score_grey;
                    return;

                case 1:
                    this.pictureBox1.Image = this.score_full;
                    this.pictureBox2.Image = this.score_grey;
                    this.pictureBox3.Image = this.score_grey;
                    this.pictureBox4.Image = this.score_grey;
                    this.pictureBox5.Image = this.score_grey;
                    return;

                case 2:
                    this.pictureBox1.Image = this.score_full;
                    this.pictureBox2.Image = this.score_full;
                    this.pictureBox3.Image = this.score_grey;
                    this.pictureBox4.Image = this.score_grey;
                    this.pictureBox5.Image = this.score_grey;
                    return;

                case 3:
                    this.pictureBox1.Image = this.score_full;
                    this.pictureBox2.Image = this.score_full;
                    this.pictureBox3.Image = this.score_full;
                    this.pictureBox4.Image = this.score_grey;
                    this.pictureBox5.Image = this.score_grey;
                    return;

                case 4:
                    this.pictureBox1.Image = this.score_full;
                    this.pictureBox2.Image = this.score_full;
                    this.pictureBox3.Image = this.score_full;
                    this.pictureBox4.Image = this.score_full;
                    this.pictureBox5.Image = this.score_grey;
                    return;

                case 5:
                    this.pictureBox1.Image = this.score_full;
                    this.pictureBox2.Image = this.score_full;
                    this.pictureBox3.Image = this.score_full;
                    this.pictureBox4.Image = this.score_full;
                    this.pictureBox5.Image = this.score_full;
                    return;
            }
        }

        private Image GetDefaultImage(GenderType gender)
        {
            // Only GenderType.Female gets the girl image; every other value gets the boy image.
            Image girl_big = PreviewResource.girl_big;
            if (gender != GenderType.Female)
            {
                girl_big = PreviewResource.boy_big;
            }
            return girl_big;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: star boxes are 45 by 48 and stretch their icon. The starting positions
        /// of the photo, message and panel are replaced by ShowScore at run time.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ScoreForm23));
            this.lblMessage = new TraceLabel(this.components);
            this.lblScore = new TraceLabel(this.components);
            this.starPanel = new Panel();
            this.pictureBox5 = new PictureBox();
            this.pictureBox4 = new PictureBox();
            this.pictureBox3 = new PictureBox();
            this.pictureBox2 = new PictureBox();
            this.pictureBox1 = new PictureBox();
            this.picPhoto = new PictureBox();
            this.starPanel.SuspendLayout();
            ((ISupportInitialize)this.pictureBox5).BeginInit();
            ((ISupportInitialize)this.pictureBox4).BeginInit();
            ((ISupportInitialize)this.pictureBox3).BeginInit();
            ((ISupportInitialize)this.pictureBox2).BeginInit();
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            ((ISupportInitialize)this.picPhoto).BeginInit();
            base.SuspendLayout();
            this.lblMessage.AutoSize = true;
            this.lblMessage.BackColor = Color.Transparent;
            this.lblMessage.Font = new Font("黑体", 18f);
            this.lblMessage.Location = new Point(90, 0x6a);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(0x5e, 0x18);
            this.lblMessage.TabIndex = 2;
            this.lblMessage.Text = "message";
            this.lblScore.AutoSize = true;
            this.lblScore.BackColor = Color.Transparent;
            this.lblScore.Font = new Font("黑体", 50f);
            this.lblScore.Location = new Point(0xce, 0x81);
            this.lblScore.Name = "lblScore";
            this.lblScore.Size = new Size(0x61, 0x43);
            this.lblScore.TabIndex = 3;
            this.lblScore.Text = "10";
            this.starPanel.Controls.Add(this.pictureBox5);
            this.starPanel.Controls.Add(this.pictureBox4);
            this.starPanel.Controls.Add(this.pictureBox3);
            this.starPanel.Controls.Add(this.pictureBox2);
            this.starPanel.Controls.Add(this.pictureBox1);
            this.starPanel.Location = new Point(0x89, 0xbd);
            this.starPanel.Margin = new Padding(2);
            this.starPanel.Name = "starPanel";
            this.starPanel.Size = new Size(0x114, 0x4c);
            this.starPanel.TabIndex = 4;
            this.pictureBox5.Location = new Point(0xe4, 15);
            this.pictureBox5.Margin = new Padding(2);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new Size(0x2d, 0x30);
            this.pictureBox5.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox5.TabIndex = 6;
            this.pictureBox5.TabStop = false;
            this.pictureBox4.Location = new Point(170, 15);
            this.pictureBox4.Margin = new Padding(2);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new Size(0x2d, 0x30);
            this.pictureBox4.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox4.TabIndex = 5;
            this.pictureBox4.TabStop = false;
            this.pictureBox3.Location = new Point(0x73, 15);
            this.pictureBox3.Margin = new Padding(2);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new Size(0x2d, 0x30);
            this.pictureBox3.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox3.TabIndex = 4;
            this.pictureBox3.TabStop = false;
            this.pictureBox2.Location = new Point(60, 15);
            this.pictureBox2.Margin = new Padding(2);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(0x2d, 0x30);
            this.pictureBox2.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabIndex = 3;
            this.pictureBox2.TabStop = false;
            this.pictureBox1.Location = new Point(2, 15);
            this.pictureBox1.Margin = new Padding(2);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(0x2d, 0x30);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            this.picPhoto.Location = new Point(0xda, 0x24);
            this.picPhoto.Name = "picPhoto";
            this.picPhoto.Size = new Size(0x4d, 0x41);
            this.picPhoto.TabIndex = 5;
            this.picPhoto.TabStop = false;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = resources.GetObject("$this.BackgroundImage") as Image;
            base.ClientSize = new Size(0x210, 0x17e);
            base.Controls.Add(this.picPhoto);
            base.Controls.Add(this.starPanel);
            base.Controls.Add(this.lblScore);
            base.Controls.Add(this.lblMessage);
            base.Name = "ScoreForm23";
            this.Text = "ScoreForm23";
            base.Controls.SetChildIndex(this.lblMessage, 0);
            base.Controls.SetChildIndex(this.lblScore, 0);
            base.Controls.SetChildIndex(this.starPanel, 0);
            base.Controls.SetChildIndex(this.picPhoto, 0);
            this.starPanel.ResumeLayout(false);
            ((ISupportInitialize)this.pictureBox5).EndInit();
            ((ISupportInitialize)this.pictureBox4).EndInit();
            ((ISupportInitialize)this.pictureBox3).EndInit();
            ((ISupportInitialize)this.pictureBox2).EndInit();
            ((ISupportInitialize)this.pictureBox1).EndInit();
            ((ISupportInitialize)this.picPhoto).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
