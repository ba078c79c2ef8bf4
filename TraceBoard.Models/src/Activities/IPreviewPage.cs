/*
 * Contract for one preview page: its type, native handle and WinForms control, opening, paging,
 * closing and activation, plus Call actions named by string that pass typed arguments and results.
 */
using System;
using System.Windows.Forms;
using TraceBoard.Models.Enums;

namespace TraceBoard.Models.Activities
{
    public interface IPreviewPage
    {
        PreviewType PreviewType { get; }
        IntPtr PageHandle { get; }

        void Open(params object[] args);

        Control PageControl { get; }

        LessionPreviewType LessionPreType { get; set; }

        void OpenAs(bool exclusive, params object[] args);

        void Next(int rpage, object data);


        void AppendPreviewBox(params object[] args);

        void PostMessage(int wParam);

        bool Visiable { get; }

        /// <summary>
        /// Actions are named by string, so a wrong name only shows at run time.
        /// </summary>
        void Call<TParam>(string action, TParam arg);

        void Call(string action);

        TReturn Call<TParam, TReturn>(string action, TParam arg);

        /// <summary>
        /// hideOnly defaults to true, so Close() hides the page unless false is passed.
        /// </summary>
        void Close(bool hideOnly = true);
        void ManualClose();

        void Active();


        event EventHandler Closed;

        void Statis();

        int ScreenIndex { get; set; }

        event EventHandler<ObjectEventArgs> PageObjectRemoved;
    }
}
