/*
 * Holds one shared lesson state: the current task, the last task, and a StuOperatingEnable
 * integer. Instance returns a single static object created when the class is initialized.
 * SetCurrentTask stores the same new task in both CurrentTask and LastTask. ClearCurrentTask nulls
 * only CurrentTask, so LastTask keeps the most recent task after a clear.
 */
using System;
using System.Web;
using TraceBoard.Models.Enums;

namespace TraceBoard.Models.ConstData.Utility
{
    public class LessionState
    {
        /// <summary>
        /// 课堂当前状态，必须单例模式
        /// </summary>
        public static LessionState Instance
        {
            get
            {
                return _state;
            }
        }

        /// <summary>
        /// 当前授课选项
        /// </summary>
        public LessionTask CurrentTask { set; get; }

        /// <summary>
        /// 上一次授课选项
        /// </summary>
        public LessionTask LastTask { set; get; }

        public int StuOperatingEnable { set; get; }

        /// <summary>
        /// 清空当前授课选项
        /// </summary>
        public void ClearCurrentTask()
        {
            CurrentTask = null;
        }

        /// <summary>
        /// 获取课堂状态对象
        /// </summary>
        /// <returns></returns>
        public LessionTask GetCurrentTask()
        {
            return CurrentTask;
        }

        /// <summary>
        /// 设置课堂状态对象
        /// </summary>
        /// <param name="type"></param>
        /// <param name="taskid"></param>
        public void SetCurrentTask(LessionPreviewType type, string taskid)
        {
            LessionTask task = new LessionTask();
            task.type = type;
            task.taskid = taskid;

            // Both properties refer to the same object, so changing a field through CurrentTask
            // before a clear also changes LastTask.
            CurrentTask = task;
            LastTask = task;
        }

        /// <summary>
        /// Created when the class is initialized, before Instance can return it; the property
        /// setters have no synchronization.
        /// </summary>
        private static LessionState _state = new LessionState();
    }

    /// <summary>
    /// 保存课堂状态set:控制和恢复，get:预览任务
    /// </summary>
    public class LessionTask
    {
        /// <summary>
        /// Preview type of the task, set from the type argument of SetCurrentTask.
        /// </summary>
        public LessionPreviewType type
        {
            set;
            get;
        }

        /// <summary>
        /// 课堂预览对象Id
        /// </summary>
        public String taskid
        {
            set;
            get;
        }
    }
}
