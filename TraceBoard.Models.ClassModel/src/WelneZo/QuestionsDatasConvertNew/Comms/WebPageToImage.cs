/*
 * Renders a web page to a bitmap with a WinForms WebBrowser and offers static helpers for
 * cropping, making a color transparent, grayscale conversion and saving. GetWebPageImage loads the
 * page, grows the control to the body height, reloads, snapshots the control through
 * WebControlImage.Snapshot and trims the bottom 10 rows with ImageCut. MakeTransparentGif works by
 * rewriting the encoded GIF bytes rather than the pixels. ImageCut may return its own input, and
 * MakeTransparentGif returns null on malformed data.
 */
using System;
using System.Drawing;

using System.Windows.Forms;
using System.IO;
using System.Drawing.Imaging;

namespace WelneZo.QuestionsDatasConvertNew.Comms
{
    public class WebPageToImage
    {
        /// <summary>
        /// 获取网页图片
        /// </summary>
        /// <param name="urlString">网页的访问地址</param>
        /// <param name="width">取图的宽度</param>
        /// <param name="isRemoveBlank">是否移除边框的白色空白部分</param>
        /// <param name="isEnableTransparent">移除白色部分后，是否设置为透明色（仅当网页的背景色不是白色时）</param>
        /// <returns></returns>
        [STAThread]
        public static Bitmap GetWebPageImage(Uri urlString , int width, bool isRemoveBlank = true, bool isEnableTransparent = true)
        {
            // The control starts width + 25 pixels wide and only 10 high; the height is recomputed
            // after the first load.
            WebBrowser web = new WebBrowser();

            //设置要解析的网页初始大小（宽度）
            web.Size = new Size(width + 25, 10);
            web.Url = urlString;
            // Busy-waits while pumping Windows messages, because the page only loads while the
            // message loop runs; the call blocks until the document is complete.
            while (web.ReadyState != WebBrowserReadyState.Complete)
            {
                Application.DoEvents();
            }
            //根据网页正文的大小设置要解析的网页大小（高）
            int webHeight = web.Document.Body.ScrollRectangle.Height +20;
            // The height is the body's scroll height plus 20, with a floor of 530: a body 300
            // pixels tall gives 320, which is raised to 530, while a body of 800 gives 820.
            web.Height = webHeight;
            if (web.Height < 530)//设置网页显示的最小高度
            {
                web.Height = 530;
            }
            //重新加载根据网页正文大小设置的网页地址
            web.Url = urlString;
            // The page is loaded again at the new size and waited for in the same way before the
            // snapshot is taken.
            while (web.ReadyState != WebBrowserReadyState.Complete)
            {
                Application.DoEvents();
            }
            //根据网页大小进行截图
            WebControlImage.Snapshot snap = new WebControlImage.Snapshot();
            
            Bitmap image = snap.TakeSnapshot(web.ActiveXInstance, new Rectangle(0, 0, web.Width, web.Height));
          
           
            web.Dispose();
            
            //移除图片底部部分
            Bitmap cutImage = ImageCut(image, new Point(0, 0), image.Width , image.Height - 10) as Bitmap;
            // ImageCut returns its input unchanged when it cannot crop, so the original is
            // disposed only if a separate copy came back; an 820-row capture becomes 810 rows.
            if (cutImage != image)
            {
                image.Dispose();
            }
            image = cutImage;

          

            return image;
        }

        /// <summary>
        /// 从目标图片中截取指定大小的图片
        /// </summary>
        /// <param name="image">图片对象</param>
        /// <param name="point">要截取图像的起点（左上角坐标）</param>
        /// <param name="width">截取图像的宽度</param>
        /// <param name="height">截取图像的高度</param>
        /// <returns></returns>
        public static Image ImageCut(Image image, Point point, int width, int height)
        {
            try
            {
                Rectangle destRect = new Rectangle(point.X, point.Y, width, height);

                // A rectangle reaching past the right or bottom edge, or any exception, returns
                // the same instance rather than a copy, so callers must compare references before
                // disposing.
                if (image.Width < point.X + width || image.Height < point.Y + height)
                {
                    return image;
                }

                using (Bitmap source = new Bitmap(image))
                {
                    Bitmap target = source.Clone(destRect, source.PixelFormat);
                    return target;
                }
            }
            catch
            {
                return image;
            }
        }

        /// <summary>
        /// 转换为透明色
        /// </summary>
        /// <param name="iamge"></param>
        /// <param name="mtColor"></param>
        /// <returns></returns>
        public static Image ImageMakeTransparent(Image iamge, Color mtColor)
        {
            // Works on a copy and leaves the input untouched; every pixel exactly equal to mtColor
            // becomes transparent.
            Bitmap bitmap = new Bitmap(iamge);
            bitmap.MakeTransparent(mtColor);
            return bitmap;
        }

        /// <summary>
        /// MakeTransparent用于Gif图像去色平的方法（而Bitmap.Clone方法不支持Gif格式）
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="color"></param>
        /// <returns></returns>
        public static Bitmap MakeTransparentGif(Bitmap bitmap, Color color)
        {
            byte r = color.R, g = color.G, b = color.B;
            MemoryStream image = new MemoryStream();
            MemoryStream result = null;
            int cnt = 0;
            byte[] buf = new byte[256];
            byte replaceIndex = 0;  // 相同颜色的索引号

            // The bitmap is re-encoded as GIF in memory, and its bytes are copied to result,
            // patched on the way.
            bitmap.Save(image, ImageFormat.Gif);
            result = new MemoryStream((int)image.Length);
            image.Seek(0, SeekOrigin.Begin);

            // Headers
            cnt = image.Read(buf, 0, 13);
                // The first 13 bytes are the header and the logical screen descriptor; a stream
                // that does not start with GIF returns null.
                if (buf[0] != 'G' || buf[1] != 'I' || buf[2] != 'F')     // not 4749 4638
                    return null;
                result.Write(buf, 0, 13);

                // Global Color Table
                int footprint = 0;
                if ((buf[10] & 0x80) > 0)       // Global Color Table exist
                {
                    // base 2^(n+1)
                    footprint = (1 << ((buf[10] & 0x07) + 1)) == 256 ? 256 : 0;
                    // Only a 256-entry global table is scanned, since its size is 2 to the power
                    // of the low three bits plus one. replaceIndex is 256 - footprint, so a match
                    // read when footprint is 254 is index 2, and a later match overwrites an
                    // earlier one.
                    while (footprint > 0)       // find color index
                    {
                        image.Read(buf, 0, 3);
                        if (buf[0] == r && buf[1] == g && buf[2] == b)
                            replaceIndex = (byte)(256 - footprint);
                        result.Write(buf, 0, 3);
                        footprint--;
                    }
                }

                // Graphic Control Extension
                bool imgTransparent = false;
                while (true)
                {
                    image.Read(buf, 0, 1);
                    result.Write(buf, 0, 1);
                    if (buf[0] != 0x21)     // not found, exit
                        break;

                    image.Read(buf, 0, 1);      // Extension Label
                    result.Write(buf, 0, 1);
                    // Byte 0x21 opens an extension block, and label 0xF9 marks a Graphic Control
                    // Extension, whose 4-byte data block holds the transparency flag and index.
                    imgTransparent = buf[0] == 0xF9;  	// mark if this is Graphic block
                    while (true)	            // all data block in current extension
                    {
                        image.Read(buf, 0, 1);
                        result.Write(buf, 0, 1);
                        if (buf[0] == 0)         // no more data block
                            break;
                        // Each sub-block is a length byte followed by that many bytes; a zero
                        // length ends the extension, and a short read returns null.
                        cnt = buf[0];             // current data count
                        if (image.Read(buf, 0, cnt) != cnt)     // incomplete
                            return null;
                        if (imgTransparent && cnt == 4) // transparent implement
                        {                       // byte[0]: flag    byte[1~2]: delay    byte[3]: index
                            // Bit 0 of the packed flags turns transparency on, and byte 3 names
                            // the table index matched above.
                            buf[0] |= 0x01;
                            buf[3] = replaceIndex;
                        }
                        result.Write(buf, 0, cnt);
                    }
                } // while

                // Others to the end
                while (cnt > 0)
                {
                    // Copies the remaining bytes one at a time until Read returns 0.
                    cnt = image.Read(buf, 0, 1);
                    result.Write(buf, 0, 1);
                }

                image.Close();
                result.Flush();

                return new Bitmap(result);
        }
       

        /// <summary>
        /// Returns a grayscale copy: the matrix sets R, G and B each to 0.299R + 0.587G + 0.114B
        /// and leaves alpha alone, so pure red (255,0,0) becomes about 76 in every channel. The
        /// copy is drawn over itself through the matrix.
        /// </summary>
        public static Bitmap RgbToGray8(Bitmap original)
        {
            Bitmap bmp8 = new Bitmap(original);
            //原图绘图对象
            Graphics g = Graphics.FromImage(bmp8);

            ImageAttributes ia = new ImageAttributes();
            ColorMatrix cm = new ColorMatrix(new float[][]   
		    {  
			    new float[] {0.299f, 0.299f, 0.299f, 0, 0},  
			    new float[] {0.587f, 0.587f, 0.587f, 0, 0},  
			    new float[] {0.114f, 0.114f, 0.114f, 0, 0},  
			    new float[] {0, 0, 0, 1, 0},  
			    new float[] {0, 0, 0, 0, 1}  
		    });

            ia.SetColorMatrix(cm, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            //Graphics的DrawImage和ImageAttributes捆绑可修改色彩值  
            g.DrawImage(bmp8, new Rectangle(0, 0, bmp8.Width, bmp8.Height), 0, 0, bmp8.Width, bmp8.Height, GraphicsUnit.Pixel, ia);
            g.Dispose();
            return bmp8;
        }

        /// <summary>
        /// 将图片保存到指定路径
        /// </summary>
        /// <param name="path">保存文件的物理路径</param>
        /// <param name="image">要保存的图片</param>
        public static void SaveImageToFile(string path, Image image)
        {
            // Creates any missing directories on the path before the image is written.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            image.Save(path);
        }

    }
}
