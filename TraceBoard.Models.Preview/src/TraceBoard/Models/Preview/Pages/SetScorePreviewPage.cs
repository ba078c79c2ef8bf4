/*
 * Shows the score-setting form SetScoreV25 for one student's task. OpenAs casts the preview type,
 * student and task id on the caller's thread. Then, on the host's UI thread, it creates or reuses
 * the form, sets its screen and content, and shows and activates it. Close clears the form's score
 * before the base close runs.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Preview.Pages.Forms.V25;
using TRACEBoard.Logger;

namespace TraceBoard.Models.Preview.Pages
{
    /// <summary>
    /// 赋分预览页 ,赋分页不设通过判断，只有不通过判断:若任意1个评分不达到10分，则表现等级不合格
    /// </summary>
    public class SetScorePreviewPage : PreviewPageBase<SetScoreV25>
    {
        /// <summary>
        /// 赋分预览页构造方法
        /// </summary>
        /// <param name="activity"></param>
        public SetScorePreviewPage(IPreviewActivity activity)
            : base(activity)
        {
        }

        /// <summary>
        /// 预览的类型
        /// </summary>
        public override PreviewType PreviewType
        {
            get { return PreviewType.SetScoreV25; }
        }

        /// <summary>
        /// 打开窗体
        /// 0:PhasePreviewType 1:User 2:taskId
        /// </summary>
        /// <param name="exclusive"></param>
        /// <param name="args"></param>
        public override void OpenAs(bool exclusive, params object[] args)
        {
            // All three args are required and cast before anything is queued, so a wrong type or a
            // short array throws to the caller of OpenAs.
            LessionPreviewType previewType = (LessionPreviewType)args[0];
            User student = (User)args[1];
            string taskid = (string)args[2];

            object host = Activity.Host;
            ((ISynchronizeInvoke)host).BeginInvoke(new MethodInvoker(
                () =>
                {
                    if (Page == null)
                    {
                        Page = new SetScoreV25();
                    }
                    Page.ScreenIndex = ScreenIndex;
                    // Content is set before Show, so a form that is already visible is refilled in
                    // place for the new student and task.
                    Page.SetContent(previewType, student, taskid);
                    if (!Page.Visible)
                    {
                        Page.Show();
                    }
                    Page.Activate();
                    base.OpenAs(exclusive, args);
                }), null);
        }

        /// <summary>
        /// 目前未使用
        /// </summary>
        /// <param name="score"></param>
        public void SetScore(int score)
        {
            // Ignored while the form is missing or hidden.
            if (Page != null && Page.Visible)
            {
                Page.SetScore(score);
            }
        }

        /// <summary>
        /// 关闭时清除已有分数，避免在projector上赋分页关闭之前再次打开时拿到已有上次赋分页赋分结果
        /// </summary>
        /// <param name="hideOnly"></param>
        public override void Close(bool hideOnly)
        {
            // Page is not checked for null. A close before any open throws inside the try, is only
            // logged, and base.Close is then skipped.
            try
            {
                Page.ClearScore();
                base.Close(hideOnly);
            }
            catch (Exception e)
            {
                Logger.Instance.Error(e.Message);
            }
        }
    }
}
