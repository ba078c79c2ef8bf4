/*
 * Host-bound contract managing preview pages across screens: pages are created, fetched, moved and
 * removed by PreviewType and screen index, and one of them is Current. It also tracks the primary
 * screen and a Screen for each index, syncs the teacher's screen layout to students, and turns
 * answer HTML or a Uri into an image file.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects;

namespace TraceBoard.Models.Activities
{
    public interface IPreviewActivity : IHost
    {


        IPreviewPage Current { get; }

        IPreviewPage CreatePage(PreviewType previewType, int screenIndex);
        /// <summary>
        /// screenIndex defaults to -1 here but to 0 in PageExists and RemovePage, and
        /// createNewIfNotExists defaults to true, so a plain GetPage call may create a page.
        /// </summary>
        IPreviewPage GetPage(PreviewType previewType, int screenIndex = -1, bool createNewIfNotExists = true);
        bool PageExists(PreviewType previewType, int screenIndex = 0);

        void ReturnCourseware();

        void EnableCourseware(bool enabled);

        void RemovePage(PreviewType previewType, int screenIndex = 0);

        /// <summary>
        /// Moves a page of the given type from one screen index to another.
        /// </summary>
        void MovePage(PreviewType previewType, int from, int to);

        void CloseAll();

        /// <summary>
        /// 将教师端答卷结果（试卷，提问，探查结果，自编试卷，自编提问）Html格式转换为图片并保存
        /// </summary>
        void ConvertPaperResultToImage(string html,string path);

        /// <summary>
        /// Overload that reads the page from a Uri instead of an HTML string.
        /// </summary>
        void ConvertPaperResultToImage(Uri uri,string path);

        int PrimaryScreenIndex { get; set; }

        /// <summary>
        /// DefaultPrimaryScreenIndex can only be read, while PrimaryScreenIndex above can also be
        /// set.
        /// </summary>
        int DefaultPrimaryScreenIndex { get;}
        Screen GetScreen(int screenIndex);

        /// <summary>
        /// 检测给定的屏幕上，是否在允许的预览状态下
        /// </summary>
        bool CheckScreenPage(int screenIndex,bool ignoreBookPage=true);

        bool ChangePrimary(int screenIndex);

        /// <summary>
        /// Follows the Try pattern: it returns bool for success and gives the index through out;
        /// this overload starts the search from a given index.
        /// </summary>
        bool TryGetNextScreen(ScreenPosition pos,int start,out int screenIndex);
        bool TryGetNextScreen(ScreenPosition pos,out int screenIndex);
        void ReloadScreens();
        bool IsProcessSyncScreen { get; set; }

        /// <summary>
        /// Maps an int screen index to a WinForms Screen.
        /// </summary>
        Dictionary<int, Screen> Screens { get; }
        /// <summary>
        /// 将教师端主屏预览发送给学生端
        /// </summary>
        void SyncScreen(int rtasktype, string rtaskid, ScreenInfo[] rscreens);

        List<LocalAllScreenInfo> GlobalScreensInfo { get; set; }

        /// <summary>
        /// 学生端接收教师端主屏预览信息后才日志记录教师端信息，具体信息包括 预览的屏幕索引，当前打开预览过程的课件信息
        /// </summary>
        /// <param name="rprimaryscreenindex">当前课件预览的屏幕索引</param>
        void ProcessSyncScreen(int rprimaryscreenindex,int rtype
            , int rtasktype, string rtaskid, ScreenInfo[] rscreens);

        /// <summary>
        /// 进行进入预览后清空所有同步信息
        /// </summary>
        void ClearSyncScreenInfo();

        void Statis();
    }
}
