/*
 * Draws a label whose content is a mixed list of strings, chars and bitmaps, wrapped into rows to
 * fit the control's width. Assigning ObjContent splits long strings by character count, walks the
 * items to find each row's height, stores those heights in rowHeight, and sets the control height.
 * OnPaint repeats the same left-to-right walk over the stored items and uses rowHeight to find
 * each row's top and to centre items vertically. The row dictionary is only valid for the width
 * the setter saw, because the paint wrap test reads the current Width.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace TraceBoard.UI
{
    /// <summary>
    /// 文字图片label
    /// </summary>
    public class TraceImageLabel : System.Windows.Forms.Label
    {
        /// <summary>
        /// Height of each row by index, written by the setter and read by OnPaint for every row it
        /// wraps into.
        /// </summary>
        private Dictionary<int, int> rowHeight = new Dictionary<int, int>();
        /// <summary>
        /// The list to draw. Once set with items, it is the split list built in the setter, not the
        /// caller's instance.
        /// </summary>
        private List<object> objContent = new List<object>();

        public TraceImageLabel()
        {
            // Painting everything into a back buffer during WM_PAINT avoids a separate erase step,
            // and ResizeRedraw invalidates the whole control on every resize.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            // A pixel-unit font gives Font.Size 21, which is how far a lone space advances.
            this.Font = new System.Drawing.Font("Times New Roman", 21, FontStyle.Regular, GraphicsUnit.Pixel);
            this.BackColor = System.Drawing.Color.Transparent;
        }

        /// <summary>
        /// OnPaint事件响应
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // An empty list leaves only the base label painting.
            if (objContent.Count <= 0)
            {
                return;
            }
            // Unlike the button controls, drawing here starts at the left edge, and every wrapped
            // row restarts at 0.
            int x = 0;
            int rowIndex = 0;
            int yOffset = 0;
            foreach (var item in objContent)
            {
                if (item is string)
                {
                    string str = item.ToString();
                    // An item wider than the remaining room goes to the next measured row, and
                    // yOffset grows by that row's height plus a 3-pixel gap.
                    if (x + (int)e.Graphics.MeasureString(str, this.Font).Width > this.Width && rowHeight.ContainsKey(rowIndex + 1))
                    {
                        yOffset += rowHeight[rowIndex] + 3;
                        rowIndex++;
                        x = 0;
                    }
                    // The text is centred with no extra margin. A 32-pixel row and a 24-pixel font
                    // give y = (32 - 24) / 2 = 4, plus yOffset.
                    using (SolidBrush brush = new SolidBrush(this.ForeColor))
                    {
                        e.Graphics.DrawString(str, this.Font, brush, x, (rowHeight[rowIndex] - this.Font.Height) / 2 + yOffset);
                    }
                    // A lone space advances by Font.Size, not its measured width. The setter uses
                    // the same rule, so the rows found there line up with the rows drawn here.
                    if (str == " ")
                    {
                        x += (int)this.Font.Size;
                    }
                    else
                    {
                        x += (int)e.Graphics.MeasureString(str, this.Font).Width;
                    }
                }
                else if (item is Bitmap)
                {
                    Bitmap img = item as Bitmap;
                    if (img != null)
                    {
                        // Images wrap on the same rule as text, by pixel width.
                        if (x + img.Width > this.Width && rowHeight.ContainsKey(rowIndex + 1))
                        {
                            yOffset += rowHeight[rowIndex] + 3;
                            rowIndex++;
                            x = 0;
                        }
                        // The image is drawn unscaled and centred in the row the same way as text.
                        e.Graphics.DrawImage(img, x, (rowHeight[rowIndex] - img.Height) / 2 + yOffset, img.Width, img.Height);
                        x += img.Width;
                    }
                }
            }
        }

        private SizeF MeasureText(string str)
        {
            using (Graphics g = this.CreateGraphics())
            {
                return g.MeasureString(str, this.Font);
            }
        }

        /// <summary>
        ///     设置RadioButton的文本及图片
        /// </summary>
        [Browsable(true)]
        [Category("RadionButton的内容")]
        [Description("设置显示的文本和图片")]
        public List<object> ObjContent
        {
            get { return objContent; }
            set
            {
                objContent = value;
                // An empty list skips layout, keeps the old row heights and size, and just
                // repaints.
                if (objContent.Count > 0)
                {
                    rowHeight.Clear();

                    // AutoSize off keeps the height set below, and the empty Text stops the base
                    // label drawing a caption.
                    this.AutoSize = false;
                    this.Text = string.Empty;
                    int x = 0;
                    int height = 0;
                    int index = 0;
                    // Row 0 begins at height 0 and takes the height of its tallest item.
                    rowHeight[0] = height;

                    List<object> newObjContent = new List<object>();

                    foreach (var item in objContent)
                    {
                        // A char is turned into a one-character string. Items that are neither
                        // text nor bitmap are dropped.
                        if (item is string || item is char)
                        {
                            string str = item.ToString();
                            int strWidth = (int)MeasureText(str).Width;
                            // 20 pixels of the width are held back when deciding whether a string
                            // needs splitting.
                            int totalWidth = this.Width - 20;
                            if (strWidth > totalWidth)
                            {
                                int firstCharWidth = (int)MeasureText("一").Width;
                                // The characters per piece come from one reference character's
                                // width. For example, 180 / 21 gives 8.
                                int rowCharCount = Math.Max(1, totalWidth / firstCharWidth);
                                // The piece count here comes from the character count, rounded up.
                                // For example, a 20-character string at 8 per piece has remainder
                                // 4, so 20 / 8 + 1 = 3 pieces.
                                int rowCount = str.Length % rowCharCount == 0 ? str.Length / rowCharCount : (str.Length / rowCharCount + 1);
                                // The pieces take 8, 8 and the remaining 4 characters, because the
                                // last piece takes whatever is left.
                                for (int i = 0; i < rowCount; i++)
                                {
                                    if (i == rowCount - 1)
                                    {
                                        newObjContent.Add(str.Substring(i * rowCharCount));
                                    }
                                    else
                                    {
                                        newObjContent.Add(str.Substring(i * rowCharCount, rowCharCount));
                                    }
                                }
                            }
                            else
                            {
                                newObjContent.Add(str);
                            }
                        }
                        else if (item is Bitmap)
                        {
                            Bitmap img = item as Bitmap;
                            if (img == null)
                            {
                                return;
                            }
                            newObjContent.Add(img);
                        }
                    }
                    // The getter now returns the split list.
                    objContent = newObjContent;

                    int maxWidth = this.Width;

                    foreach (var item in objContent)
                    {
                        if (item is string)
                        {
                            string str = item.ToString();
                            int singleRowHeight = (int)MeasureText(str).Height;
                            // This is the same wrap test as OnPaint, and a new row starts at this
                            // item's height. Every row's x begins at 0.
                            if (x + (int)MeasureText(str).Width > this.Width)
                            {
                                index++;
                                x = 0;
                                rowHeight[index] = singleRowHeight;
                            }
                            // A row grows to its tallest item.
                            if (singleRowHeight > rowHeight[index])
                            {
                                rowHeight[index] = singleRowHeight;
                            }
                            if (maxWidth < (int)MeasureText(str).Width)
                            {
                                maxWidth = (int)MeasureText(str).Width;
                            }
                            if (str == " ")
                            {
                                x += (int)this.Font.Size;
                            }
                            else
                            {
                                x += (int)MeasureText(str).Width;
                            }
                        }
                        else if (item is Bitmap)
                        {
                            Bitmap img = item as Bitmap;
                            if (img == null)
                            {
                                return;
                            }
                            if (x + img.Width > this.Width)
                            {
                                index++;
                                x = 0;
                                rowHeight[index] = img.Height;
                            }
                            if (img.Height > rowHeight[index])
                            {
                                rowHeight[index] = img.Height;
                            }
                            if (maxWidth < img.Width)
                            {
                                maxWidth = img.Width;
                            }
                            x += img.Width;
                        }
                    }
                    // Row heights are summed. For example, 32 + 32 + 24 = 88.
                    foreach (var item in rowHeight)
                    {
                        height += item.Value;
                    }
                    // One or two rows get 20 extra pixels of height, and three or more get 30. So
                    // 88 over three rows gives 118.
                    if (rowHeight.Count <= 2)
                    {
                        this.Size = new System.Drawing.Size(this.Width, height + 20);
                    }
                    else
                    {
                        this.Size = new System.Drawing.Size(this.Width, height + 30);
                    }
                }
                // Repaints after every assignment, including an empty list.
                this.Invalidate();
            }
        }
    }
}
