/*
 * Stand-in for the PowerPoint application (COM server 91493441-5A91-11CF-8700-00AA0060263B), which
 * neither exists here nor can be created under Mono. `new Application()` gives this object. It has
 * no window (HWND 0) and lives in the calling process; it keeps the presentations opened through
 * Presentations.Open and the slide shows they run, and raises PresentationBeforeClose,
 * SlideShowNextBuild, SlideShowOnPrevious and SlideShowEnd on the caller's thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public class PowerPointApplication : Application
    {
        private readonly PresentationCollection presentations;
        private readonly SlideShowWindowCollection slideShowWindows = new SlideShowWindowCollection();

        public PowerPointApplication()
        {
            presentations = new PresentationCollection(this);
            Caption = "PowerPoint";
            Visible = MsoTriState.msoFalse;
        }

        public event EApplication_PresentationBeforeCloseEventHandler PresentationBeforeClose;
        public event EApplication_SlideShowNextBuildEventHandler SlideShowNextBuild;
        public event EApplication_SlideShowOnPreviousEventHandler SlideShowOnPrevious;
        public event EApplication_SlideShowEndEventHandler SlideShowEnd;

        public Presentations Presentations
        {
            get { return presentations; }
        }

        /// <summary>
        /// The presentation opened last that is still open; PowerPoint fails here when none is open.
        /// </summary>
        public Presentation ActivePresentation
        {
            get
            {
                if (presentations.Items.Count == 0)
                {
                    throw new InvalidOperationException("No presentation is open.");
                }
                return presentations.Items[presentations.Items.Count - 1];
            }
        }

        public string Caption { get; set; }

        public MsoTriState Visible { get; set; }

        public int HWND
        {
            get { return 0; }
        }

        public SlideShowWindows SlideShowWindows
        {
            get { return slideShowWindows; }
        }

        public string Version
        {
            get { return typeof(PowerPointApplication).Assembly.GetName().Version.ToString(); }
        }

        /// <summary>
        /// Closes every open presentation without saving it.
        /// </summary>
        public void Quit()
        {
            foreach (PowerPointPresentation presentation in presentations.Items.ToArray())
            {
                presentation.Close();
            }
        }

        internal static bool IsTrue(MsoTriState value)
        {
            return value == MsoTriState.msoTrue || value == MsoTriState.msoCTrue;
        }

        /// <summary>
        /// Raises PresentationBeforeClose and takes the presentation off the list unless a handler
        /// cancelled; returns whether it may close.
        /// </summary>
        internal bool Remove(PowerPointPresentation presentation)
        {
            bool cancel = false;
            if (PresentationBeforeClose != null)
            {
                PresentationBeforeClose(presentation, ref cancel);
            }
            if (!cancel)
            {
                presentations.Items.Remove(presentation);
            }
            return !cancel;
        }

        internal void ShowStarted(SlideShowWindow window)
        {
            slideShowWindows.Items.Add(window);
        }

        internal void ShowEnded(SlideShowWindow window)
        {
            slideShowWindows.Items.Remove(window);
            if (SlideShowEnd != null)
            {
                SlideShowEnd(window.Presentation as Presentation);
            }
        }

        internal void OnNextBuild(SlideShowWindow window)
        {
            if (SlideShowNextBuild != null)
            {
                SlideShowNextBuild(window);
            }
        }

        internal void OnPrevious(SlideShowWindow window)
        {
            if (SlideShowOnPrevious != null)
            {
                SlideShowOnPrevious(window);
            }
        }

        private class PresentationCollection : Presentations
        {
            private readonly PowerPointApplication application;
            internal readonly List<PowerPointPresentation> Items = new List<PowerPointPresentation>();

            internal PresentationCollection(PowerPointApplication application)
            {
                this.application = application;
            }

            public int Count
            {
                get { return Items.Count; }
            }

            /// <summary>
            /// Opens a .pptx (Open XML) file; WithWindow has no effect, the stand-in shows no
            /// document window.
            /// </summary>
            public Presentation Open(string FileName, MsoTriState ReadOnly = MsoTriState.msoFalse, MsoTriState Untitled = MsoTriState.msoFalse, MsoTriState WithWindow = MsoTriState.msoTrue)
            {
                PowerPointPresentation presentation = new PowerPointPresentation(application, Path.GetFullPath(FileName), IsTrue(ReadOnly), IsTrue(Untitled));
                Items.Add(presentation);
                return presentation;
            }

            public IEnumerator GetEnumerator()
            {
                return Items.ToArray().GetEnumerator();
            }
        }

        private class SlideShowWindowCollection : SlideShowWindows
        {
            internal readonly List<SlideShowWindow> Items = new List<SlideShowWindow>();

            public int Count
            {
                get { return Items.Count; }
            }

            public IEnumerator GetEnumerator()
            {
                return Items.ToArray().GetEnumerator();
            }
        }
    }
}
