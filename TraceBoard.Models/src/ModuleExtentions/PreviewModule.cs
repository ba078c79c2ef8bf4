/*
 * Closes the preview window once the client moves on. A request whose rpid is in previewFilter
 * sets a previewState flag in the application state. The first later request outside that list,
 * while the flag is true, closes the current preview through ClassroomFacade and clears the flag.
 */
using System;
using System.Linq;
using TraceBoard.Core.Interfaces;
using TraceBoard.Core;

namespace TraceBoard.Models.ModuleExtentions
{
    /// <summary>
    /// close preview window when a request outside the preview filter follows a previewing request
    /// </summary>
    public class PreviewModule:IJModule
    {
        int[] previewFilter = new int[] { 100016, 100022, 100023, 100027, 100028, 100031, 100032, 100013, 100026 };
        private const string previewState = "previewState";

        public void Init(JApplication application)
        {
            application.BeginRequest += application_BeginRequest;
        }

        void application_BeginRequest(object sender, JEventArgs e)
        {
            var context = (JContext)sender;
            var requestId = (int)context.Request.Header["rpid"];
            // For example, 100016 then 100013 keep the flag set. A following 100001 closes the
            // preview once, and further non-listed requests find the flag false and do nothing.
            if (previewFilter.Contains(requestId))
                JApplication.Current.AppState[previewState] = true;
            else
            {
                // The key is checked before unboxing, because nothing stores it until a listed
                // request has arrived.
                if (JApplication.Current.AppState.ContailsKey(previewState) && (bool)JApplication.Current.AppState[previewState])
                {
                    ClassroomFacade.Instance.Preview.Current.Close(true);
                    JApplication.Current.AppState[previewState] = false;
                }
                return;
            }
        }

        public void Dispose()
        {
        }
    }
}
