/*
 * Finds the bounding box of non-background pixels in a bitmap and provides crop and file-load
 * helpers. GetImageEffectivePixelsMinRange scans inward from each of the four edges with GetPixel
 * until it meets a pixel whose color name is neither "0" (ARGB zero) nor byaColorName. It then
 * widens each found edge by the matching Padding value, clamped to the image. ImageCut returns the
 * input unchanged whenever the crop cannot be made. GetImageFromFile returns null instead of
 * throwing.
 */
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace TraceBoard.Models.ConstData.Utility
{
    /// <summary>
    /// 涂鸦画布操作类
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// 获取图片的有效范围（矩形）
        /// </summary>
        /// <param name="imgValue">图片源</param>
        /// <param name="dfSets">边界矩形</param>
        /// <returns>矩形范围</returns>
        public static Rectangle GetImageEffectivePixelsMinRange(Image imgValue, Padding dfSets,string byaColorName="ff000000")
        {
            //Image的定义：定义封装位图和元图图像的抽象基类
            Rectangle rcDefault = new Rectangle(new Point(), new Size(imgValue.Width, imgValue.Height));
            // The cast throws if the Image is not a Bitmap, for example a metafile.
            Bitmap handBitmap = (Bitmap)imgValue;

            bool isBreak = false;
            // After the row scan, pLeftMax.Y holds the top edge of the box; its X is not used for
            // the result.
            Point pLeftMax = new Point(0, 0);
            // A negative Top skips the scan, so the top edge stays at row 0.
            if (dfSets.Top >= 0)
            {
                for (int row = 0; row < handBitmap.Height; row++)//行数
                {
                    if (isBreak) break;//循环终止
                    for (int col = 0; col < handBitmap.Width; col++)//从左到右        
                    {
                        System.Drawing.Color pixl = handBitmap.GetPixel(col, row);
                        // By default opaque black ("ff000000") is treated as background along with
                        // ARGB zero. GetPixel is called per pixel, so a blank image costs width ×
                        // height calls for each side.
                        if (pixl.Name != "0" && pixl.Name!=byaColorName)//非透明有效点
                        {
                            pLeftMax.X = col;
                            pLeftMax.Y = row;

                            isBreak = true;
                            break;
                        }
                    }
                }

                //计算Y轴的最小值
                if (!isBreak)
                {
                    // No ink found: Height acts as a marker that is checked when building the
                    // result.
                    pLeftMax.Y = handBitmap.Height;
                }
                else if (dfSets.Top > 0 && pLeftMax.Y > 0)
                {
                    // Example: ink first found at row 10 with Top 4 gives 6; with Top 15 it is
                    // clamped to 0.
                    if (dfSets.Top <= pLeftMax.Y)
                    {
                        pLeftMax.Y = pLeftMax.Y - dfSets.Top;
                    }
                    else
                    {
                        pLeftMax.Y = 0;
                    }
                }
            }

            isBreak = false;
            Point pTopMax = new Point(0, 0);
            // Scanning columns left to right puts the left edge of the box in pTopMax.X.
            if (dfSets.Left >= 0)
            {
                for (int col = 0; col < handBitmap.Width; col++)//从左到右
                {
                    if (isBreak) break; ;//循环终止
                    for (int row = 0; row < handBitmap.Height; row++)//行数
                    {
                        System.Drawing.Color pixl = handBitmap.GetPixel(col, row);
                        if (pixl.Name != "0" && pixl.Name != byaColorName)//非透明有效点
                        {
                            pTopMax.X = col;
                            pTopMax.Y = row;

                            isBreak = true;
                            break;
                        }
                    }
                }

                //计算X轴的最小值
                if (!isBreak)
                {
                    pTopMax.X = handBitmap.Width;
                }
                else if (dfSets.Left > 0 && pTopMax.X > 0)
                {
                    if (dfSets.Left <= pTopMax.X)
                    {
                        pTopMax.X = pTopMax.X - dfSets.Left;
                    }
                    else
                    {
                        pTopMax.X = 0;
                    }
                }
            }

            isBreak = false;
            // Starts at the last row and column, so a negative Bottom leaves the bottom edge at
            // the image's last row.
            Point pRightMin = new Point(handBitmap.Width - 1, handBitmap.Height - 1);
            if (dfSets.Bottom >= 0)
            {
                for (int row = handBitmap.Height - 1; row >= 0; row--)//行数
                {
                    if (isBreak) break;//循环终止
                    for (int col = 0; col < handBitmap.Width; col++)//从左到右        
                    {
                        System.Drawing.Color pixl = handBitmap.GetPixel(col, row);
                        if (pixl.Name != "0" && pixl.Name != byaColorName)//非透明有效点
                        {
                            pRightMin.X = col;
                            pRightMin.Y = row;

                            isBreak = true;
                            break;
                        }
                    }
                }

                //计算Y轴的最大值
                if (!isBreak)
                {
                    pRightMin.Y = 0;
                }
                else if (dfSets.Bottom > 0 && pRightMin.Y < handBitmap.Height - 1)
                {
                    // Example: height 100 with the lowest ink at row 90; Bottom 5 gives 95, while
                    // Bottom 20 exceeds the 9 rows left and is clamped to 99.
                    if (dfSets.Bottom <= handBitmap.Height - pRightMin.Y - 1)
                    {
                        pRightMin.Y = pRightMin.Y + dfSets.Bottom;
                    }
                    else
                    {
                        pRightMin.Y = handBitmap.Height - 1;
                    }
                }
            }

            isBreak = false;
            Point pBottomMin = new Point(handBitmap.Width - 1, handBitmap.Height - 1);
            // Scanning columns right to left puts the right edge in pBottomMin.X; a negative Right
            // leaves it at the last column.
            if (dfSets.Right >= 0)
            {
                for (int col = handBitmap.Width - 1; col >= 0; col--)//从右到左
                {
                    if (isBreak) break; ;//循环终止
                    for (int row = 0; row < handBitmap.Height; row++)//行数
                    {
                        System.Drawing.Color pixl = handBitmap.GetPixel(col, row);
                        if (pixl.Name != "0" && pixl.Name != byaColorName)//非透明有效点
                        {
                            pBottomMin.X = col;
                            pBottomMin.Y = row;

                            isBreak = true;
                            break;
                        }
                    }
                }

                //计算X轴的最大值
                if (!isBreak)
                {
                    pBottomMin.X = 0;
                }
                else if (dfSets.Right > 0 && pBottomMin.X < handBitmap.Width - 1)
                {
                    if (dfSets.Right <= handBitmap.Width - pBottomMin.X - 1)
                    {
                        pBottomMin.X = pBottomMin.X + dfSets.Right;
                    }
                    else
                    {
                        pBottomMin.X = handBitmap.Width - 1;
                    }
                }
            }

            // The zero-size result needs all four markers, so it is returned only when every side
            // was scanned and none found ink.
            if (pLeftMax.Y == handBitmap.Height && pTopMax.X == handBitmap.Width && pRightMin.Y == 0 && pBottomMin.X == 0)
            {
                rcDefault = new Rectangle(new Point(0, 0), new Size(0, 0));
            }
            else
            {
                // Edges are inclusive, hence +1: ink spanning columns 5–20 and rows 3–8 with no
                // padding gives origin (5,3) and size 16×6.
                rcDefault = new Rectangle(new Point(pTopMax.X, pLeftMax.Y), new Size(pBottomMin.X - pTopMax.X + 1, pRightMin.Y - pLeftMax.Y + 1));
            }

            return rcDefault;
        }

        /// <summary>
        /// 图像裁剪
        /// </summary>
        /// <param name="image">被裁剪图像</param>
        /// <param name="point">裁剪图像的起始点</param>
        /// <param name="width">裁剪图像的宽</param>
        /// <param name="height">裁剪图像的高</param>
        /// <returns>返回裁剪后的图像</returns>
        public static Image ImageCut(Image image, Point point, int width, int height)
        {
            #region 图像裁剪
            try
            {
                Rectangle cutArea = new Rectangle(point.X, point.Y, width, height);//指定裁剪的矩形区域
                // A crop that extends past the image returns the original object, not a copy.
                if (image.Width < (point.X + width) || image.Height < (point.Y + height))
                {
                    return image;
                }

                using (Bitmap bit = new Bitmap(image))
                {
                    // Clones the area from a temporary copy; the returned clone is a separate
                    // bitmap that outlives the disposed copy.
                    return bit.Clone(cutArea, bit.PixelFormat);
                }
            }
            catch
            {
                return image;
            }
            #endregion
        }


        /// <summary>
        /// 根据图片路径返回图片对象
        /// </summary>
        public static Image GetImageFromFile(string imagePath)
        {
            // Returns null for an empty path or a file that does not exist.
            if (string.IsNullOrEmpty(imagePath) || (!string.IsNullOrEmpty(imagePath) && !File.Exists(imagePath))) return null;


            try
            {
                // This FileStream constructor opens with read-write access, so a read-only or
                // locked file throws and yields null.
                using (FileStream stream = new FileStream(imagePath, System.IO.FileMode.Open))
                {
                    byte[] bytes = new byte[stream.Length];
                    stream.Read(bytes, 0, bytes.Length);
                    // The MemoryStream is not disposed because Image.FromStream needs its stream
                    // open for the image's lifetime; reading into memory first frees the file
                    // handle.
                    MemoryStream ms = new MemoryStream(bytes);
                    ms.Position = 0;
                    Image img = Image.FromStream(ms);
                    return img;
                }
            }
            catch 
            {
                // Any read or decode failure returns null.
                return null;
            }

        }



    }
}
