/*
 * Draws a radio button whose caption is built from strings, chars and bitmaps, flowed left to
 * right and wrapped into rows. The ObjContent setter prepares everything: it cuts over-wide
 * strings into pieces, measures each item to build rowHeight (row index to pixel height), and sets
 * the control height from the sum. OnPaint replays the same walk over the stored items, using
 * rowHeight to move down row by row and centre items in their row. Since OnPaint looks up rows by
 * index, the setter's wrap rule and the paint wrap rule must stay in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TraceBoard.UI.Controls
{
    /// <summary>
    /// 文字图片单选按钮
    /// </summary>
    public class TraceRadioButton : RadioButton
    {
        /// <summary>
        /// Row index to pixel height, built by the setter for the width at that time and indexed by
        /// OnPaint for each row it reaches.
        /// </summary>
        private Dictionary<int, int> rowHeight = new Dictionary<int, int>();
        /// <summary>
        /// Items to draw. After a non-empty set, this is the split list made in the setter.
        /// </summary>
        private List<object> objContent = new List<object>();
        /// <summary>
        /// The width the setter last laid the rows out at.
        /// </summary>
        private int layoutWidth;

        public TraceRadioButton()
        {
            // Full painting in WM_PAINT with a back buffer avoids a separate erase, and
            // ResizeRedraw repaints on any size change.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            // With a pixel-unit font, Font.Size is 21 pixels, the advance given to a lone space.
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
            // No items means only the base radio button is painted.
            if (objContent.Count <= 0)
            {
                return;
            }

            // Every row, including wrapped ones, starts 10 pixels from the left edge.
            int x = 10;
            int rowIndex = 0;
            int yOffset = 0;

            foreach (var item in objContent)
            {
                if (item is string)
                {
                    string str = item.ToString();
                    // Crossing the right edge moves to the next row. yOffset adds the finished
                    // row's height and a 3-pixel gap.
                    if (x + (int)e.Graphics.MeasureString(str, this.Font).Width > this.Width)
                    {
                        yOffset += RowHeightAt(rowIndex) + 3;
                        rowIndex++;
                        x = 10;
                    }
                    // The text is centred in its row without the extra margin the setter may add
                    // to the height. A 32-pixel row with a 24-pixel font puts it 4 pixels below
                    // the row top.
                    using (SolidBrush brush = new SolidBrush(this.ForeColor))
                    {
                        e.Graphics.DrawString(str,
                                       this.Font,
                                       brush,
                                       x,
                                       (RowHeightAt(rowIndex) - this.Font.Height) / 2 + yOffset
                                       );
                    }
                    // A lone space moves x by Font.Size, matching the setter, so both passes break
                    // rows at the same items.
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
                        // Images follow the same wrap rule, by their pixel width.
                        if (x + img.Width > this.Width)
                        {
                            yOffset += RowHeightAt(rowIndex) + 3;
                            rowIndex++;
                            x = 10;
                        }
                        // The image is centred in its row and drawn at its own size.
                        e.Graphics.DrawImage(img, x, (RowHeightAt(rowIndex) - img.Height) / 2 + yOffset, img.Width, img.Height);
                        x += img.Width;
                    }
                }
            }
        }

        /// <summary>
        /// 设置RadioButton的文本及图片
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
                // With an empty list, the layout is skipped, the old rowHeight and Size stay, and
                // the control only repaints.
                if (objContent.Count > 0)
                {
                    rowHeight.Clear();

                    // Turning AutoSize off lets the final Size hold, and clearing Text removes the
                    // base caption.
                    this.AutoSize = false;
                    this.Text = string.Empty;
                    layoutWidth = this.Width;

                    int x = 10;
                    int height = 0;
                    int index = 0;
                    // Row 0 starts at 0 and is raised to its tallest item.
                    rowHeight[0] = height;

                    List<object> newObjContent = new List<object>();

                    foreach (var item in objContent)
                    {
                        // A char is handled as a one-character string, and items of other types
                        // are left out.
                        if (item is string || item is char)
                        {
                            string str = item.ToString();
                            int strWidth = (int)this.MeasureText(str).Width;
                            // The split test keeps 20 pixels of the width free.
                            int totalWidth = this.Width - 20;
                            if (strWidth > totalWidth)
                            {
                                int firstCharWidth = (int)this.MeasureText("一").Width;
                                // The count per piece is the free width over one reference
                                // character's width. For example, 180 / 21 = 8.
                                int rowCharCount = Math.Max(1, totalWidth / firstCharWidth);
                                // The piece count is the character count over rowCharCount,
                                // rounded up. A 20-character string at 8 per piece gives 3.
                                int rowCount = (str.Length + rowCharCount - 1) / rowCharCount;
                                // Every piece except the last has rowCharCount characters, and the
                                // last has what remains.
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
                    // From here on, objContent and the getter hold the split list.
                    objContent = newObjContent;

                    int maxWidth = this.Width;

                    foreach (var item in objContent)
                    {
                        if (item is string)
                        {
                            string str = item.ToString();
                            int singleRowHeight = (int)this.MeasureText(str).Height;
                            // This matches the OnPaint wrap test, and a wrapped row takes this
                            // item's height as its start. As in OnPaint, x begins at 10 on every
                            // row.
                            if (x + (int)this.MeasureText(str).Width > this.Width)
                            {
                                index++;
                                x = 10;
                                rowHeight[index] = singleRowHeight;
                            }
                            // Each row keeps the height of its tallest item.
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
                    // The heights of all rows are added together. For example, rows of 32 and 24
                    // give 56.
                    foreach (var item in rowHeight)
                    {
                        height += item.Value;
                    }
                    // Fewer than five rows add nothing, and five or more add 35. So five rows of
                    // 32 give 160 + 35 = 195 pixels.
                    int yCorrect = 0;
                    if (rowHeight.Count >= 5)
                    {
                        yCorrect = 35;
                    }
                    this.Size = new System.Drawing.Size(this.Width, height + yCorrect);
                }
                // Repaints whether or not the list had items.
                this.Invalidate();
            }
        }
    }
}
