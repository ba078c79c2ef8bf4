/*
 * Sorts the shapes of a PowerPoint slide into sendable or playable resources, then gives access to
 * each resource's data, media URL and playback. TBSlideEntity takes either a live interop Slide or
 * a CustomSlideReader. It scans the slide's shapes, builds a TBShapeResourceEntity for each
 * candidate, and keeps only those whose type is not NULL. Each resource entity is built from one
 * of the two shape sources, and the other stays null, so every later member branches on which one
 * is set. Exam data is the byte block between <EXAMDATA> tags, found either in clipboard data
 * after the shape is copied or in a file the reader exposes. That block is written to a
 * per-process cache file whose path is returned as a file URL.
 */
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.Linq;
using PPTLibEx;
using System.Diagnostics;
namespace  WelneZo.PPTDocumentViewEventExtends
{
    /// <summary>
    /// Holds one slide and the resources found on it. The constructors fill Resources from the
    /// shapes present at that moment, and nothing here rescans them later.
    /// </summary>
    public class TBSlideEntity
    {
        /// <summary>
        /// Set only by the Slide constructor; it stays null when the entity is built from a reader.
        /// </summary>
        public Slide PPTSlide { get; private set; }
        /// <summary>
        /// Set only by the reader constructor; it stays null when the entity is built from a Slide.
        /// </summary>
        public CustomSlideReader PPTSlideCR { get; private set; }
        public List<TBShapeResourceEntity> Resources { get; set; }
        /// <summary>
        /// A shape is a candidate if its ActionType tag is non-empty, it is a media object, or it
        /// is an OLE control. A null slide leaves Resources empty.
        /// </summary>
        public TBSlideEntity(Slide pptSlide)
        {
            PPTSlide = pptSlide;
            Resources = new List<TBShapeResourceEntity>();
            if (PPTSlide != null)
            {
                foreach (Shape ppts in PPTSlide.Shapes)
                {
                    if (!String.IsNullOrEmpty(ppts.Tags["ActionType"]) || ppts.Type == Microsoft.Office.Core.MsoShapeType.msoMedia || ppts.Type == Microsoft.Office.Core.MsoShapeType.msoOLEControlObject)
                    {
                        TBShapeResourceEntity tbre = null;
                        // Any exception while one shape is classified is swallowed, so that shape
                        // is left out and the scan goes on with the next one.
                        try
                        {
                            tbre = new TBShapeResourceEntity(ppts);
                        }
                        catch { }
                        // Candidates that got no usable type, for example sound-less media or a
                        // player control whose URL could not be read, are dropped here.
                        if (tbre != null && tbre.ResourceType != ShapeResourceTypes.NULL)
                        {
                            Resources.Add(tbre);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same scan as the Slide constructor, over the reader's shapes. Tag keys are upper-cased
        /// for the reader, as in every reader lookup in this file.
        /// </summary>
        public TBSlideEntity(CustomSlideReader pptSlide)
        {
            PPTSlideCR = pptSlide;
            Resources = new List<TBShapeResourceEntity>();
            if (PPTSlideCR != null)
            {
                // Writes the reader's shape count to the console each time this constructor runs
                // with a non-null reader.
                Console.WriteLine(PPTSlideCR.Shapes.Count);
                foreach (CustomShapeReader ppts in PPTSlideCR.Shapes)
                {
                    if (!String.IsNullOrEmpty(ppts.Tags["ActionType".ToUpper()]) || ppts.Type == Microsoft.Office.Core.MsoShapeType.msoMedia || ppts.Type == Microsoft.Office.Core.MsoShapeType.msoOLEControlObject)
                    {
                        TBShapeResourceEntity tbre = null;
                        try
                        {
                            tbre = new TBShapeResourceEntity(ppts);
                        }
                        catch { }
                        if (tbre != null && tbre.ResourceType != ShapeResourceTypes.NULL)
                        {
                            Resources.Add(tbre);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Classifies one shape and exposes its data. Which members give results depends on the
    /// constructor used: Play, Pause and Stop act only through the interop shape, GetMediaUrl only
    /// through the reader, and ResourceName and GetResourceData handle both.
    /// </summary>
    public class TBShapeResourceEntity
    {
        public Shape PPTShape { get; private set; }
        public CustomShapeReader PPTShapeCR { get; private set; }
        /// <summary>
        /// Set by the constructors from the ActionType tag or the shape type. A shape that matches
        /// no rule keeps the enum's default value.
        /// </summary>
        public ShapeResourceTypes ResourceType { get; set; }
        /// <summary>
        /// For OLE controls and for every non-media type, a non-empty AttachText tag wins over the
        /// shape name. For example, a Question shape tagged AttachText "Quiz 1" is named "Quiz 1",
        /// while a plain movie or sound shape always uses its Name. Any exception yields an empty
        /// string.
        /// </summary>
        public string ResourceName {
            get
            {
                string strResourceName = string.Empty;
                try
                {
                    if (PPTShape != null)
                    {
                        if (PPTShape.Type==Microsoft.Office.Core.MsoShapeType.msoOLEControlObject || !(ResourceType == ShapeResourceTypes.Movie || ResourceType == ShapeResourceTypes.Sound))
                        {
                            if (!String.IsNullOrEmpty(PPTShape.Tags["AttachText"]))
                                strResourceName = PPTShape.Tags["AttachText"];
                            else
                                strResourceName = PPTShape.Name;
                        }
                        else
                            strResourceName = PPTShape.Name;
                    }
                    else if (PPTShapeCR != null)
                    {
                        if (PPTShapeCR.Type == Microsoft.Office.Core.MsoShapeType.msoOLEControlObject || !(ResourceType == ShapeResourceTypes.Movie || ResourceType == ShapeResourceTypes.Sound))
                        {
                            if (!String.IsNullOrEmpty(PPTShapeCR.Tags["AttachText".ToUpper()]))
                                strResourceName = PPTShapeCR.Tags["AttachText".ToUpper()];
                            else
                                strResourceName = PPTShapeCR.Name;
                        }
                        else
                            strResourceName = PPTShapeCR.Name;
                    }
                }
                catch { }
                return strResourceName;
            } 
        }
        /// <summary>
        /// The ActionType tag is checked first, using exact, case-sensitive values. Only when it
        /// matches neither value does the shape type decide. Media that is neither movie nor sound,
        /// and OLE controls that are not media players, get no type.
        /// </summary>
        public TBShapeResourceEntity(Shape pptShape)
        {
            PPTShape = pptShape;
            if (PPTShape != null)
            {
                switch (PPTShape.Tags["ActionType"])
                {
                    case "SendQuestion":
                        ResourceType = ShapeResourceTypes.Question;
                        break;
                    case "SendExam":
                        ResourceType = ShapeResourceTypes.Exam;
                        break;
                    default:
                        if (PPTShape.Type == Microsoft.Office.Core.MsoShapeType.msoMedia)
                        {
                            if (PPTShape.MediaType == PpMediaType.ppMediaTypeMovie)
                            {
                                ResourceType = ShapeResourceTypes.Movie;
                            }
                            else if (PPTShape.MediaType == PpMediaType.ppMediaTypeSound)
                            {
                                ResourceType = ShapeResourceTypes.Sound;
                            }
                        }
                        else if (PPTShape.Type == Microsoft.Office.Core.MsoShapeType.msoOLEControlObject)
                        {
                            // Writes the shape Id to the console for each OLE control examined.
                            Console.WriteLine(PPTShape.Id);
                            // A media player control is recognised either by "WindowsMediaPlayer"
                            // in its name or by an OCXType tag of "WMPlayer".
                            if (PPTShape.Name.IndexOf("WindowsMediaPlayer") >= 0 || PPTShape.Tags["OCXType"] == "WMPlayer")
                            {
                                bool blnIntact = false;
                                // Reading URL through the late-bound control object is only a
                                // probe, and its value is thrown away. If the control cannot be
                                // reached the read throws, and the shape stays without a type
                                // instead of becoming a Movie.
                                try
                                {
                                    string mediaUrl = (string)PPTShape.OLEFormat.Object.URL;
                                    blnIntact = true;
                                }
                                catch { }
                                if (blnIntact)
                                {
                                    ResourceType = ShapeResourceTypes.Movie;
                                }
                            }
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Same classification as the Slide constructor, through the reader. The URL probe uses
        /// Get_OLEFormat_Object and discards its result.
        /// </summary>
        public TBShapeResourceEntity(CustomShapeReader pptShape)
        {
            PPTShapeCR = pptShape;
            if (PPTShapeCR != null)
            {
                switch (PPTShapeCR.Tags["ActionType".ToUpper()])
                {
                    case "SendQuestion":
                        ResourceType = ShapeResourceTypes.Question;
                        break;
                    case "SendExam":
                        ResourceType = ShapeResourceTypes.Exam;
                        break;
                    default:
                        if (PPTShapeCR.Type == Microsoft.Office.Core.MsoShapeType.msoMedia)
                        {
                            if (PPTShapeCR.MediaType == PpMediaType.ppMediaTypeMovie)
                            {
                                ResourceType = ShapeResourceTypes.Movie;
                            }
                            else if (PPTShapeCR.MediaType == PpMediaType.ppMediaTypeSound)
                            {
                                ResourceType = ShapeResourceTypes.Sound;
                            }
                        }
                        else if (PPTShapeCR.Type == Microsoft.Office.Core.MsoShapeType.msoOLEControlObject)
                        {
                            if (PPTShapeCR.Name.IndexOf("WindowsMediaPlayer") >= 0 || PPTShapeCR.Tags["OCXType".ToUpper()] == "WMPlayer")
                            {
                                bool blnIntact = false;
                                try
                                {
                                    PPTShapeCR.Get_OLEFormat_Object("URL");
                                    blnIntact = true;
                                }
                                catch { }
                                if (blnIntact)
                                {
                                    ResourceType = ShapeResourceTypes.Movie;
                                }
                            }
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Read by the Exam branch of GetResourceData: the interop path extracts only while this is
        /// empty or names no existing file.
        /// </summary>
        public string OLEDataPath{get;private set;}
        public object GetResourceData()
        {
            object resdata = null;
            switch (ResourceType)
            {
                case ShapeResourceTypes.Question:
                    if (PPTShape != null)
                    {
                        resdata = PPTShape.Tags["ActionData"];
                    }
                    else if (PPTShapeCR != null)
                    {
                        resdata = PPTShapeCR.Tags["ActionData".ToUpper()];
                    }
                    break;
                case ShapeResourceTypes.Exam:
                    string strExamOleDataPath = string.Empty;
                    if (PPTShape != null)
                    {
                        // Only OLE controls and pictures are handled on the interop path; other
                        // shape types give null.
                        if ((PPTShape.Type == Microsoft.Office.Core.MsoShapeType.msoOLEControlObject || PPTShape.Type == Microsoft.Office.Core.MsoShapeType.msoPicture) && (string.IsNullOrEmpty(OLEDataPath) || !System.IO.File.Exists(OLEDataPath)))
                        {
                            Shape pptMainShape = PPTShape;
                            if (PPTShape.Type == Microsoft.Office.Core.MsoShapeType.msoPicture)
                            {
                                // A picture can name, through its OLEObjectData tag, an embedded
                                // OLE object on the same slide. For example, "OLEObject:Exam1"
                                // selects the embedded object named "Exam1", and that object is
                                // copied instead of the picture. If no shape matches, or the
                                // parent is not a Slide, the picture itself is copied.
                                if (PPTShape.Tags["OLEObjectData"].IndexOf("OLEObject:") >= 0)
                                {
                                    try
                                    {
                                        if (PPTShape.Parent is Slide)
                                        {
                                            Slide parentslide = PPTShape.Parent as Slide;
                                            string OLEObjectName = PPTShape.Tags["OLEObjectData"].Replace("OLEObject:", "");
                                            foreach (Shape pptShape in parentslide.Shapes)
                                            {
                                                if (pptShape.Type == Microsoft.Office.Core.MsoShapeType.msoEmbeddedOLEObject && pptShape.Name == OLEObjectName)
                                                {
                                                    pptMainShape = pptShape;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    catch { }
                                }
                            }

                            if (pptMainShape != null)
                            {
                                // Copy replaces the system clipboard contents with the shape, and
                                // the clipboard is then read back. The extraction depends on this
                                // order, because it sees only what Copy placed there.
                                pptMainShape.Copy();
                                strExamOleDataPath = GetExamOleDataPathForClipboard();
                            }
                        }
                    }
                    else if (PPTShapeCR != null && PPTShapeCR.Shapes!=null && PPTShapeCR.Shapes.Count>0)
                    {
                        foreach (CustomShapeReader cpptShape in PPTShapeCR.Shapes)
                        {
                            if (cpptShape.Type == Microsoft.Office.Core.MsoShapeType.msoOLEControlObject)
                            {
                                string strOleDataFileName = cpptShape.GetOLEObjectDataFile();
                                if (!string.IsNullOrEmpty(strOleDataFileName) && System.IO.File.Exists(strOleDataFileName))
                                {
                                    try
                                    {
                                        // The file is opened read-only with read sharing. The
                                        // extraction closes the stream itself, and the using block
                                        // then disposes it again.
                                        using (System.IO.FileStream oleDataFStream = new System.IO.FileStream(strOleDataFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                                        {
                                            strExamOleDataPath = ExtractExamOleDataForMemoryStream(oleDataFStream);
                                        }
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                    // Both paths end here. Only a path to an existing file becomes a result, so
                    // failed or tagless extractions give null.
                    if (!string.IsNullOrEmpty(strExamOleDataPath) && System.IO.File.Exists(strExamOleDataPath))
                    {
                        resdata = "file://" + strExamOleDataPath;
                    }
                    break;
                case ShapeResourceTypes.Sound:
                    resdata = ResourceName;
                    break;
                case ShapeResourceTypes.Movie:
                        resdata =  ResourceName;
                    break;
            }
            return resdata;
        }
        /// <summary>
        /// Tries the two named formats first, then every other format the clipboard offers, with
        /// duplicates skipped. It stops at the first format whose payload yields a non-empty cache
        /// file. Otherwise the returned path is whatever the last attempt produced, which may be
        /// empty. Windows Forms clipboard calls need an STA thread.
        /// </summary>
        private string GetExamOleDataPathForClipboard()
        {
            string strExamOleDataPath = string.Empty;
            List<string> lstPossibleFormat=new List<string>(){"Office Drawing Shape Format","Embedded Object"};
            System.Windows.Forms.IDataObject iDataObject = System.Windows.Forms.Clipboard.GetDataObject();
            if (iDataObject != null)
            {
                try
                {
                    // Passing true also lists formats the data can be converted to, which widens
                    // the set of payloads tried.
                    string[] strFormats = iDataObject.GetFormats(true);
                    foreach (string strFormat in strFormats)
                    {
                        if (!lstPossibleFormat.Contains(strFormat))
                        {
                            lstPossibleFormat.Add(strFormat);
                        }
                    }

                    foreach (string posFormat in lstPossibleFormat)
                    {
                        // A failure on one format is swallowed so that the remaining formats are
                        // still tried.
                        try
                        {

                            if (iDataObject.GetDataPresent(posFormat))
                            {
                                var oleDataObject = iDataObject.GetData(posFormat);
                                // Only MemoryStream payloads can be scanned for the tags; payloads
                                // of any other type are skipped.
                                if (oleDataObject is System.IO.MemoryStream)
                                {
                                    var oleDataStream = oleDataObject as System.IO.MemoryStream;

                                    if (oleDataStream != null)
                                    {
                                            strExamOleDataPath = ExtractExamOleDataForMemoryStream(oleDataStream);
                                            // An extraction that found tags with nothing between
                                            // them creates a zero-length file, which does not end
                                            // the search.
                                            if (System.IO.File.Exists(strExamOleDataPath) && new System.IO.FileInfo(strExamOleDataPath).Length>0)
                                            {
                                                break;
                                            }
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                }
                catch { }
            }
            return strExamOleDataPath;
        }
        /// <summary>
        /// Reads the whole stream from position 0 and finds the last "&lt;EXAMDATA&gt;" and the
        /// last "&lt;/EXAMDATA&gt;" byte sequences. The bytes between them are written to a new
        /// cache file, whose path is returned. If either tag is missing, the result is an empty
        /// string and no file is written.
        /// </summary>
        private string ExtractExamOleDataForMemoryStream(System.IO.Stream oleDataStream)
        {
            string strExtractOleDataPath = string.Empty;
            if (oleDataStream != null)
            {
                oleDataStream.Position = 0;
                byte[] oleDataBytes=new byte[oleDataStream.Length];
                oleDataStream.Read(oleDataBytes, 0, oleDataBytes.Length);
                int startIndex=-1;
                int endIndex=-1;
                // The bound keeps i + 10 inside the array for the 11-byte closing tag. Later
                // matches overwrite earlier indexes, so the last occurrence of each tag is used.
                for (int i = 0; i <= oleDataBytes.Length-11; i++)
                {
                    if (oleDataBytes[i] == '<' && oleDataBytes[i + 1] == 'E' && oleDataBytes[i + 2] == 'X' && oleDataBytes[i + 3] == 'A' && oleDataBytes[i + 4] == 'M' && oleDataBytes[i + 5] == 'D' && oleDataBytes[i + 6] == 'A' && oleDataBytes[i + 7] == 'T' &&
                        oleDataBytes[i + 8] == 'A' && oleDataBytes[i + 9] == '>')
                    {
                        startIndex = i;
                    }
                    else if (oleDataBytes[i] == '<' && oleDataBytes[i + 1] == '/' && oleDataBytes[i + 2] == 'E' && oleDataBytes[i + 3] == 'X' && oleDataBytes[i + 4] == 'A' && oleDataBytes[i + 5] == 'M' && oleDataBytes[i + 6] == 'D' && oleDataBytes[i + 7] == 'A' &&
                       oleDataBytes[i + 8] == 'T' && oleDataBytes[i + 9] == 'A' && oleDataBytes[i + 10] == '>')
                    {
                        // endIndex points just past the closing tag's '>'.
                        endIndex = i + 11;
                    }
                }
                // The stream passed in is closed here, so callers cannot use it afterwards. This
                // includes the MemoryStream returned by the clipboard.
                oleDataStream.Close();
                oleDataStream.Dispose();
                // Both tags must be found, and the end must lie after the start.
                if (endIndex > startIndex && startIndex>=0)
                {
                    // The length leaves out both tags, 10 plus 11 bytes. For example, with
                    // startIndex 100 and 50 content bytes at 110 to 159, the closing tag starts at
                    // 160, endIndex is 171, and 171 - 100 - 21 = 50 bytes are copied from offset
                    // 110.
                    byte[] oleDataExBytes = new byte[endIndex - startIndex - 21];
                    Array.Copy(oleDataBytes, (startIndex + 10), oleDataExBytes, 0, oleDataExBytes.Length);
                    // The path is built from CommonApplicationData, the current process Id and a
                    // new GUID, so each call creates a separate .tbe file. No file is reused or
                    // deleted here.
                    strExtractOleDataPath = string.Format(@"{0}\WelneZo\ProcessDomWorks\{1}\ExamCache\{2}.tbe", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),Process.GetCurrentProcess().Id, Guid.NewGuid().ToString("N"));
                    // Creates the process-specific cache folder on first use; the call does
                    // nothing when the folder already exists.
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(strExtractOleDataPath));
                    using (System.IO.FileStream fstream = new System.IO.FileStream(strExtractOleDataPath, System.IO.FileMode.Create))
                    {
                        fstream.Write(oleDataExBytes, 0, oleDataExBytes.Length);
                    }
                }
            }
            return strExtractOleDataPath;
        }
        /// <summary>
        /// Gives a URL only for reader-based Movie and Sound entities. Interop-based entities, and
        /// any other type, return an empty string.
        /// </summary>
        public string GetMediaUrl()
        {
            string mediaurl = "";
            if (PPTShapeCR != null)
            {
                if (ResourceType == ShapeResourceTypes.Movie)
                {
                    if (PPTShapeCR.Type == Microsoft.Office.Core.MsoShapeType.msoOLEControlObject)
                    {
                        if (PPTShapeCR.Name.IndexOf("WindowsMediaPlayer") >= 0 || PPTShapeCR.Tags["OCXType".ToUpper()] == "WMPlayer")
                        {
                                // A media player control's URL goes through GetNewMediaUrl and is
                                // used as returned, without the file prefix added in the other
                                // branches.
                                mediaurl = PPTDocRunViewEventMonitor.GetNewMediaUrl(PPTShapeCR.Get_OLEFormat_Object("URL"));
                        }
                        else
                        {
                            mediaurl = "file://" + PPTShapeCR.GetMediaUrl();
                        }
                    }
                    else
                    {
                        mediaurl = "file://" + PPTShapeCR.GetMediaUrl();
                    }
                }
                else if (ResourceType == ShapeResourceTypes.Sound)
                {
                    mediaurl="file://" + PPTShapeCR.GetMediaUrl();
                }
            }
            return mediaurl;
        } 
        /// <summary>
        /// Starts playback of an interop-based Movie or Sound. A player control is started through
        /// its late-bound controls object; other media go through the show view's Player for the
        /// shape Id. It returns true only if the call did not throw. A null window, a reader-based
        /// entity or any other type gives false.
        /// </summary>
        public bool Play(SlideShowWindow slideShowWindow)
        {
            if (slideShowWindow == null)
                return false;
            bool blnFlag = false;
            if (ResourceType == ShapeResourceTypes.Movie ||ResourceType==ShapeResourceTypes.Sound)
            {
                if (PPTShape != null)
                {
                    if (PPTShape.Type == Microsoft.Office.Core.MsoShapeType.msoOLEControlObject)
                    {
                        // A player control is driven directly, without using the window, but a
                        // null window has already returned false above.
                        try { PPTShape.OLEFormat.Object.controls.play(); blnFlag = true; }
                        catch { }
                    }
                    else
                    {
                        try
                        {
                            // Player is looked up by the shape Id in the running show's view.
                            // Errors from the view are caught and reported as false.
                            slideShowWindow.View.Player(PPTShape.Id).Play();
                            blnFlag = true;
                        }
                        catch { }
                    }
                }
            }
            return blnFlag;
        }
        /// <summary>
        /// Same dispatch and result rules as Play, pausing instead of starting.
        /// </summary>
        public bool Pause(SlideShowWindow slideShowWindow)
        {
            if (slideShowWindow == null)
                return false;
            bool blnFlag = false;
            if (ResourceType == ShapeResourceTypes.Movie || ResourceType == ShapeResourceTypes.Sound)
            {
                if (PPTShape != null)
                {
                    if (PPTShape.Type == Microsoft.Office.Core.MsoShapeType.msoOLEControlObject)
                    {
                        try { PPTShape.OLEFormat.Object.controls.pause(); blnFlag = true; }
                        catch { }
                    }
                    else
                    {
                        try
                        {
                            slideShowWindow.View.Player(PPTShape.Id).Pause();
                            blnFlag = true;
                        }
                        catch { }
                    }
                }
            }
            return blnFlag;
        }
        /// <summary>
        /// Same dispatch and result rules as Play, stopping playback instead of starting it.
        /// </summary>
        public bool Stop(SlideShowWindow slideShowWindow)
        {
            if (slideShowWindow == null)
                return false;
            bool blnFlag = false;
            if (ResourceType == ShapeResourceTypes.Movie || ResourceType == ShapeResourceTypes.Sound)
            {
                if (PPTShape != null)
                {
                    if (PPTShape.Type == Microsoft.Office.Core.MsoShapeType.msoOLEControlObject)
                    {
                        try { PPTShape.OLEFormat.Object.controls.stop(); blnFlag = true; }
                        catch { }
                    }
                    else
                    {
                        try
                        {
                            slideShowWindow.View.Player(PPTShape.Id).Stop();
                            blnFlag = true;
                        }
                        catch { }
                    }
                }
            }
            return blnFlag;
        }
    }
}
