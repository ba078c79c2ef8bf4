using System.Text.RegularExpressions;
using System.Windows.Forms;
using TRACEBoard.Logger;
using WelneZo.TBPUploadLib;

namespace WelneZo.BeginClassLib
{
    /// <summary>
    /// 需要选择
    /// </summary>
    /// <param name="send"></param>
    /// <param name="e"></param>
    /// <returns></returns>
    public delegate DialogResult NeedDialogResultEventHandler(object send,DialogResultEventArgs e);
    /// <summary>
    /// 
    /// </summary>
    /// <param name="incrementValue"></param>
    public delegate void IntValueIncrementEventHandler(int incrementValue);
    /// <summary>
    /// 
    /// </summary>
    /// <param name="incrementValue"></param>
    public delegate void LongValueIncrementEventHandler(long incrementValue);
    /// <summary>
    /// 
    /// </summary>
    /// <param name="msg"></param>
    public delegate void FailServerEventHandler(string msg);
    /// <summary>
    /// 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void DownloadProgressChangedExEventHandler(object sender, DownloadProgressChangedExEventArgs e);
    /// <summary>
    /// 
    /// </summary>
    public delegate void DownloadHomeworkCompletesDelegate();

    /// <summary>
    /// 下载状态
    /// </summary>
    public enum DownloadStatus
    {
        /// <summary>
        /// 
        /// </summary>
        Default,
        /// <summary>
        /// 
        /// </summary>
        Analyzing,
        /// <summary>
        /// 
        /// </summary>
        Downloading,
        /// <summary>
        /// 
        /// </summary>
        Abort,
        /// <summary>
        /// 
        /// </summary>
        Error,
        /// <summary>
        /// 
        /// </summary>
        Completed
    }

    /// <summary>
    /// xml课程文件类型
    /// </summary>
    public enum XmlClassFileType
    {
        /// <summary>
        /// 学生
        /// </summary>
        Students = 1,
        /// <summary>
        /// 分组
        /// </summary>
        Group = 2,
        /// <summary>
        /// 前次作业内容
        /// </summary>
        PreHomeworkContent = 3,
        /// <summary>
        /// 前次作业结果
        /// </summary>
        PreHomeworkResult = 4,
        /// <summary>
        /// 导学结果
        /// </summary>
        PreGuidanceResult = 5
    }

    /// <summary>
    /// xml课程文件状态枚举 "finish" "bort" "cancel" "error 
    /// </summary>
    public enum XmlClassState
    {
        /// <summary>
        /// 
        /// </summary>
        None,
        /// <summary>
        /// 
        /// </summary>
        Completed,
        /// <summary>
        /// 
        /// </summary>
        bort = 2,
        /// <summary>
        /// 
        /// </summary>
        Cancel = 3,
        /// <summary>
        /// 
        /// </summary>
        Error = 4
    }

    /// <summary>
    /// xml课程创建状态
    /// </summary>
    public enum CreateClassDataState
    {
        /// <summary>
        /// 默认
        /// </summary>
        Default,
        /// <summary>
        /// 下载学生信息失败
        /// </summary>
        DownStuError,
        /// <summary>
        /// 成功
        /// </summary>
        Succeed
    }
}
