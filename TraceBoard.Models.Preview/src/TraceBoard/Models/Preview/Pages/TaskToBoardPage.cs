/*
 * Shows a task on the board (LessionController.ShowTaskToBoard): its files (the HTML pages made
 * from an activity's pages, a probe's files or an exam's preview page) as page tiles of a grid
 * (MultiPreviewExForm) on its screen, each named after the task. Open takes (string[] files,
 * name); Close(true) hides the grid.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Preview.Pages.Forms;

namespace TraceBoard.Models.Preview.Pages
{
    public class TaskToBoardPage : PreviewPageBase<MultiPreviewExForm>
    {
        public TaskToBoardPage(IPreviewActivity activity)
            : base(activity)
        {
        }

        public override PreviewType PreviewType
        {
            get { return PreviewType.TaskToBoard; }
        }

        /// <summary>
        /// 0:文件路径 string[] 1:任务名称
        /// </summary>
        public override void OpenAs(bool exclusive, params object[] args)
        {
            // A tile per file, keyed by its path: the page itself (url), or the picture beside it
            // when the grid shows pictures.
            var results = new Dictionary<string, object>();
            foreach (string file in (string[])args[0])
            {
                dynamic item = MultiPreviewPage.CreateFileItem(file, args[1] as string, file, Path.ChangeExtension(file, ".jpg"));
                item.one = true;
                item.url = file;
                results[file] = item;
            }
            Host.BeginInvoke(new MethodInvoker(() =>
            {
                if (Page == null || Page.IsDisposed)
                    Page = new MultiPreviewExForm(LessionPreviewType.Examination, string.Empty);
                Page.ScreenIndex = ScreenIndex;
                Page.Prepare(results);
                base.OpenAs(exclusive, args);
            }), null);
        }
    }
}
