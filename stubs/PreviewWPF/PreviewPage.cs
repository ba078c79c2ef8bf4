/*
 * A page of the WPF preview stand-in (PreviewActivityWPF): keeps the arguments it was opened with,
 * the messages and calls it received and whether it is shown; it has no window.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Enums;

namespace PreviewWPF
{
    public class PreviewPage : IPreviewPage
    {
        private readonly PreviewActivityWPF _activity;

        internal PreviewPage(PreviewActivityWPF activity, PreviewType previewType, int screenIndex)
        {
            _activity = activity;
            PreviewType = previewType;
            ScreenIndex = screenIndex;
            Calls = new List<string>();
        }

        public PreviewType PreviewType { get; private set; }

        public IntPtr PageHandle { get; private set; }

        public Control PageControl
        {
            get { return null; }
        }

        public LessionPreviewType LessionPreType { get; set; }

        public bool Visiable { get; private set; }

        public int ScreenIndex { get; set; }

        /// <summary>
        /// The arguments of the last Open, OpenAs, Next or AppendPreviewBox.
        /// </summary>
        public object[] Arguments { get; private set; }

        /// <summary>
        /// The actions called on the page, in order.
        /// </summary>
        public List<string> Calls { get; private set; }

        public event EventHandler Closed;

        public event EventHandler<ObjectEventArgs> PageObjectRemoved;

        public void Open(params object[] args)
        {
            Arguments = args;
            Visiable = true;
            _activity.Shown(this);
        }

        public void OpenAs(bool exclusive, params object[] args)
        {
            Open(args);
        }

        public void Next(int rpage, object data)
        {
            Arguments = new object[] { rpage, data };
        }

        public void AppendPreviewBox(params object[] args)
        {
            Arguments = args;
        }

        public void PostMessage(int wParam)
        {
            Calls.Add(wParam.ToString());
        }

        public void Call<TParam>(string action, TParam arg)
        {
            Calls.Add(action);
        }

        public void Call(string action)
        {
            Calls.Add(action);
        }

        public TReturn Call<TParam, TReturn>(string action, TParam arg)
        {
            Calls.Add(action);
            return default(TReturn);
        }

        /// <summary>
        /// Hides the page (hideOnly) or closes it: Closed is raised either way.
        /// </summary>
        public void Close(bool hideOnly = true)
        {
            Visiable = false;
            if (!hideOnly)
            {
                _activity.RemovePage(PreviewType, ScreenIndex);
            }
            if (Closed != null)
                Closed(this, EventArgs.Empty);
        }

        public void ManualClose()
        {
            Close(false);
        }

        public void Active()
        {
            _activity.Shown(this);
        }

        public void Statis()
        {
        }
    }
}
