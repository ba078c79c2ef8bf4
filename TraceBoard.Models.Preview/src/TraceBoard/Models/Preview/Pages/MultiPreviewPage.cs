/*
 * Shows several students' results of a task as a grid (MultiPreviewExForm) on its screen. Open
 * takes (LessionPreviewType, RStudent[], taskId, questionId[, parent window handle]) and builds one
 * tile item per student from the lesson's stored results: for examinations and homework the answer
 * page beside the answer image, for other tasks the uploaded file and its thumbnail (the .jpg that
 * the upload service writes beside a .tbk). AppendPreviewBox adds photo or recording results
 * (PhotoRecordPreview) to the grid, or replaces them when asked to clear.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Preview.Pages.Forms;

namespace TraceBoard.Models.Preview.Pages
{
    public class MultiPreviewPage : PreviewPageBase<MultiPreviewExForm>
    {
        private const int PhotoResultType = 1;

        /// <summary>
        /// The grid's items by result key, kept so appended results join those shown.
        /// </summary>
        private Dictionary<string, object> _results = new Dictionary<string, object>();
        private LessionPreviewType _type;
        private string _taskId = string.Empty;
        private int _parentViewHandle;

        public MultiPreviewPage(IPreviewActivity activity)
            : base(activity)
        {
        }

        public override PreviewType PreviewType
        {
            get { return PreviewType.MultiResultsView; }
        }

        /// <summary>
        /// 结果网格窗体
        /// </summary>
        public MultiPreviewExForm PageForm
        {
            get { return Page; }
        }

        /// <summary>
        /// 0:LessionPreviewType 1:RStudent[] 2:任务ID 3:题目ID [4:父窗口句柄]
        /// </summary>
        public override void OpenAs(bool exclusive, params object[] args)
        {
            _type = (LessionPreviewType)args[0];
            var students = (RStudent[])args[1];
            _taskId = args.Length > 2 ? args[2] as string : string.Empty;
            _parentViewHandle = args.Length > 4 && args[4] is int ? (int)args[4] : 0;

            var results = new Dictionary<string, object>();
            foreach (RStudent student in students)
            {
                results[student.rstudentid] = CreateItem(student.rstudentid, student.rstudentname, students.Length == 1);
            }
            Show(results, exclusive, args);
        }

        /// <summary>
        /// (int 类型, List&lt;PhotoRecordResult&gt;, int 是否清空) 或 (object[] 录音结果, int 是否清空)
        /// </summary>
        public override void AppendPreviewBox(params object[] args)
        {
            bool clear = Convert.ToInt32(args[args.Length - 1]) == 1;
            var results = clear ? new Dictionary<string, object>() : new Dictionary<string, object>(_results);
            if (args[0] is int)
            {
                _type = (int)args[0] == PhotoResultType ? LessionPreviewType.Image : LessionPreviewType.VideoFile;
                foreach (PhotoRecordResult result in (IEnumerable<PhotoRecordResult>)args[1])
                {
                    User student = ClassroomFacade.Instance.ClassRoom.GetStudent(result.UserId);
                    results[result.ResultId] = CreateFileItem(result.ResultId, student != null ? student.UserName : result.UserId, result.FilePath, result.FilePath);
                }
            }
            else
            {
                _type = LessionPreviewType.VideoFile;
                foreach (dynamic preview in (object[])args[0])
                {
                    results[(string)preview.taskid] = CreateFileItem((string)preview.studentid, (string)preview.studentname, (string)preview.record, (string)preview.PhotoLocalPath);
                }
            }
            Show(results, true, args);
        }

        private void Show(Dictionary<string, object> results, bool exclusive, object[] args)
        {
            object host = Activity.Host;
            ((ISynchronizeInvoke)host).BeginInvoke(new MethodInvoker(() =>
            {
                // A new task type gets a new grid, so its tiles are of the kind that type shows.
                if (Page == null || Page.IsDisposed || Page.PreviewFormType != _type)
                {
                    if (Page != null && !Page.IsDisposed)
                    {
                        Page.Close();
                    }
                    Page = new MultiPreviewExForm(_type, _taskId);
                }
                Page.ScreenIndex = ScreenIndex;
                Page.ParentViewHandle = _parentViewHandle;
                _results = results;
                Page.Prepare(results);
                base.OpenAs(exclusive, args);
            }), null);
        }

        /// <summary>
        /// One student's item: id, name, one (the only result: its page is loaded itself), url
        /// (the answer page), picurl (the thumbnail) and tbk (the result file).
        /// </summary>
        private object CreateItem(string studentId, string studentName, bool one)
        {
            var lession = ClassroomFacade.Instance.Lession;
            if (_type == LessionPreviewType.Examination || _type == LessionPreviewType.Homework)
            {
                string image = _type == LessionPreviewType.Examination
                    ? lession.GetExaminationAnswerImagePath(studentId, _taskId)
                    : lession.GetHomeworkResultImagePath(studentId);
                dynamic item = CreateFileItem(studentId, studentName, image, image);
                item.one = one;
                item.url = (image ?? string.Empty).Replace(".jpg", ".html");
                return item;
            }
            string file = lession.HasStudentResultReturnPath(_type, _taskId, studentId);
            return CreateFileItem(studentId, studentName, file, ThumbnailOf(file));
        }

        internal static object CreateFileItem(string id, string name, string file, string thumbnail)
        {
            dynamic item = new ExpandoObject();
            item.id = id;
            item.name = name;
            item.one = false;
            item.url = string.Empty;
            item.tbk = file ?? string.Empty;
            item.picurl = thumbnail ?? string.Empty;
            item.subType = 0;
            return item;
        }

        /// <summary>
        /// The upload service saves a .tbk's first page as a .jpg of the same name; other results
        /// are their own picture.
        /// </summary>
        private static string ThumbnailOf(string file)
        {
            if (string.IsNullOrEmpty(file)) return string.Empty;
            return Path.GetExtension(file).ToLower() == ".tbk" ? Path.ChangeExtension(file, ".jpg") : file;
        }
    }
}
