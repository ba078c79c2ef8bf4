/*
 * Stand-in for the PowerPoint application (COM server 91493441-5A91-11CF-8700-00AA0060263B), which
 * neither exists here nor can be created under Mono. `new Application()` gives this object. Like the
 * single-instance COM server, every such object is a reference to the one PowerPoint of the process:
 * they share its presentations, slide shows and event handlers. It has no window (HWND 0); it keeps
 * the presentations opened through Presentations.Open and the slide shows they run, and raises
 * PresentationBeforeClose, PresentationCloseFinal, SlideShowNextBuild, SlideShowOnPrevious,
 * SlideShowEnd and SlideSelectionChanged (it has no editing window: the slide selected is the slide
 * a show moves to) on the caller's thread.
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
        private static readonly object sync = new object();
        private static PresentationCollection presentations;
        private static readonly SlideShowWindowCollection slideShowWindows = new SlideShowWindowCollection();
        private static EApplication_PresentationBeforeCloseEventHandler presentationBeforeClose;
        private static EApplication_PresentationCloseFinalEventHandler presentationCloseFinal;
        private static EApplication_SlideShowNextBuildEventHandler slideShowNextBuild;
        private static EApplication_SlideShowOnPreviousEventHandler slideShowOnPrevious;
        private static EApplication_SlideShowEndEventHandler slideShowEnd;
        private static EApplication_SlideSelectionChangedEventHandler slideSelectionChanged;

        public PowerPointApplication()
        {
            lock (sync)
            {
                if (presentations == null)
                {
                    presentations = new PresentationCollection(this);
                }
            }
            Caption = "PowerPoint";
            Visible = MsoTriState.msoFalse;
        }

        public event EApplication_PresentationBeforeCloseEventHandler PresentationBeforeClose
        {
            add { lock (sync) presentationBeforeClose += value; }
            remove { lock (sync) presentationBeforeClose -= value; }
        }

        public event EApplication_PresentationCloseFinalEventHandler PresentationCloseFinal
        {
            add { lock (sync) presentationCloseFinal += value; }
            remove { lock (sync) presentationCloseFinal -= value; }
        }

        public event EApplication_SlideShowNextBuildEventHandler SlideShowNextBuild
        {
            add { lock (sync) slideShowNextBuild += value; }
            remove { lock (sync) slideShowNextBuild -= value; }
        }

        public event EApplication_SlideShowOnPreviousEventHandler SlideShowOnPrevious
        {
            add { lock (sync) slideShowOnPrevious += value; }
            remove { lock (sync) slideShowOnPrevious -= value; }
        }

        public event EApplication_SlideShowEndEventHandler SlideShowEnd
        {
            add { lock (sync) slideShowEnd += value; }
            remove { lock (sync) slideShowEnd -= value; }
        }

        public event EApplication_SlideSelectionChangedEventHandler SlideSelectionChanged
        {
            add { lock (sync) slideSelectionChanged += value; }
            remove { lock (sync) slideSelectionChanged -= value; }
        }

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
                lock (sync)
                {
                    if (presentations.Items.Count == 0)
                    {
                        throw new InvalidOperationException("No presentation is open.");
                    }
                    return presentations.Items[presentations.Items.Count - 1];
                }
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
            EApplication_PresentationBeforeCloseEventHandler beforeClose = presentationBeforeClose;
            if (beforeClose != null)
            {
                beforeClose(presentation, ref cancel);
            }
            if (cancel)
            {
                return false;
            }
            lock (sync)
            {
                presentations.Items.Remove(presentation);
            }
            EApplication_PresentationCloseFinalEventHandler closeFinal = presentationCloseFinal;
            if (closeFinal != null)
            {
                closeFinal(presentation);
            }
            return true;
        }

        internal void ShowStarted(SlideShowWindow window)
        {
            lock (sync)
            {
                slideShowWindows.Items.Add(window);
            }
        }

        internal void ShowEnded(SlideShowWindow window)
        {
            lock (sync)
            {
                slideShowWindows.Items.Remove(window);
            }
            EApplication_SlideShowEndEventHandler showEnd = slideShowEnd;
            if (showEnd != null)
            {
                showEnd(window.Presentation);
            }
        }

        internal void OnNextBuild(SlideShowWindow window)
        {
            EApplication_SlideShowNextBuildEventHandler nextBuild = slideShowNextBuild;
            if (nextBuild != null)
            {
                nextBuild(window);
            }
        }

        internal void OnPrevious(SlideShowWindow window)
        {
            EApplication_SlideShowOnPreviousEventHandler onPrevious = slideShowOnPrevious;
            if (onPrevious != null)
            {
                onPrevious(window);
            }
        }

        internal void OnSlideSelectionChanged(SlideRange slides)
        {
            EApplication_SlideSelectionChangedEventHandler selectionChanged = slideSelectionChanged;
            if (selectionChanged != null)
            {
                selectionChanged(slides);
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
                lock (sync)
                {
                    Items.Add(presentation);
                }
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
