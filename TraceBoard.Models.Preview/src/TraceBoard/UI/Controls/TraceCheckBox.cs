/*
 * Draws a check box whose caption is a list of strings, chars and bitmaps, placed left to right
 * and wrapped into rows. ObjContent and a new width do the layout. It cuts strings wider than the
 * control into pieces, records each row's height in rowHeight, and resizes the control to the
 * summed heights plus a margin. OnPaint then walks the stored list with the same wrap test and
 * reads rowHeight by row index to centre each item. Both passes share objContent and rowHeight, so
 * a change to the wrap rule in one pass has to be matched in the other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TraceBoard.UI.Controls
{
    /// <summary>
    /// 文字图片checkbox
    /// </summary>
    public class TraceCheckBox : CheckBox
    {
        /// <summary>
        /// Pixel height of each row, keyed by row index from 0. The setter fills it for the width
        /// at that moment, and OnPaint looks up every row index it wraps into.
        /// </summary>
        private Dictionary<int, int> rowHeight = new Dictionary<int, int>();
        /// <summary>
        /// Items drawn in order. After the setter runs, this holds the split pieces rather than the
        /// caller's list.
        /// </summary>
        private List<object> objContent = new List<object>();
        /// <summary>
        /// The width the setter last laid the rows out at.
        /// </summary>
        private int layoutWidth;

        public TraceCheckBox()
        {
            // Painting everything inside WM_PAINT into a back buffer avoids a separate background
            // erase, and ResizeRedraw repaints the whole control on every size change.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            // Because the font is in pixel units, Font.Size is 21 pixels, and that is how far a
            // lone space moves x in both passes.
            this.Font = new System.Drawing.Font("Times New Roman", 21, FontStyle.Regular, GraphicsUnit.Pixel);
            this.BackColor = System.Drawing.Color.Transparent;
        }

        private int RowHeightAt(int index)
        {
            int value;
            return rowHeight.TryGetValue(index, out value) ? value : this.Font.Height;
        }

        private SizeF MeasureText(string text)
        {
            using (Graphics g = this.CreateGraphics())
            {
                return g.MeasureString(text, this.Font);
            }
        }

        /// <summary>
        /// Rows wrap at the width, so a new width lays the items out again, as OnPaint will wrap
        /// them.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (objContent.Count > 0 && this.Width != layoutWidth)
            {
                ObjContent = objContent;
            }
        }

        /// <summary>
        /// OnPaint事件响应
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // With no items, only the base check box painting happens.
            if (objContent.Count <= 0)
            {
                return;
            }
            // Each row starts 10 pixels from the left edge, and each wrap resets x to 10.
            int x = 10;
            int rowIndex = 0;
            int yOffset = 0;

            foreach (var item in objContent)
            {
                int yCorrect = 10;
                // Five or more rows use a 35-pixel margin instead of 10, the same value the setter
                // adds to the control height.
                if (rowHeight.Count >= 5)
                {
                    yCorrect = 35;
                }
                if (item is string)
                {
                    string str = item.ToString();
                    // An item that would run past the right edge starts a new row, and yOffset
                    // moves down by the finished row's height plus a 3-pixel gap.
                    if (x + (int)e.Graphics.MeasureString(str, this.Font).Width > this.Width)
                    {
                        yOffset += RowHeightAt(rowIndex) + 3;
                        rowIndex++;
                        x = 10;
                    }
                    // Text is centred in its row. For a row 32 high, yCorrect 10 and font height
                    // 24, y is (32 + 10 - 24) / 2 = 9, plus yOffset.
                    using (SolidBrush brush = new SolidBrush(this.ForeColor))
                    {
                        e.Graphics.DrawString(str,
                                       this.Font,
                                       brush,
                                       x,
                                       (RowHeightAt(rowIndex) + yCorrect - this.Font.Height) / 2 + yOffset
                                       );
                    }
                    // A single space moves x by the font's em size (21 pixels) instead of its
                    // measured width. The setter uses the same rule, so both passes break rows at
                    // the same items.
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
                        // Pictures use the same wrap test and 3-pixel gap as text, measured by
                        // their own pixel width.
                        if (x + img.Width > this.Width)
                        {
                            yOffset += RowHeightAt(rowIndex) + 3;
                            rowIndex++;
                            x = 10;
                        }
                        // The image is centred like text and drawn at its own size, unscaled.
                        e.Graphics.DrawImage(img, x, (RowHeightAt(rowIndex) + yCorrect - img.Height) / 2 + yOffset, img.Width, img.Height);
                        x += img.Width;
                    }
                }
            }
        }

        /// <summary>
        ///     设置RadioButton的文本及图片
        /// </summary>
        [Category("RadionButton的内容")]
        [Description("设置显示的文本和图片")]
        [Browsable(true)]
        public List<object> ObjContent
        {
            get { return objContent; }
            set
            {
                objContent = value;
                // An empty list skips layout and leaves rowHeight and Size as they were. Only the
                // repaint below runs.
                if (objContent.Count > 0)
                {
                    rowHeight.Clear();

                    // AutoSize off lets the Size set at the end stick, and clearing Text leaves
                    // the base control no caption of its own.
                    this.AutoSize = false;
                    this.Text = string.Empty;
                    layoutWidth = this.Width;

                    int x = 10;
                    int height = 0;
                    int index = 0;
                    // Row 0 starts at height 0 and grows to the tallest item placed in it.
                    rowHeight[0] = height;

                    List<object> newObjContent = new List<object>();

                    foreach (var item in objContent)
                    {
                        // A char becomes a one-character string, so later steps see only strings
                        // and bitmaps. Any other item type is dropped here.
                        if (item is string || item is char)
                        {
                            string str = item.ToString();
                            int strWidth = (int)this.MeasureText(str).Width;
                            int totalWidth = this.Width - 20;
                            if (strWidth > totalWidth)
                            {
                                int firstCharWidth = (int)this.MeasureText("一").Width;
                                // The piece length comes from the width of one reference
                                // character. With Width 200, totalWidth 180 and a character width
                                // of 21, rowCharCount is 180 / 21 = 8.
                                int rowCharCount = Math.Max(1, totalWidth / firstCharWidth);
                                // The piece count is the character count over rowCharCount,
                                // rounded up. For example, 20 characters at 8 per piece give
                                // 3 pieces.
                                int rowCount = (str.Length + rowCharCount - 1) / rowCharCount;
                                // Every piece but the last takes rowCharCount characters, and the
                                // last takes the rest. With 8 per piece, that gives characters
                                // 0-7, 8-15 and 16 onward.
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
                    // From here on, objContent and the getter hold the split pieces.
                    objContent = newObjContent;

                    int maxWidth = this.Width;

                    foreach (var item in objContent)
                    {
                        if (item is string)
                        {
                            string str = item.ToString();
                            int singleRowHeight = (int)this.MeasureText(str).Height;
                            // This is the same wrap test OnPaint uses, and a wrapped row starts at
                            // this item's height. As in OnPaint, x begins at 10 on every row.
                            if (x + (int)this.MeasureText(str).Width > this.Width)
                            {
                                index++;
                                x = 10;
                                rowHeight[index] = singleRowHeight;
                            }
                            // A row's height is that of the tallest item in it.
                            if (singleRowHeight > rowHeight[index])
                            {
                                rowHeight[index] = singleRowHeight;
                            }
                            if (maxWidth < (int)this.MeasureText(str).Width)
                            {
                                maxWidth = (int)this.MeasureText(str).Width;
                            }
                            if (str == " ")
                            {
                                x += (int)this.Font.Size;
                            }
                            else
                            {
                                x += (int)this.MeasureText(str).Width;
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
                                x = 10;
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
                    // The control height is the sum of the row heights. For example, rows of 32,
                    // 32 and 24 give 88.
                    foreach (var item in rowHeight)
                    {
                        height += item.Value;
                    }
                    // The margin is the same 10 or 35 that OnPaint uses. Three rows of 32 give 96
                    // + 10 = 106 pixels.
                    int yCorrect = 10;
                    if (rowHeight.Count >= 5)
                    {
                        yCorrect = 35;
                    }
                    this.Size = new System.Drawing.Size(this.Width, height + yCorrect);
                }
                // Runs for every assignment, so even an empty list repaints.
                this.Invalidate();
            }
        }
    }
}
