using System;
using TraceBoard.Models.Data;
using System.ComponentModel.Design;
using System.Reactive.Subjects;

namespace TraceBoard.Models.Activities
{
    public interface ILessionActivity : IFormActivity
    {
        /// <summary>
        /// Current Ui instance name for sync ui info (such as class name, teacher name)
        /// </summary>
        
        string ClassName { get; set; }
        string TeacherName { get; set; }
        
        Subject<EventProgressDataArg> GetReceiveProgressTracker();
        Subject<EventProgressDataArg> GetSendProgressTracker();

        void ExitLession();
        void HideCutMask(int currentDisplayIndex);
        void NotifyScreenContent(string currentScreenInfo);
        void FireBroadcastCompeletedEvent();


        #region [event id for child ui extenstions]
        event EventHandler WhiteBoardPageAdded;
        event EventHandler WhiteBoardLoaded;
        event EventHandler ProjectorFilterChanged;
        event EventHandler ScreenDisplayChanged;
        event EventHandler ToggleBoardNameChanged;
        event EventHandler SaveAsScreenshot;

        event EventHandler StudentSendResultReceived;
        event EventHandler StudentSendingResult;
        event EventHandler StudentReceivingResult;
        event EventHandler ProgressTrackRequested;
        event EventHandler NotifyScreenContentRequested;
        event EventHandler ExitClicked;
        event EventHandler ShowPenSetting;// published when receive showpenset notify, teacherform will subscribe it to show pen setting panel (in floatexplorer)
        event EventHandler BroadcastCompleted;
        #endregion
    }
}
