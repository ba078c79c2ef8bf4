using System;

namespace WelneZo.BeginClassLib
{
    /// <summary>
    /// 需要用户选择时的参数：课堂当前的状态
    /// </summary>
    public class DialogResultEventArgs : EventArgs
    {
        public DialogResultEventArgs(ClassState classState)
        {
            this.ClassState = classState;
        }

        /// <summary>
        /// 课堂当前的状态
        /// </summary>
        public ClassState ClassState { get; private set; }
    }
}
