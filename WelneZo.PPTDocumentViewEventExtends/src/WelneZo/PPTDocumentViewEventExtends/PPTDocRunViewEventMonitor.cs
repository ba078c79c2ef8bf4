/*
 * Gives the preview's PPT forms the teaching resources of a presentation (questions, exams,
 * sounds and movies on each slide) and its page count, read from the unpacked .pptx by a
 * CustomPresentationReader; Close removes the unpacked files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PPTLibEx;

namespace WelneZo.PPTDocumentViewEventExtends
{
    public class PPTDocRunViewEventMonitor
    {
        private readonly CustomPresentationReader presentationReader;

        public PPTDocRunViewEventMonitor(CustomPresentationReader presentationReader)
        {
            this.presentationReader = presentationReader;
        }

        /// <summary>
        /// 幻灯片上按钮的请求（考试查看、下发）；弹出它的 WPF 窗口不在构建中，此处无人引发
        /// </summary>
        public event ShapeButtonEventHandler ShapeButtonClick;

        /// <summary>
        /// 每页幻灯片的资源（按页序）
        /// </summary>
        public List<TBSlideEntity> GetSlideResources()
        {
            return presentationReader.Slides.Select(slide => new TBSlideEntity(slide)).ToList();
        }

        public int GetPageCount()
        {
            return presentationReader.Slides.Count;
        }

        public void Close()
        {
            presentationReader.Close();
        }

        /// <summary>
        /// 播放器控件的媒体地址：本地文件转为file://地址，其它地址（http等）原样返回
        /// </summary>
        public static string GetNewMediaUrl(string mediaUrl)
        {
            if (string.IsNullOrEmpty(mediaUrl))
            {
                return string.Empty;
            }
            Uri uri;
            if (Uri.TryCreate(mediaUrl, UriKind.Absolute, out uri) && !uri.IsFile)
            {
                return mediaUrl;
            }
            return "file://" + (uri != null ? uri.LocalPath : mediaUrl);
        }
    }
}
