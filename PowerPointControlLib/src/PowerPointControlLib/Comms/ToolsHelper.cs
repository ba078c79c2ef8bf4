/*
 * Helpers for loading and shrinking images and for ending processes by name. GetImageFromFile and
 * GetZoomImage return null instead of throwing, and ending processes is logged through TestLog.
 */
using System;
using System.IO;
using System.Drawing;
using System.Diagnostics;
using FenmeNo.Logger;

namespace PowerPointControlLib.Comms
{
    /// <summary>
    /// 辅助类
    /// </summary>
    public class ToolsHelper
    {
        /// <summary>
        /// 根据图像文件 获取图片流
        /// </summary>
        /// <param name="imagePath"></param>
        /// <returns></returns>
        public static Image GetImageFromFile(string imagePath)
        {
            // An empty or missing path gives null without opening anything.
            if (string.IsNullOrEmpty(imagePath) || (!string.IsNullOrEmpty(imagePath) && !File.Exists(imagePath)))
            {
                return null;
            }
            try
            {
                // The whole file is read into memory, so the FileStream can close while the image
                // lives on.
                using (FileStream fstream = new FileStream(imagePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    byte[] imageBytes = new byte[fstream.Length];
                    fstream.Read(imageBytes, 0, imageBytes.Length);
                    // The MemoryStream is left open because a GDI+ image needs its source stream
                    // for its whole lifetime.
                    MemoryStream ms = new MemoryStream(imageBytes);
                    ms.Position = 0;
                    Image img = Image.FromStream(ms);
                    return img;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 图像缩放
        /// </summary>
        /// <param name="srcBitmap">原图</param>
        /// <param name="size">图框大小</param>
        /// <returns></returns>
        public static Bitmap GetZoomImage(Bitmap srcBitmap, Size size)
        {
            try
            {
                // Only images larger than the box in either dimension are redrawn; smaller ones
                // come back as the same object.
                if (srcBitmap.Width > size.Width || srcBitmap.Height > size.Height)
                {
                    var right = srcBitmap.Height;
                    var down = srcBitmap.Width;
                    int rt = size.Height;
                    int dt = size.Width;
                    // Scaling keeps the aspect ratio: sources relatively taller than the box take the box height, others
                    // take the box width. For example, 1600x1200 into 800x600 gives 800x600, and
                    // 1000x2000 into 800x600 gives 300x600.
                    if ((long)right * dt > (long)down * rt)
                    {
                        dt = (int)(rt / ((right * 1.0) / down));
                    }
                    else
                    {
                        rt = (int)((right * 1.0 / down) * dt);
                    }

                    Bitmap newBitmap = new Bitmap(dt, rt, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                    Graphics tmpGraphics = Graphics.FromImage(newBitmap);
                    tmpGraphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;                //设置图片成象质量
                    tmpGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;           //设置高质量插值法
                    tmpGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;                          //设置高质量,低速度呈现平滑程度
                    tmpGraphics.Clear(Color.White);

                    Rectangle rectBitmap = new Rectangle(0, 0, dt, rt); //规定要绘制在什么地方,以及绘制出的什么尺寸
                    Rectangle rectImage = new Rectangle(0, 0, srcBitmap.Width, srcBitmap.Height);   //规定所绘图像本身应该什么区域被复制

                    tmpGraphics.DrawImage(srcBitmap, rectBitmap, rectImage, GraphicsUnit.Pixel);
                    tmpGraphics.Dispose();
                    // After a resize the source bitmap is disposed, so the caller must use only
                    // the returned bitmap.
                    srcBitmap.Dispose();
                    srcBitmap = null;

                    return newBitmap;
                }

                return srcBitmap;
            }
            catch (Exception)
            {
                // Any failure while drawing, such as a null source, yields null.
                return null;
            }
        }

        /// <summary>
        /// 关闭所有PPT进程
        /// </summary>
        public static void KillPPTProcess()
        {
            EndProcess("POWERPNT");
        }

        /// <summary>
        /// 根据进程名称结束进程
        /// </summary>
        /// <param name="proTitle"></param>
        public static void EndProcess(string proTitle)
        {
            // Names are matched without the .exe extension, so POWERPNT matches every running
            // PowerPoint instance.
            Process[] arrayProcess = Process.GetProcessesByName(proTitle);

            if (arrayProcess != null && arrayProcess.Length > 0)
            {
                foreach (var p in arrayProcess)
                {
                    try
                    {
                        p.Kill();
                    }
                    catch (InvalidOperationException)
                    {
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                    }
                }
            }
            // The success line is written whether or not any process was found; 896 is passed as
            // the row text.
            TestLog.WriteLogAndRow("Kill PPT进程,成功", "public static void EndProcess(string proTitle)", "896");
        }
    }
}
