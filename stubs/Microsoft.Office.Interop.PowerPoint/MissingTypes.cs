/*
 * Stands in for the PowerPoint and Office type-library types that none of the embedded interop
 * copies (PowerPointControlLib, TraceBoard.Models.Preview, WelneZo.PPTDocumentViewEventExtends) carried but the code names: the coclass interfaces Application,
 * Presentation and Slide, the collections and print options they hand out, the enumerations and
 * the slide-show-end, slide-selection and close-final events. Application's CoClass attribute makes
 * `new Application()` create the plain stand-in PowerPointApplication (Mono cannot create the COM
 * server).
 */
using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    [ComImport]
    [Guid("91493442-5A91-11CF-8700-00AA0060263B")]
    [CoClass(typeof(PowerPointApplication))]
    public interface Application : _Application
    {
        SlideShowWindows SlideShowWindows { get; }

        string Version { get; }

        event EApplication_PresentationBeforeCloseEventHandler PresentationBeforeClose;

        event EApplication_SlideShowNextBuildEventHandler SlideShowNextBuild;

        event EApplication_SlideShowOnPreviousEventHandler SlideShowOnPrevious;

        event EApplication_SlideShowEndEventHandler SlideShowEnd;

        event EApplication_SlideSelectionChangedEventHandler SlideSelectionChanged;

        event EApplication_PresentationCloseFinalEventHandler PresentationCloseFinal;
    }

    public interface Presentation : _Presentation
    {
    }

    public interface Slide : _Slide
    {
        Shapes Shapes { get; }
    }

    public interface Collection : IEnumerable
    {
    }

    public interface SlideShowWindows : Collection
    {
        int Count { get; }
    }

    public interface DocumentWindows : Collection
    {
        int Count { get; }
    }

    public interface PrintOptions
    {
        MsoTriState PrintInBackground { get; set; }

        PpPrintOutputType OutputType { get; set; }

        string ActivePrinter { get; set; }
    }

    public enum PpPrintOutputType
    {
        ppPrintOutputSlides = 1
    }

    public enum PpSaveAsFileType
    {
        ppSaveAsDefault = 11
    }

    public enum PpSlideShowType
    {
        ppShowTypeSpeaker = 1,
        ppShowTypeWindow = 2,
        ppShowTypeKiosk = 3
    }

    public delegate void EApplication_SlideShowEndEventHandler([In] [MarshalAs(UnmanagedType.Interface)] Presentation Pres);

    public delegate void EApplication_SlideSelectionChangedEventHandler([In] [MarshalAs(UnmanagedType.Interface)] SlideRange SldRange);

    public delegate void EApplication_PresentationCloseFinalEventHandler([In] [MarshalAs(UnmanagedType.Interface)] Presentation Pres);
}

namespace Microsoft.Office.Core
{
    public enum MsoShapeType
    {
        msoAutoShape = 1,
        msoChart = 3,
        msoGroup = 6,
        msoEmbeddedOLEObject = 7,
        msoLine = 9,
        msoOLEControlObject = 12,
        msoPicture = 13,
        msoPlaceholder = 14,
        msoMedia = 16,
        msoTextBox = 17,
        msoTable = 19
    }

    public enum MsoZOrderCmd
    {
        msoBringToFront = 0,
        msoSendToBack = 1,
        msoBringForward = 2,
        msoSendBackward = 3
    }
}
