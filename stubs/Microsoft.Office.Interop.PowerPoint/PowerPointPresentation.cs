/*
 * Stand-in for a presentation open in PowerPoint: the .pptx is read into memory and kept as an
 * Open XML document (DocumentFormat.OpenXml), so tag and visibility changes made through its shapes
 * go into that document and Save/SaveAs write it back out. Slides follow the order of the
 * presentation's slide list. SlideShowSettings.Run starts a slide show without a window: its view
 * steps through the slides and the application raises the show events (the slide it moves to is
 * the selected slide). There is no printer: PrintOut fails as PowerPoint does when the printer is
 * missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Office.Core;
using P = DocumentFormat.OpenXml.Presentation;

namespace Microsoft.Office.Interop.PowerPoint
{
    internal class PowerPointPresentation : Presentation
    {
        private readonly PowerPointApplication application;
        private readonly MemoryStream stream;
        private readonly bool readOnly;
        private readonly SlideCollection slides;
        private readonly ShowSettings showSettings;
        private readonly Printing printOptions = new Printing();
        private ShowWindow showWindow;

        internal PowerPointPresentation(PowerPointApplication application, string fileName, bool readOnly, bool untitled)
        {
            this.application = application;
            this.readOnly = readOnly;
            stream = new MemoryStream();
            using (FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                file.CopyTo(stream);
            }
            Document = PresentationDocument.Open(stream, true);
            FullName = untitled ? string.Empty : fileName;
            Saved = MsoTriState.msoTrue;
            showSettings = new ShowSettings(this);

            PresentationPart presentationPart = Document.PresentationPart;
            List<PowerPointSlide> slideList = new List<PowerPointSlide>();
            P.SlideIdList slideIdList = presentationPart.Presentation.SlideIdList;
            if (slideIdList != null)
            {
                foreach (P.SlideId slideId in slideIdList.Elements<P.SlideId>())
                {
                    slideList.Add(new PowerPointSlide(this, (SlidePart)presentationPart.GetPartById(slideId.RelationshipId), (int)slideId.Id.Value));
                }
            }
            slides = new SlideCollection(slideList);
        }

        internal PresentationDocument Document { get; private set; }

        internal List<PowerPointSlide> SlideList
        {
            get { return slides.Items; }
        }

        public Slides Slides
        {
            get { return slides; }
        }

        public SlideShowSettings SlideShowSettings
        {
            get { return showSettings; }
        }

        public DocumentWindows Windows
        {
            get { return new NoWindows(); }
        }

        public string FullName { get; private set; }

        public string Path
        {
            get { return string.IsNullOrEmpty(FullName) ? string.Empty : System.IO.Path.GetDirectoryName(FullName); }
        }

        public MsoTriState Saved { get; set; }

        public PrintOptions PrintOptions
        {
            get { return printOptions; }
        }

        public bool Final { get; set; }

        /// <summary>
        /// The running slide show; PowerPoint fails here when no show runs.
        /// </summary>
        public SlideShowWindow SlideShowWindow
        {
            get
            {
                if (showWindow == null)
                {
                    throw new InvalidOperationException("No slide show is running.");
                }
                return showWindow;
            }
        }

        public void PrintOut(int From = -1, int To = -1, string PrintToFile = "", int Copies = 0, MsoTriState Collate = (MsoTriState)(-99))
        {
            throw new InvalidOperationException(string.Format("The printer \"{0}\" is not installed.", printOptions.ActivePrinter));
        }

        public void Save()
        {
            if (readOnly || string.IsNullOrEmpty(FullName))
            {
                throw new InvalidOperationException("The presentation is read-only or has no file name.");
            }
            WriteTo(FullName);
        }

        public void SaveAs(string FileName, PpSaveAsFileType FileFormat = PpSaveAsFileType.ppSaveAsDefault, MsoTriState EmbedTrueTypeFonts = MsoTriState.msoTriStateMixed)
        {
            if (FileFormat != PpSaveAsFileType.ppSaveAsDefault)
            {
                throw new NotSupportedException("The stand-in saves Open XML presentations only.");
            }
            string fileName = System.IO.Path.GetFullPath(FileName);
            WriteTo(fileName);
            FullName = fileName;
        }

        private void WriteTo(string fileName)
        {
            Document.Save();
            Document.SaveAs(fileName).Dispose();
            Saved = MsoTriState.msoTrue;
        }

        public void Close()
        {
            if (showWindow != null)
            {
                showWindow.View.Exit();
            }
            if (application.Remove(this))
            {
                Document.Dispose();
            }
        }

        internal void Changed()
        {
            Saved = MsoTriState.msoFalse;
        }

        private class SlideCollection : Slides
        {
            internal readonly List<PowerPointSlide> Items;

            internal SlideCollection(List<PowerPointSlide> items)
            {
                Items = items;
            }

            public int Count
            {
                get { return Items.Count; }
            }

            /// <summary>
            /// 1-based, as in PowerPoint.
            /// </summary>
            public Slide this[object Index]
            {
                get { return Items[Convert.ToInt32(Index) - 1]; }
            }

            public IEnumerator GetEnumerator()
            {
                return Items.ToArray().GetEnumerator();
            }
        }

        private class NoWindows : DocumentWindows
        {
            public int Count
            {
                get { return 0; }
            }

            public IEnumerator GetEnumerator()
            {
                return new object[0].GetEnumerator();
            }
        }

        private class Printing : PrintOptions
        {
            public MsoTriState PrintInBackground { get; set; }

            public PpPrintOutputType OutputType { get; set; }

            public string ActivePrinter { get; set; }
        }

        private class ShowSettings : SlideShowSettings
        {
            private readonly PowerPointPresentation presentation;

            internal ShowSettings(PowerPointPresentation presentation)
            {
                this.presentation = presentation;
                LoopUntilStopped = MsoTriState.msoFalse;
                ShowType = PpSlideShowType.ppShowTypeSpeaker;
                ShowScrollbar = MsoTriState.msoFalse;
            }

            public MsoTriState LoopUntilStopped { get; set; }

            public PpSlideShowType ShowType { get; set; }

            public MsoTriState ShowScrollbar { get; set; }

            /// <summary>
            /// Starts the show at the first slide, or returns the show already running.
            /// </summary>
            public SlideShowWindow Run()
            {
                if (presentation.showWindow == null)
                {
                    if (presentation.SlideList.Count == 0)
                    {
                        throw new InvalidOperationException("The presentation has no slides to show.");
                    }
                    presentation.showWindow = new ShowWindow(presentation);
                    presentation.application.ShowStarted(presentation.showWindow);
                }
                return presentation.showWindow;
            }
        }

        private class ShowWindow : SlideShowWindow
        {
            private readonly PowerPointPresentation presentation;
            private readonly ShowView view;

            internal ShowWindow(PowerPointPresentation presentation)
            {
                this.presentation = presentation;
                view = new ShowView(this);
            }

            public SlideShowView View
            {
                get { return view; }
            }

            public Presentation Presentation
            {
                get { return presentation; }
            }

            public int HWND
            {
                get { return 0; }
            }

            /// <summary>
            /// The show has no window to bring forward.
            /// </summary>
            public void Activate()
            {
            }

            private class ShowView : SlideShowView
            {
                private readonly ShowWindow window;
                private int slideIndex = 1;

                internal ShowView(ShowWindow window)
                {
                    this.window = window;
                }

                private PowerPointPresentation Presentation
                {
                    get { return window.presentation; }
                }

                public Slide Slide
                {
                    get { return Presentation.SlideList[slideIndex - 1]; }
                }

                public void GotoSlide(int Index, MsoTriState ResetSlide = MsoTriState.msoTrue)
                {
                    if (Index < 1 || Index > Presentation.SlideList.Count)
                    {
                        throw new ArgumentOutOfRangeException("Index");
                    }
                    slideIndex = Index;
                    Presentation.application.OnSlideSelectionChanged(new SlideSelection(Presentation, Slide));
                }

                /// <summary>
                /// The stand-in plays no animations, so each step shows the next slide; after the
                /// last slide the show starts over when LoopUntilStopped is set and ends otherwise.
                /// </summary>
                public void Next()
                {
                    if (slideIndex < Presentation.SlideList.Count)
                    {
                        slideIndex++;
                    }
                    else if (PowerPointApplication.IsTrue(Presentation.showSettings.LoopUntilStopped))
                    {
                        slideIndex = 1;
                    }
                    else
                    {
                        Exit();
                        return;
                    }
                    Presentation.application.OnNextBuild(window);
                    Presentation.application.OnSlideSelectionChanged(new SlideSelection(Presentation, Slide));
                }

                public void Previous()
                {
                    if (slideIndex > 1)
                    {
                        slideIndex--;
                        Presentation.application.OnPrevious(window);
                        Presentation.application.OnSlideSelectionChanged(new SlideSelection(Presentation, Slide));
                    }
                }

                public void Exit()
                {
                    if (Presentation.showWindow == window)
                    {
                        Presentation.showWindow = null;
                        Presentation.application.ShowEnded(window);
                    }
                }

                public Player Player(object ShapeId)
                {
                    throw new NotSupportedException("The PowerPoint stand-in plays no media.");
                }
            }

            /// <summary>
            /// The slide a show moves to, as the selection SlideSelectionChanged hands on.
            /// </summary>
            private class SlideSelection : SlideRange
            {
                private readonly Presentation presentation;
                private readonly Slide slide;

                internal SlideSelection(Presentation presentation, Slide slide)
                {
                    this.presentation = presentation;
                    this.slide = slide;
                }

                public object Parent
                {
                    get { return presentation; }
                }

                public int SlideID
                {
                    get { return slide.SlideID; }
                }

                public int SlideIndex
                {
                    get { return slide.SlideIndex; }
                }

                public IEnumerator GetEnumerator()
                {
                    return new[] { slide }.GetEnumerator();
                }
            }
        }
    }
}
