/*
 * Holds one slide as a tree of SvgElement nodes, indexed by internal id in a hashtable and
 * anchored by a root, a full-size background rect, a background group and a foreground group.
 * Markup enters through Load, which walks an XmlTextReader node by node, builds elements through
 * the name-based AddElement dispatch and then fills in any missing anchors. GetXML and Write
 * serialize the anchors back out in the fixed order rect, background group, foreground group. A
 * PowerPoint slide carries its file as base64 text under the root, and its media folder travels as
 * a zipped, base64 ResourceData value packed and unpacked by the zip methods. Editing calls keep
 * the id map and the sibling links in step, deletion records undo operations through SvgOperation,
 * and drawing walks the two groups' children, then overlays the registered animated images.
 */
using System;
using System.Text;
using System.Drawing;
using System.Xml;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using SVGLib.Utils;
using System.Drawing.Drawing2D;

using System.Resources;
using FenmeNo.Logger;
using System.Security.Cryptography;
using System.Linq;

namespace SVGLib
{
    public class SvgDoc
    {
        /// <summary>
        /// Supplies the thumbnail for a PowerPoint slide from its file path; ThumbnailImage calls
        /// it without a null check, so a null delegate sends the getter into its catch and it
        /// returns null.
        /// </summary>
        public static Func<string, Image> GetPntThumbnail = null;
        /// <summary>
        /// Root element of the tree; null until a factory or Load builds one, and every flag
        /// property below treats null as no document.
        /// </summary>
        private SvgRoot m_root;

        /// <summary>
        /// Group whose Class is "background"; Load recognises it only as a direct child of the
        /// root, and Draw paints its children before the foreground group's.
        /// </summary>
        private SvgGroup m_bottomGroup;
        /// <summary>
        /// Full-size rect that carries the slide background colour; it is serialized only when its
        /// Fill is not white, and ThumbnailImage clears the bitmap with that fill rather than
        /// drawing the rect.
        /// </summary>
        private SvgRect m_bkColorRect;
        /// <summary>
        /// Group whose Class is "foreground"; it is the default parent for several Add methods and
        /// the only group that SvgOrderElement and GetMaxLevelOfShow look at.
        /// </summary>
        private SvgGroup m_topGroup;

        /// <summary>
        /// Every element of the tree keyed by its internal int id; lookups by id are direct, while
        /// lookups by GUID or by the id attribute scan all values in hashtable order.
        /// </summary>
        private Hashtable m_elements;
        /// <summary>
        /// Next internal id to hand out; it starts at 1 and only increases, because DelAllElements
        /// does not reset it, so a reload into the same document never reuses ids from the
        /// discarded tree.
        /// </summary>
        private int m_nNextId;

        private string m_sXmlDeclaration;
        private string m_sXmlDocType;
        /// <summary>
        /// Identifies the document; a fresh GUID by default, replaced by the root's GUID attribute
        /// on load or by the PowerPoint file name in CreateNewDocumentEx, and its "N" form names
        /// the temporary .pptx written while loading.
        /// </summary>
        public Guid m_GuidOfDocument;

        /// <summary>
        /// Svg for an ordinary whiteboard slide; any other value sends saving, zipping and loading
        /// through the PowerPoint file paths, and Load reads it from the root's SlideType attribute
        /// as an int.
        /// </summary>
        public SlideType SlideType = SlideType.Svg;
        /// <summary>
        /// Raw bytes of the PowerPoint file, filled from the base64 text under the root on load or
        /// from PowerPointFilePath by RefreshPowerPointDataFromFile; normally set through
        /// PowerPointbuffer.
        /// </summary>
        public byte[] pntContentbuffer = null;
        /// <summary>
        /// Disk path of the PowerPoint file; its directory and its name without extension derive
        /// the Temp copy, the media folder "name.files" and the zip "name.files.zip" used by the
        /// methods below.
        /// </summary>
        public string PowerPointFilePath = string.Empty;
        private char[] fixstr = new char[] { '\r', '\n', '\t' };
        public int SegmentLength = 5242880;

        /// <summary>
        /// For a non-Svg slide, prepares a copy of the PowerPoint file under a Temp folder beside
        /// it and returns whether OpenXmlPowerPoint.CopyPPTFile succeeded; an Svg slide always returns
        /// true. Write aborts when this returns false, so a failing copy stops the whole save. Any
        /// exception shows a warning and yields false.
        /// </summary>
        public bool ExtractionResource()
        {
            if (SlideType != SlideType.Svg)
            {
                string MainFilePath = PowerPointFilePath;
                try
                {
                  
                    // For "D:\a\b.pptx" this gives the copy "D:\a\Temp\b.pptx" and the media
                    // folder "D:\a\Temp\b.files".
                    string SingleFilePath = string.Format("{0}\\Temp\\{1}", Path.GetDirectoryName(MainFilePath), Path.GetFileName(MainFilePath));
                    string SingleMedia = string.Format("{0}\\Temp\\{1}.files", Path.GetDirectoryName(MainFilePath), Path.GetFileNameWithoutExtension(MainFilePath));
                    var DirePath = Path.GetDirectoryName(SingleFilePath);
                    // The Temp folder is created on first use; Directory.CreateDirectory also
                    // creates any missing parent folders.
                    if (!Directory.Exists(DirePath))
                    {
                        Directory.CreateDirectory(DirePath);
                    }
                    // A stale copy and media folder from an earlier save are removed before
                    // copying; failures are ignored, so a locked leftover does not stop the copy
                    // from being attempted.
                    try
                    {
                        if (File.Exists(SingleFilePath))
                        {                          
                            File.Delete(SingleFilePath);
                        }
                    }
                    catch
                    {
                    }

                    try
                    {
                        if (Directory.Exists(SingleMedia))
                        {
                            Directory.Delete(SingleMedia, true);
                        }
                    }
                    catch
                    {
                    }

                    bool success = WelneZo.OpenXmlPowerPoint.CopyPPTFile(MainFilePath, SingleFilePath, MainFilePath, true, null, true, true);
                    return success;
                }
                catch (Exception ex)
                {
                    MessageBox.Show( "ExtractionResource error.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Base64 text of the zipped media folder; Load reads it from the root's ResourceData
        /// attribute, ZipResourceData fills it and UnZipResourceData consumes it.
        /// </summary>
        public string ResourceData
        {
            get { return _resourceData; }
            set { _resourceData = value; }

        }
        string _resourceData;
        /// <summary>
        /// Packs the media folder of a non-Svg slide into ResourceData. The buffer is first
        /// reloaded from the file; then, if "&lt;path without extension&gt;.files" exists, the
        /// caller's zip callback writes "&lt;that folder&gt;.zip", whose bytes are read back as
        /// base64 before the zip is deleted. Example: "C:\t\abc.pptx" gives the folder
        /// "C:\t\abc.files" and the zip "C:\t\abc.files.zip". With no folder, ResourceData keeps
        /// its previous value.
        /// </summary>
        public void ZipResourceData(Action<string, string> zip)
        {
            try
            {
                if (SlideType != SlideType.Svg)
                {
                    RefreshPowerPointDataFromFile();
                }

                if (SlideType != SlideType.Svg)
                {
                    // A path with no '.' makes LastIndexOf return -1 and Substring throw, which
                    // the outer catch turns into a warning.
                    string SingleMedia = PowerPointFilePath.Substring(0, PowerPointFilePath.LastIndexOf("."))+".files";
                    string zipfile = SingleMedia + ".zip";
                    if (Directory.Exists(SingleMedia))
                    {
                        // The callback receives the zip path first and the folder to pack second.
                        zip(zipfile, SingleMedia);
                        ResourceData = Common.ReadFileBase64String(zipfile);
                        try
                        {
                            File.Delete(zipfile);
                        }
                        catch
                        {
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                MessageBox.Show("zip file error.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }



        /// <summary>
        /// Inverse of ZipResourceData: writes ResourceData to "&lt;path without
        /// extension&gt;.files.zip", lets the caller's unZip callback extract it into "&lt;path
        /// without extension&gt;.files", then deletes the zip. Nothing happens for an Svg slide or
        /// an empty ResourceData; the callback's bool result is not checked and any exception ends
        /// in a warning.
        /// </summary>
        public void UnZipResourceData(Func<string, string, bool> unZip)
        {
            try
            {
                if (SlideType != SlideType.Svg)
                {
                    if (!string.IsNullOrEmpty(ResourceData))
                    {
                        string SingleMedia = PowerPointFilePath.Substring(0, PowerPointFilePath.LastIndexOf(".")) + ".files";
                        string zipfile = PowerPointFilePath.Substring(0, PowerPointFilePath.LastIndexOf(".")) + ".files" + ".zip";
                        Common.SaveFileByFileStream(zipfile, ResourceData);
                        unZip(zipfile, SingleMedia);
                        try
                        {
                            File.Delete(zipfile);
                        }
                        catch { }
                    }
                }
            }

            catch (Exception ex)
            {
                MessageBox.Show("unzip file error.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        public byte[] PowerPointbuffer
        {
            get
            {
                return this.pntContentbuffer;
            }
            set
            {
                if (value != null && value.Length > 104857600)
                {
                    pntContentbuffer = null;
                    MessageBox.Show("PowerPoint页面文件过大，将会导致保存失败！", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    this.pntContentbuffer = value;
                }
                // Every assignment, whichever branch ran, ends with a forced garbage collection
                // and a wait for pending finalizers.
                GC.Collect();

                GC.WaitForPendingFinalizers();
            }
        }


        /// <summary>
        /// Renders the slide to a new bitmap on every read, and the caller owns the returned image.
        /// A PowerPoint slide defers to GetPntThumbnail; any other slide is drawn at the root's
        /// Width by Height in pixels. Any exception, including a Width or Height that int.Parse
        /// rejects such as "100%", makes the getter return null.
        /// </summary>
        public Image ThumbnailImage {

            get {
                Graphics g = null;
                try
                {
                    if (SlideType == SlideType.PowerPoint)
                    {
                        return GetPntThumbnail(PowerPointFilePath);
                    }
                    else
                    {
                        // Root Width and Height are strings; CreateNewDocument fills them with the
                        // primary screen size, so "1920" and "1080" give a 1920 by 1080, 24-bit
                        // bitmap.
                        Bitmap bmp = new Bitmap(int.Parse(m_root.Width), int.Parse(m_root.Height), System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                        g = Graphics.FromImage(bmp);
                        g.CompositingQuality = CompositingQuality.HighQuality;
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        g.SmoothingMode = SmoothingMode.HighQuality;
                        // Draw does not paint the background rect, so its colour is applied here
                        // by clearing; a null rect and a white fill both clear to white.
                        g.Clear(m_bkColorRect != null && m_bkColorRect.Fill != Color.White ? m_bkColorRect.Fill : Color.White);
                        Draw(g);
                        // Passing 255 as the current show order paints every animated image whose
                        // OrderOfShow parses to 255 or less over the shapes.
                        DrawAnimatorImage(g, 255);
                        return bmp;
                    }
                }
                catch (Exception)
                {

                    return null;
                }
                finally
                {
                    // Only the Graphics is disposed here; the bitmap is returned undisposed.
                    try
                    {
                        if (null != g)
                        {
                            g.Dispose();
                            g = null;
                        }
                    }
                    catch(Exception ex)
                    {
                        
                    }
                }
            }
        }

        /// <summary>
        /// Private, so documents come only from CreateNewDocument, CreateNewDocumentEx or the
        /// LoadFrom methods; all anchors start null and a new GUID is drawn.
        /// </summary>
        private SvgDoc()
        {
            m_root = null;
            m_topGroup = null;
            m_bottomGroup = null;
            m_bkColorRect = null;
            m_nNextId = 1;
            m_elements = new Hashtable();
            m_GuidOfDocument = Guid.NewGuid();
        }
        /// <summary>
        /// Counts every registered element, the root and the anchor elements included.
        /// </summary>
        public int Count
        {
            get
            {
                return m_elements.Count;
            }
        }

        /// <summary>
        /// This and the flag properties after it forward to the root; they read false and ignore
        /// writes while no root exists.
        /// </summary>
        public bool ShowScreenShade
        {
            get
            {
                if (m_root == null) return false;
                else return m_root.ShowScreenShade;
            }
            set
            {
                if (m_root == null)
                    return;
                else
                    m_root.ShowScreenShade = value;
            }
        }

        public bool ShowSpotLight
        {
            get
            {
                if (m_root == null) return false;
                else return m_root.ShowSpotLight;
            }
            set
            {
                if (m_root == null)
                    return;
                else
                    m_root.ShowSpotLight = value;
            }
        }

        /// <summary>
        /// 自研
        /// </summary>
        public bool ShowSelfResearch
        {
            get
            {
                if (m_root == null) return false;
                else return m_root.ShowSelfResearch;
            }
            set
            {
                if (m_root == null)
                    return;
                else
                    m_root.ShowSelfResearch = value;
            }
        }
        /// <summary>
        /// 共研
        /// </summary>
        public bool ShowCoResearch
        {
            get
            {
                if (m_root == null) return false;
                else return m_root.ShowCoResearch;
            }
            set
            {
                if (m_root == null)
                    return;
                else
                    m_root.ShowCoResearch = value;
            }
        }

        public bool IsAssignmentToday
        {
            get
            {
                if (m_root == null) return false;
                else return m_root.IsAssignmentToday;
            }
            set
            {
                if (m_root == null)
                    return;
                else
                    m_root.IsAssignmentToday = value;
            }
        }

        /// <summary>
        /// 导学
        /// </summary>
        public bool IsGuidToday
        {
            get
            {
                if (m_root == null) return false;
                else return m_root.IsGuideToday;
            }
            set
            {
                if (m_root == null)
                    return;
                else
                    m_root.IsGuideToday = value;
            }
        }

       
        public bool IsSummaryToday
        {
            get
            {
                if (m_root == null) return false;
                else return m_root.IsSummaryToday;
            }
            set
            {
                if (m_root == null)
                    return;
                else
                    m_root.IsSummaryToday = value;
            }
        }

        public delegate void OnEnumerateItem(SvgElement ele);
        /// <summary>
        /// Calls back once per registered element in hashtable order, which is neither id order nor
        /// tree order. The callback must not add or remove elements, since changing a Hashtable
        /// during foreach makes the enumerator throw InvalidOperationException.
        /// </summary>
        public void EnumerateItem(OnEnumerateItem callback)
        {
            SvgElement ele;
            foreach (DictionaryEntry item in m_elements)
            {
                ele = (SvgElement)(item.Value);
                callback(ele);
            }
        }

        /// <summary>
        /// Re-keys an element under a new id. If id_new is already held by another element,
        /// Hashtable.Add throws ArgumentException after the old key is gone and the element's id
        /// has changed, leaving the element out of the map.
        /// </summary>
        public void ChangeID(SvgElement ele, int id_new)
        {
            m_elements.Remove(ele.getInternalId());
            ele.setInternalId(id_new);

            m_elements.Add(id_new, ele);
        }

        /// <summary>
        /// Registers an element under a fresh id from m_nNextId, dropping the entry under its
        /// current id first, so attaching the same element twice gives it a new id each time. It
        /// does not link the element into the tree.
        /// </summary>
        public void AttachElement(SvgElement ele)
        {

            if (m_elements.ContainsKey(ele.getInternalId()))
                m_elements.Remove(ele.getInternalId());
            ele.setInternalId(m_nNextId++);

            m_elements.Add(ele.getInternalId(), ele);
        }

        /// <summary>
        /// Builds an empty slide: a root sized to the primary screen with shade and spotlight off,
        /// then, as root children, a full-size white background rect, the "background" group and
        /// the "foreground" group. The root takes id 1 and is registered by hand because
        /// AddElement(parent, ele) does nothing while m_root is null. Write emits the groups only
        /// once they have children.
        /// </summary>
        public static SvgDoc CreateNewDocument()
        {
            SvgDoc doc = new SvgDoc();
            if (doc.m_root != null)
            {
                doc.m_root = null;
                doc.m_topGroup = null;
                doc.m_bottomGroup = null;
                doc.m_bkColorRect = null;

                doc.m_nNextId = 1;
                doc.m_elements.Clear();
            }

            doc.m_root = new SvgRoot(doc);
            doc.m_root.setInternalId(doc.m_nNextId++);
            doc.m_elements.Add(doc.m_root.getInternalId(), doc.m_root);

            doc.m_root.Width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width.ToString();
            doc.m_root.Height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height.ToString();
            doc.m_root.ShowScreenShade = false;
            doc.m_root.ShowSpotLight = false;

            doc.m_bkColorRect = new SvgRect(doc);
            doc.AddElement(doc.m_root, doc.m_bkColorRect);
            doc.m_bkColorRect.X = "0";
            doc.m_bkColorRect.Y = "0";
            doc.m_bkColorRect.Height = "100%";
            doc.m_bkColorRect.Width = "100%";
            doc.m_bkColorRect.Fill = Color.White;
            doc.m_bkColorRect.StrokeWidth = 0;
            // FinishEleAttr runs after every attribute is set, the same order Load follows for
            // parsed elements.
            doc.m_bkColorRect.FinishEleAttr();
            doc.m_bottomGroup = new SvgGroup(doc);
            doc.AddElement(doc.m_root, doc.m_bottomGroup);
            doc.m_bottomGroup.SetAttributeValue(SvgAttribute.SvgAttributeType.attrStyle_Class, "background");

            doc.m_topGroup = new SvgGroup(doc);
            doc.AddElement(doc.m_root, doc.m_topGroup);
            doc.m_topGroup.SetAttributeValue(SvgAttribute.SvgAttributeType.attrStyle_Class, "foreground");

            return doc;
        }


        /// <summary>
        /// Builds the same tree as CreateNewDocument and records the slide type. For a PowerPoint
        /// slide it also stores the path and takes the document GUID from the file name, so the
        /// name Common.GetFileName returns must parse as a GUID or Guid.Parse throws
        /// FormatException. Load names its temporary .pptx after this GUID, which keeps the two in
        /// step.
        /// </summary>
        public static SvgDoc CreateNewDocumentEx(SlideType slideType, string PPTFilePath)
        {
            SvgDoc doc = new SvgDoc();
            if (doc.m_root != null)
            {
                doc.m_root = null;
                doc.m_topGroup = null;
                doc.m_bottomGroup = null;
                doc.m_bkColorRect = null;

                doc.m_nNextId = 1;
                doc.m_elements.Clear();
            }

            doc.m_root = new SvgRoot(doc);
            doc.m_root.setInternalId(doc.m_nNextId++);
            doc.m_elements.Add(doc.m_root.getInternalId(), doc.m_root);

            doc.m_root.Width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width.ToString();
            doc.m_root.Height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height.ToString();
            doc.m_root.ShowScreenShade = false;
            doc.m_root.ShowSpotLight = false;

            doc.m_bkColorRect = new SvgRect(doc);
            doc.AddElement(doc.m_root, doc.m_bkColorRect);
            doc.m_bkColorRect.X = "0";
            doc.m_bkColorRect.Y = "0";
            doc.m_bkColorRect.Height = "100%";
            doc.m_bkColorRect.Width = "100%";
            doc.m_bkColorRect.Fill = Color.White;
            doc.m_bkColorRect.StrokeWidth = 0;
            doc.m_bkColorRect.FinishEleAttr();
            doc.m_bottomGroup = new SvgGroup(doc);
            doc.AddElement(doc.m_root, doc.m_bottomGroup);
            doc.m_bottomGroup.SetAttributeValue(SvgAttribute.SvgAttributeType.attrStyle_Class, "background");

            doc.m_topGroup = new SvgGroup(doc);
            doc.AddElement(doc.m_root, doc.m_topGroup);
            doc.m_topGroup.SetAttributeValue(SvgAttribute.SvgAttributeType.attrStyle_Class, "foreground");

            doc.SlideType = slideType;
            if (slideType == SlideType.PowerPoint)
            {
                doc.PowerPointFilePath = PPTFilePath;
                doc.m_GuidOfDocument = Guid.Parse(Common.GetFileName(PPTFilePath));
            }

            return doc;
        }



        /// <summary>
        /// Parses one svg tree from a reader positioned at or before the root tag. cur_ele is the
        /// open parent: each start tag adds a child under it and becomes the new parent unless it
        /// is self-closing, and each end tag steps back to the parent. Returns false when an
        /// element cannot be created or an exception escapes; on success missing anchors are added
        /// and the root is finished.
        /// </summary>
        private bool Load(XmlTextReader reader)
        {
            // Loading into a document that already has a tree discards all of it first; this is
            // how LoadFromFile replaces the default tree from CreateNewDocument.
            if (m_root != null)
                DelAllElements();

            bool bSucceeded = true;
            bool bStop = false;

            try
            {
                SvgElement cur_ele = null;
                // Each pass handles the current node and Read advances at the bottom of the loop;
                // a freshly created reader starts on node type None, which falls to the default
                // case.
                while (bSucceeded && !bStop)
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            {
                                bool bConvert = false;
                                // The first element must be svg; anything else throws, and the
                                // outer catch turns that into a false result.
                                if (m_root == null && !(reader.Name.Equals("svg")))
                                {
                                    throw new Exception("Bad File Format!");
                                }

                                // For "svg" this replaces m_root itself; other names are created
                                // under cur_ele. A null result, possible when an unknown name has
                                // no parent and no callback creates it, ends parsing as a failure.
                                SvgElement ele = AddElement(cur_ele, reader.Name);
                                if (ele == null)
                                {
                                    bSucceeded = false;
                                    break;
                                }

                                cur_ele = ele;
                                // A self-closing tag produces no EndElement node, so the parent is
                                // restored here instead.
                                if (reader.IsEmptyElement)
                                {
                                    cur_ele = cur_ele.getParent();
                                }

                                // Only the root's attributes go through the intercepting switch
                                // below.
                                if (reader.Name == "svg")
                                {
                                    bConvert = true;
                                    (ele as SvgRoot).m_bConvert = true;
                                }

                                try
                                {
                                    bool attr = reader.MoveToFirstAttribute();
                                    while (attr)
                                    {

                                        if (bConvert)
                                        {
                                            // Names are compared upper-cased and trimmed, so
                                            // SlideType and slidetype both match; these three
                                            // values are kept on the document and not handed to
                                            // the root element.
                                            switch (reader.Name.ToUpper().Trim())
                                            {
                                                case "SLIDETYPE":
                                                    // The attribute holds the enum's int value, as Write
                                                    // produces it; a non-numeric value throws and fails
                                                    // the load.
                                                    this.SlideType = (SlideType)int.Parse(reader.Value.Trim());
                                                    break;
                                                case "RESOURCEDATA":
                                                    this.ResourceData = reader.Value.Trim();
                                                    break;
                                                case "GUID":
                                                    this.m_GuidOfDocument = Guid.Parse(reader.Value.Trim());
                                                    break;
                                                default:
                                                    ele.SetAttributeValue(reader.Name, reader.Value);
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            // With Common.PadFile set, an image's pixels come from
                                            // the file named by its ImageHref attribute relative
                                            // to Common.FilePath, and its xlink:href
                                            // attribute is dropped; other attributes of the image
                                            // are set as usual.
                                            if (Common.PadFile && ele is SvgImage)
                                            {

                                                switch (reader.Name.ToUpper().Trim())
                                                {
                                                    case "IMAGEHREF":
                                                        try
                                                        {
                                                            string fileName = Path.Combine(Common.FilePath, reader.Value.ToString());
                                                            // The file is read only when its full path resolves
                                                            // inside FilePath: with base "C:\Slides" the
                                                            // value "..\x.png" resolves to "C:\x.png" and is
                                                            // skipped. Errors reading the image are swallowed,
                                                            // so the rest of the element still loads.
                                                            if (IsInsideFolder(Common.FilePath, fileName) && File.Exists(fileName))
                                                                (ele as SvgImage).EncodeWithImage(Image.FromFile(fileName));
                                                        }
                                                        catch { }
                                                        break;
                                                    case "XLINK:HREF":
                                                        break;
                                                    default:
                                                        ele.SetAttributeValue(reader.Name, reader.Value);
                                                        break;
                                                }

                                            }
                                            else
                                                ele.SetAttributeValue(reader.Name, reader.Value);
                                        }

                                        attr = reader.MoveToNextAttribute();
                                    }

                                    ele.FinishEleAttr();
                                    // Anchors are picked only among the root's direct children: a
                                    // group by Class "background" or "foreground", compared
                                    // without case, and any rect as the background rect, so a
                                    // later rect directly under the root replaces an earlier one.
                                    if (m_root != null && ele.getParent() == m_root)
                                    {
                                        if (ele.ElementType == SvgElement.SvgElementType.typeGroup)
                                        {
                                            if (String.Compare(((SvgGroup)ele).Class, "background", true) == 0)
                                                m_bottomGroup = ele as SvgGroup;
                                            else if (String.Compare(((SvgGroup)ele).Class, "foreground", true) == 0)
                                                m_topGroup = ele as SvgGroup;
                                        }
                                        else if (ele.ElementType == SvgElement.SvgElementType.typeRect)
                                            m_bkColorRect = ele as SvgRect;
                                    }
                                }
                                catch (Exception)
                                {
                                    // An attribute error removes the half-built element with its
                                    // children, but parsing continues and the load can still
                                    // succeed.
                                    DeleteElement(ele);
                                }

                                break;
                            }

                        case XmlNodeType.Text:
                            {
                                if (cur_ele != null)
                                {
                                    // Text directly under the root of a PowerPoint slide is the
                                    // base64 of the whole .pptx. It is decoded into
                                    // PowerPointbuffer and written to Common.TempPath as "<GUID in
                                    // N form>.pptx", which becomes PowerPointFilePath; the GUID
                                    // attribute sits on the root tag, so it has been read before
                                    // this text arrives.
                                    if ((cur_ele is SvgRoot) && this.SlideType == SlideType.PowerPoint)
                                    {
                                        char[] fixstr = { '\r', '\n', '\t' };
                                        string SingleFilePath = Path.Combine(Common.TempPath, this.m_GuidOfDocument.ToString("N") + ".pptx");
                                        // A leading or trailing CR, LF or tab from indentation
                                        // makes the text get trimmed of those characters before
                                        // decoding; otherwise it is decoded as it stands.
                                        if (reader.Value.EndsWith("\r")
                                            || reader.Value.EndsWith("\n")
                                            || reader.Value.EndsWith("\t")
                                            || reader.Value.StartsWith("\r")
                                            || reader.Value.StartsWith("\n")
                                            || reader.Value.StartsWith("\t"))
                                            this.PowerPointbuffer = System.Convert.FromBase64String(reader.Value.Trim(fixstr));
                                        else
                                            this.PowerPointbuffer = System.Convert.FromBase64String(reader.Value);
                                        this.PowerPointFilePath = SingleFilePath;
                                        // The old temporary file and its "<name>.files" media
                                        // folder are removed before the new bytes are written;
                                        // failures are ignored.
                                        try
                                        {
                                            if (File.Exists(SingleFilePath))
                                            {
                                                File.Delete(SingleFilePath);
                                            }
                                            string SingleMedia = SingleFilePath.Substring(0, SingleFilePath.LastIndexOf(".")) + ".files";

                                            if (Directory.Exists(SingleMedia))
                                            {
                                                Directory.Delete(SingleMedia, true);
                                            }
                                        }
                                        catch
                                        {
                                        }

                                        // Writing after the cleanup leaves PowerPointFilePath
                                        // pointing at the freshly decoded bytes.
                                        Common.SaveFileByFileStream(SingleFilePath, this.PowerPointbuffer);

                                    }
                                    else
                                    {
                                        // Any other text becomes the current element's content,
                                        // unescaped by XmlTextToString.
                                        cur_ele.setElementValue(SVGLib.Utils.Convert.XmlTextToString(reader.Value, false));
                                    }
                                }

                                break;
                            }

                        case XmlNodeType.EndElement:
                            {
                                // Only the closing svg tag stops the loop; anything after it in
                                // the reader is left unread.
                                if (reader.Name.Equals("svg"))
                                {
                                    bStop = true;
                                }
                                else if (cur_ele != null)
                                    cur_ele = cur_ele.getParent();

                                break;
                            }

                        case XmlNodeType.Attribute:
                            {
                                break;
                            }

                        case XmlNodeType.CDATA:
                            {
                                break;
                            }

                        case XmlNodeType.EntityReference:
                            {
                                break;
                            }

                        case XmlNodeType.ProcessingInstruction:
                            {
                                break;
                            }

                        case XmlNodeType.Comment:
                            {
                                break;
                            }

                        case XmlNodeType.Document:
                            {
                                break;
                            }

                        default:
                            {
                                break;
                            }
                    }

                    reader.Read();


                }
            }

            catch (XmlException ex1)
            {
                // XML syntax errors and any other exception are logged and turn the result false;
                // the partly built tree remains until the caller disposes the document.
                TestLog.WriteLogAndRow(string.Format("Message={0},Source={1},StackTrace={2}", ex1.Message, ex1.Source, ex1.StackTrace), "SvgDoc--load(XmlTextReader reader)", "632", false, false);
                bSucceeded = false;
            }

            catch (Exception ex2)
            {
                bSucceeded = false;
                TestLog.WriteLogAndRow(string.Format("Message={0},Source={1},StackTrace={2}", ex2.Message, ex2.Source, ex2.StackTrace), "SvgDoc--load(XmlTextReader reader)", "643", false, false);
            }

            if (bSucceeded)
            {
                // An Svg slide gets missing anchors through AddNeedSvgElement, which can also
                // reorder them, and its top-level groups' bounds recomputed; other slide types
                // only get each missing anchor added under the root.
                if (this.SlideType == SlideType.Svg)
                {
                    AddNeedSvgElement();
                    ResetGroupRect();
                }
                else
                {
                    if (m_bkColorRect == null)
                    {
                        m_bkColorRect = new SvgRect(this);
                        AddElement(m_root, m_bkColorRect);
                        m_bkColorRect.X = "0";
                        m_bkColorRect.Y = "0";
                        m_bkColorRect.Height = "100%";
                        m_bkColorRect.Width = "100%";
                        m_bkColorRect.Fill = Color.White;
                        m_bkColorRect.StrokeWidth = 0;
                        m_bkColorRect.FinishEleAttr();
                    }
                    if (m_bottomGroup == null)
                    {
                        m_bottomGroup = new SvgGroup(this);
                        AddElement(m_root, m_bottomGroup);
                        m_bottomGroup.SetAttributeValue(SvgAttribute.SvgAttributeType.attrStyle_Class, "background");
                    }

                    if (m_topGroup == null)
                    {
                        m_topGroup = new SvgGroup(this);
                        AddElement(m_root, m_topGroup);
                        m_topGroup.SetAttributeValue(SvgAttribute.SvgAttributeType.attrStyle_Class, "foreground");
                    }
                }

                if (m_root != null)
                    m_root.Finish();
            }


            return bSucceeded;
        }

        /// <summary>
        /// True when fileName resolves to a path under baseFolder, comparing full paths without
        /// case; a null or empty base means the current directory. The separator appended to the
        /// root keeps a sibling folder such as "C:\SlidesOld\a.png" from matching the base
        /// "C:\Slides".
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string fileName)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            root = root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(fileName);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reloads PowerPointbuffer from PowerPointFilePath for a non-Svg slide that has a path;
        /// ZipResourceData calls it first so the buffer matches the file on disk.
        /// </summary>
        public void RefreshPowerPointDataFromFile()
        {
            if (SlideType != SlideType.Svg)
            {
                if (!string.IsNullOrEmpty(PowerPointFilePath))
                {
                    PowerPointbuffer = Common.ReadFileBuffer(PowerPointFilePath);
                }
            }
        }

        /// <summary>
        /// Parses markup held in a string: it is UTF-8 encoded into a memory stream and read with
        /// whitespace nodes skipped, namespace processing off and no XmlResolver, so external
        /// references are not resolved. When Load fails the document is disposed and null is
        /// returned.
        /// </summary>
        public static SvgDoc LoadFromXML(string strXML)
        {
            SvgDoc doc = new SvgDoc();

            byte[] array = Encoding.UTF8.GetBytes(strXML);

            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            stream.Write(array, 0, array.Length);
            stream.Position = 0;

            XmlTextReader reader = new XmlTextReader(stream);

            reader.WhitespaceHandling = WhitespaceHandling.None;
            reader.Normalization = false;
            reader.XmlResolver = null;
            reader.Namespaces = false;

            bool bSucceeded = doc.Load(reader);

            stream.Close();
            reader.Close();

            if (bSucceeded == false)
            {
                doc.Dispose();
                return null;
            }



            return doc;
        }

        /// <summary>
        /// Parses from a reader the caller configured; the reader is not closed here, so the caller
        /// still owns it.
        /// </summary>
        public static SvgDoc LoadFromXML(XmlTextReader reader)
        {
            SvgDoc doc = new SvgDoc();

            bool bSucceeded = doc.Load(reader);

            if (bSucceeded == false)
            {
                doc.Dispose();
                return null;
            }

            return doc;
        }

        /// <summary>
        /// Starts from CreateNewDocument, but Load discards that tree at once because a root
        /// exists, and the file's markup rebuilds everything. Returns null after disposing the
        /// document when loading fails.
        /// </summary>
        public static SvgDoc LoadFromFile(string strFileName)
        {
            SvgDoc doc = CreateNewDocument();

            XmlTextReader reader = new XmlTextReader(strFileName);
            reader.XmlResolver = null;
            reader.Namespaces = false;
            bool bSucceeded = doc.Load(reader);
            reader.Close();

            if (bSucceeded == false)
            {
                doc.Dispose();
                return null;
            }

            return doc;
        }

        /// <summary>
        /// Writes the GetXML text, without EncryptChar and without the SlideType and GUID
        /// attributes that Write adds; a failure to create the file shows its message and returns
        /// false.
        /// </summary>
        public bool SaveToFile(string sFilename)
        {
            bool bOpenWrite = false;

            StreamWriter writer = null;
            try
            {
                writer = File.CreateText(sFilename);
                bOpenWrite = true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            if (!bOpenWrite)
            {
                return false;
            }
            try
            {
                writer.Write(GetXML());
                writer.Close();
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the slide to the caller's writer with each fragment passed through EncryptChar:
        /// the root's opening tag, the background rect if not white, each group that has children,
        /// then the closing tag. ExtractionResource runs first and a false result writes nothing.
        /// Errors show a warning and can leave a partial write.
        /// </summary>
        public void Write(StreamWriter writer)
        {

            if (!ExtractionResource())
            {
                return;
            }
            try
            {
                if (m_root == null)
                    return;
                string xmlTag = "\r\n\t";
                string xmlStr = m_root.OpenXMLTag();
                // The opening tag loses its trailing newlines and gets a CR-LF-tab prefix,
                // matching GetXML.
                xmlStr = xmlTag + xmlStr.TrimEnd('\n');
                // For an embedded PowerPoint slide the final '>' is cut and two attributes are
                // appended before closing again, giving <svg ... SlideType="n" GUID="hex">; Load
                // reads both back from the root tag.
                if (Config.EmbedPowerPoint && this.SlideType == SlideType.PowerPoint)
                {
                    writer.Write(xmlStr.TrimEnd('>').EncryptChar());
                    writer.Write((" SlideType=\"" + ((int)this.SlideType).ToString()).EncryptChar());
                    writer.Write(("\" GUID=\"" + m_GuidOfDocument.ToString("N")).EncryptChar());
                    writer.Write("\">".EncryptChar());
                }
                else
                    writer.Write(xmlStr.EncryptChar());
                if (m_bkColorRect != null && m_bkColorRect.Fill != Color.White)
                {
                    xmlStr = m_bkColorRect.GetTagXml();
                    writer.Write(xmlStr.EncryptChar());
                }

                if (m_bottomGroup != null && m_bottomGroup.getChild() != null)
                {
                    xmlStr = m_bottomGroup.GetTagXml();
                    writer.Write(xmlStr.EncryptChar());
                }

                if (m_topGroup != null && m_topGroup.getChild() != null)
                {
                    xmlStr = m_topGroup.GetXML();
                    writer.Write(xmlStr.EncryptChar());
                }
                xmlStr = m_root.CloseXMLTag();
                writer.Write(xmlStr.EncryptChar());
            }
            catch (Exception ex)
            {
                MessageBox.Show("Write TBK file error.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }


        /// <summary>
        /// Builds the same markup as Write without EncryptChar or the PowerPoint attributes, each
        /// part on its own tab-indented line; an empty string means there is no root. An exception
        /// while serializing a part shows a warning and the root tag is still closed.
        /// </summary>
        public string GetXML()
        {
            if (m_root == null)
                return "";

            string xmlTag = "\r\n\t";

            String xmlStr = xmlTag + m_root.OpenXMLTag();

            try
            {
                xmlStr = xmlStr.TrimEnd('\n');
                if (m_bkColorRect != null && m_bkColorRect.Fill != Color.White)
                    xmlStr += "\r\n\t\t" + m_bkColorRect.GetTagXml();

                if (m_bottomGroup != null && m_bottomGroup.getChild() != null)
                    xmlStr += "\r\n\t\t" + m_bottomGroup.GetTagXml();

                if (m_topGroup != null && m_topGroup.getChild() != null)
                    xmlStr += "\r\n\t\t" + m_topGroup.GetXML();

            }
            catch (Exception ex)
            {
                MessageBox.Show("TBK file error.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            xmlStr += "\r\n\t" + m_root.CloseXMLTag();

            return xmlStr;
        }

        /// <summary>
        /// Linear scan over all elements by GUID; null when none matches.
        /// </summary>
        public SvgElement Lookup(Guid guid)
        {
            foreach (SvgElement ele in m_elements.Values)
            {
                if (ele.m_GuidOfElement == guid)
                    return ele;
            }

            return null;
        }

        /// <summary>
        /// Returns null for an unregistered id.
        /// </summary>
        public SvgElement GetSvgElement(int nInternalId)
        {
            if (!m_elements.ContainsKey(nInternalId))
            {
                return null;
            }

            return (SvgElement)(m_elements[nInternalId]);
        }

        public SvgElement this[int eleID]
        {
            get
            {
                return m_elements.ContainsKey(eleID) ? (SvgElement)m_elements[eleID] : null;
            }
        }

        public SvgRoot GetSvgRoot()
        {
            return m_root;
        }

        public SvgGroup GetSvgTopGroup()
        {
            return m_topGroup;
        }

        public SvgGroup GetSvgBottomGroup()
        {
            return m_bottomGroup;
        }

        /// <summary>
        /// Creates the background group if missing, then, when a foreground group exists, moves the
        /// background group one sibling earlier. The move runs even when the group already existed,
        /// so repeated calls keep shifting it toward the front until it is the first child. Always
        /// returns true.
        /// </summary>
        public bool AddSvgBottomGroup()
        {
            if (m_bottomGroup == null)
            {
                m_bottomGroup = new SvgGroup(this);
                AddElement(m_root, m_bottomGroup);
                m_bottomGroup.SetAttributeValue(SvgAttribute.SvgAttributeType.attrStyle_Class, "background");
            }
            
            if(m_topGroup != null)
            {
                ElementPositionUp(m_bottomGroup);
            }

            return true;
        }

        /// <summary>
        /// Creates the foreground group under the root only if missing and never reorders anything.
        /// </summary>
        public bool AddSvgTopGroup()
        {
            if (m_topGroup == null)
            {
                m_topGroup = new SvgGroup(this);
                AddElement(m_root, m_topGroup);
                m_topGroup.SetAttributeValue(SvgAttribute.SvgAttributeType.attrStyle_Class, "foreground");
            }

            return true;
        }

        /// <summary>
        /// Creates the white full-size background rect if missing, then moves it one sibling
        /// earlier for each group that exists. If the rect sits after both groups, as background,
        /// foreground, rect, the two moves give rect, background, foreground. Like
        /// AddSvgBottomGroup, it moves the rect even when it already existed.
        /// </summary>
        public bool AddSvgBackRect()
        {
            if (m_bkColorRect == null)
            {
                m_bkColorRect = new SvgRect(this);
                AddElement(m_root, m_bkColorRect);
                m_bkColorRect.X = "0";
                m_bkColorRect.Y = "0";
                m_bkColorRect.Height = "100%";
                m_bkColorRect.Width = "100%";
                m_bkColorRect.Fill = Color.White;
                m_bkColorRect.StrokeWidth = 0;
                m_bkColorRect.FinishEleAttr();
            }

            if(m_topGroup != null)
            {
                ElementPositionUp(m_bkColorRect);
            }

            if(m_bottomGroup!= null)
            {
                ElementPositionUp(m_bkColorRect);
            }

            return true;
        }

        public SvgRect GetSvgBkColorRect()
        {
            return m_bkColorRect;
        }

        /// <summary>
        /// Finds an element by its id attribute, not its internal id, scanning in hashtable order
        /// and returning the first match or null. CloneElement calls it repeatedly to find a free
        /// id.
        /// </summary>
        public SvgElement GetSvgElement(String sId)
        {
            SvgElement ele = null;

            IDictionaryEnumerator itor = m_elements.GetEnumerator();

            bool bMove = itor.MoveNext();

            while (bMove)
            {
                String strElementId = "";

                SvgElement tmp = (SvgElement)(itor.Value);
                strElementId = tmp.GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrCore_Id);

                if (strElementId == sId)
                {
                    ele = tmp;
                    break;
                }

                bMove = itor.MoveNext();
            }

            return ele;
        }

        public SvgRuler AddRuler(SvgElement parent)
        {
            SvgRuler newele = new SvgRuler(this);

            AddElement(parent, newele);
            return newele;
        }

        public SvgTriangle AddTriangle(SvgElement parent)
        {
            SvgTriangle newele = new SvgTriangle(this);

            AddElement(parent, newele);
            return newele;
        }

        /// <summary>
        /// Creates and registers an element for a tag name under parent. "svg" replaces m_root
        /// outright, leaving the old tree and the anchors untouched. Built-in names map to their
        /// Add methods, while "Svg_MathTools_Protractor" and any unknown name go through the
        /// registered callbacks and, failing those, become SvgUnsupported.
        /// </summary>
        public SvgElement AddElement(SvgElement parent, String sName)
        {
            SvgElement newele = null;
            if (sName == "svg")
            {
                m_root = new SvgRoot(this);
                m_root.setInternalId(m_nNextId++);
                m_elements.Add(m_root.getInternalId(), m_root);

                newele = m_root;
            }
            else if (sName == "desc")
            {
                newele = AddDesc(parent);
            }
            else if (sName == "text")
            {
                newele = AddText(parent);
            }
            else if (sName == "tspan")
            {
                newele = AddTSpan(parent);
            }
            else if (sName == "g")
            {
                newele = AddGroup(parent);
            }
            else if (sName == "rect")
            {
                newele = AddRect(parent);
            }
            else if (sName == "circle")
            {
                newele = AddCircle(parent);
            }
            else if (sName == "ellipse")
            {
                newele = AddEllipse(parent);
            }
            else if (sName == "arc")
            {
                newele = AddArc(parent);
            }
            else if (sName == "pie")
            {
                newele = AddPie(parent);
            }
            else if (sName == "line")
            {
                newele = AddLine(parent);
            }
            else if (sName == "path")
            {
                newele = AddPath(parent);
            }
            else if (sName == "polygon")
            {
                newele = AddPolygon(parent);
            }
            else if (sName == "trapezia")
            {
                newele = AddTrapezia(parent);
            }
            else if (sName == "polyline")
            {
                newele = AddPolyline(parent);
            }
            else if (sName == "modepolyline")
            {
                newele = AddModePolyline(parent);
            }
            else if (sName == "image")
            {
                newele = AddImage(parent);
            }
            else if(sName == "solidpolyline")
            {
                newele = AddSolidPolyline(parent);
            }
            else if (sName == "lineargradientpolyline")
            {
                newele = AddLinearGradientPolyline(parent);
            }
            else if (sName == "texturecolorpolyline")
            {
                newele = AddTextureColorPolyline(parent);
            }
            else if (sName == "redyellowbluepolyline")
            {
                newele = AddRedYellowBluePolyline(parent);
            }
            else if (sName == "Svg_MathTools_Protractor")
            {
                newele = OnCreateElement(parent, sName);
            }
            else if (sName == "TrapezoidCube")
            {
                newele = AddTrapezoidCube(parent);
            }
            else if (sName == "TrapezoidCubeDesk")
            {
                newele = AddTrapezoidCubeDesk(parent);
            }
            else if (sName == "TrapezoidCubeCone")
            {
                newele = AddTrapezoidCubeCone(parent);
            }
            else if (sName == "TrapezoidCubeCircle")
            {
                newele = AddTrapezoidCubeCircle(parent);
            }
            else
            {
                newele = OnCreateElement(parent, sName);
            }
            return newele;
        }

        public delegate SvgElement OnCreateElementHandler(SvgDoc doc, SvgElement parent, String strName);
        /// <summary>
        /// Shared by every document; callbacks are tried in registration order and the first
        /// non-null result wins.
        /// </summary>
        static ArrayList lstCreateElementCallback = new ArrayList();

        /// <summary>
        /// Registering the same handler twice makes it run twice for each name the first call
        /// declines.
        /// </summary>
        public static void AddCreateElementCallback(OnCreateElementHandler myHander)
        {
            lstCreateElementCallback.Add(myHander);
        }

        private SvgElement OnCreateElement(SvgElement parent, String strName)
        {
            SvgElement newele = null;

            foreach (OnCreateElementHandler func in lstCreateElementCallback)
            {
                newele = func(this, parent, strName);

                if (newele != null)
                    return newele;
            }

            // With no parent there is nothing to attach an unsupported element to, so null is
            // returned, which Load treats as a failure.
            if (parent != null)
            {
                newele = AddUnsupported(parent, strName);
            }

            return newele;
        }

        /// <summary>
        /// Records the unrecognised tag name in an SvgUnsupported element under parent.
        /// </summary>
        public SvgUnsupported AddUnsupported(SvgElement parent, string sName)
        {
            SvgUnsupported newele = new SvgUnsupported(this, sName);

            AddElement(parent, newele);
            return newele;
        }

        public SvgDesc AddDesc(SvgElement parent)
        {
            SvgDesc newele = new SvgDesc(this);

            AddElement(parent, newele);
            return newele;
        }

        public SvgGroup AddGroup(SvgElement parent)
        {
            SvgGroup newele = new SvgGroup(this);

            AddElement(parent, newele);
            return newele;
        }

        /// <summary>
        /// Text, rect, arc, pie, ellipse, line and polygon default to the foreground group when no
        /// parent is given; the other Add methods pass null on, and AddElement then attaches to the
        /// root.
        /// </summary>
        public SvgText AddText(SvgElement parent = null)
        {
            SvgText newele = new SvgText(this);
            if (parent == null)
                parent = m_topGroup;

            AddElement(parent, newele);
            return newele;
        }

        public SvgTSpan AddTSpan(SvgElement parent)
        {
            SvgTSpan newele = new SvgTSpan(this);

            AddElement(parent, newele);
            return newele;
        }

        public SvgRect AddRect(SvgElement parent =null)
        {
            SvgRect newele = new SvgRect(this);
            if (parent == null)
                parent = m_topGroup;

            AddElement(parent, newele);
            return newele;
        }

        /// <summary>
        /// With a null parent a circle goes under the root, not under the foreground group as an
        /// ellipse would.
        /// </summary>
        public SvgCircle AddCircle(SvgElement parent)
        {
            SvgCircle newele = new SvgCircle(this);

            AddElement(parent, newele);
            return newele;
        }

        public SvgArc AddArc(SvgElement parent = null)
        {
            SvgArc newele = new SvgArc(this);
            if (parent == null)
                parent = m_topGroup;

            AddElement(parent, newele);
            return newele;
        }

        public SvgPie AddPie(SvgElement parent = null)
        {
            SvgPie newele = new SvgPie(this);
            if (parent == null)
                parent = m_topGroup;

            AddElement(parent, newele);
            return newele;
        }

        public SvgEllipse AddEllipse(SvgElement parent = null)
        {
            SvgEllipse newele = new SvgEllipse(this);
            if (parent == null)
                parent = m_topGroup;

            AddElement(parent, newele);
            return newele;
        }

        public Svg3Ds.TrapezoidCube AddTrapezoidCube(SvgElement parent)
        {
            Svg3Ds.TrapezoidCube newele = new Svg3Ds.TrapezoidCube(this);

            AddElement(parent, newele);
            return newele;
        }

        public Svg3Ds.TrapezoidCubeDesk AddTrapezoidCubeDesk(SvgElement parent)
        {
            Svg3Ds.TrapezoidCubeDesk newele = new Svg3Ds.TrapezoidCubeDesk(this);

            AddElement(parent, newele);
            return newele;
        }

        public Svg3Ds.TrapezoidCubeCone AddTrapezoidCubeCone(SvgElement parent)
        {
            Svg3Ds.TrapezoidCubeCone newele = new Svg3Ds.TrapezoidCubeCone(this);

            AddElement(parent, newele);
            return newele;
        }

        public Svg3Ds.TrapezoidCubeCircle AddTrapezoidCubeCircle(SvgElement parent)
        {
            Svg3Ds.TrapezoidCubeCircle newele = new Svg3Ds.TrapezoidCubeCircle(this);

            AddElement(parent, newele);
            return newele;
        }

        public SvgLine AddLine(SvgElement parent = null)
        {
            SvgLine newele = new SvgLine(this);
            if (parent == null)
                parent = m_topGroup;

            AddElement(parent, newele);
            return newele;
        }

        public SvgPath AddPath(SvgElement parent)
        {
            SvgPath newele = new SvgPath(this);

            AddElement(parent, newele);
            return newele;
        }

        public SvgPolygon AddPolygon(SvgElement parent = null)
        {
            SvgPolygon newele = new SvgPolygon(this);
            if (parent == null)
                parent = m_topGroup;

            AddElement(parent, newele);
            return newele;
        }

        public SvgTrapezia AddTrapezia(SvgElement parent)
        {
            SvgTrapezia newele = new SvgTrapezia(this);

            AddElement(parent, newele);
            return newele;
        }

        public SvgPolyline AddPolyline(SvgElement parent)
        {
            SvgPolyline newele = new SvgPolyline(this);

            AddElement(parent, newele);
            return newele;
        }

        public SvgSolidPolyline AddSolidPolyline(SvgElement parent)
        {
            SvgSolidPolyline newele = new SvgSolidPolyline(this);

            AddElement(parent, newele);
            return newele;
        }

        public SvgLinearGradientPolyline AddLinearGradientPolyline(SvgElement parent)
        {
            SvgLinearGradientPolyline newele = new SvgLinearGradientPolyline(this);

            AddElement(parent, newele);
            return newele;
        }

        public SvgTextureColorPolyline AddTextureColorPolyline (SvgElement parent)
        {
            SvgTextureColorPolyline newele = new SvgTextureColorPolyline(this);

            AddElement(parent, newele);
            return newele;
        }

        public SvgRedYellowBluePolyline AddRedYellowBluePolyline(SvgElement parent)
        {
            SvgRedYellowBluePolyline newele = new SvgRedYellowBluePolyline(this);

            AddElement(parent, newele);
            return newele;
        }
        public SvgModePolyline AddModePolyline(SvgElement parent)
        {
            SvgModePolyline newele = new SvgModePolyline(this);

            AddElement(parent, newele);
            return newele;
        }

        /// <summary>
        /// The overloads taking prev link the new element right after prev among its siblings, or
        /// as parent's child when prev is null, through the private AddElement that always assigns
        /// a new id.
        /// </summary>
        public SvgPolyline AddPolyline(SvgElement parent, SvgElement prev)
        {
            SvgPolyline newele = new SvgPolyline(this);

            AddElement(parent, newele, prev);
            return newele;
        }

        public SvgSolidPolyline AddSolidPolyline(SvgElement parent, SvgElement prev)
        {
            SvgSolidPolyline newele = new SvgSolidPolyline(this);

            AddElement(parent, newele, prev);
            return newele;
        }

        public SvgLinearGradientPolyline AddLinearGradientPolyline(SvgElement parent, SvgElement prev)
        {
            SvgLinearGradientPolyline newele = new SvgLinearGradientPolyline(this);

            AddElement(parent, newele, prev);
            return newele;
        }

        public SvgTextureColorPolyline AddTextureColorPolyline(SvgElement parent, SvgElement prev)
        {
            SvgTextureColorPolyline newele = new SvgTextureColorPolyline(this);

            AddElement(parent, newele, prev);
            return newele;
        }

        public SvgRedYellowBluePolyline AddRedYellowBluePolyline(SvgElement parent, SvgElement prev)
        {
            SvgRedYellowBluePolyline newele = new SvgRedYellowBluePolyline(this);

            AddElement(parent, newele, prev);
            return newele;
        }

        public SvgModePolyline AddModePolyline(SvgElement parent, SvgElement prev)
        {
            SvgModePolyline newele = new SvgModePolyline(this);

            AddElement(parent, newele,prev);
            return newele;
        }
        
        public SvgImage AddImage(SvgElement parent)
        {
            SvgImage newele = new SvgImage(this);

            AddElement(parent, newele);
            return newele;
        }

        /// <summary>
        /// Parses a markup fragment into the foreground group and returns its first element.
        /// </summary>
        public SvgElement AddElement(String xmlstring)
        {
            SvgElement parent = GetSvgTopGroup();
            return AddElement(parent, xmlstring, null);
        }

        /// <summary>
        /// Parses a markup fragment under parent and returns the first element it creates, or null
        /// when parent is null or the first tag fails. Nesting follows cur_ele as in Load, without
        /// the root and attribute handling. Parsing stops at the first element that cannot be
        /// created, and elements added before it stay in the tree.
        /// </summary>
        public SvgElement AddElement(SvgElement parent, string xmlstring, string dummy)
        {
            SvgElement cur_ele = parent;
            SvgElement new_ele = null;

            if (cur_ele == null)
                return null;

            bool bSucceeded = true;
            ErrH pErr = new ErrH("SvgDoc", "LoadFromString");
            try
            {
                XmlTextReader reader = new XmlTextReader(new StringReader(xmlstring));
                reader.WhitespaceHandling = WhitespaceHandling.None;
                reader.Normalization = false;
                reader.XmlResolver = null;
                reader.Namespaces = false;

                bool bTopLevelItem = true;

                try
                {
                    while (reader.Read() && bSucceeded)
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                                SvgElement ele = AddElement(cur_ele, reader.Name);

                                if (bTopLevelItem)
                                {
                                    new_ele = ele;
                                    bTopLevelItem = false;
                                }

                                if (ele == null)
                                {
                                    pErr.Log("Svg element cannot be added. Name: " + reader.Name, ErrH._LogPriority.Warning);
                                    bSucceeded = false;
                                }
                                else
                                {
                                    cur_ele = ele;

                                    if (reader.IsEmptyElement)
                                    {
                                        if (cur_ele != null)
                                        {
                                            cur_ele = cur_ele.getParent();
                                        }
                                    }

                                    bool attr = reader.MoveToFirstAttribute();

                                    while (attr)
                                    {
                                        ele.SetAttributeValue(reader.Name, reader.Value);
                                        attr = reader.MoveToNextAttribute();
                                    }

                                    ele.FinishEleAttr();
                                }

                                break;

                            case XmlNodeType.Text:
                                if (cur_ele != null)
                                {
                                    string strValue = reader.Value;
                                    // Text arrives with five code points standing in for
                                    // characters: 240 becomes '<', 241 '>', 242 '&', 243 a newline
                                    // and 244 a space, so code point 240, 'x', code point 241
                                    // reads back as "<x>".
                                    char[] chValue = strValue.ToCharArray();
                                    for (int i = 0; i < chValue.Length; i++)
                                    {
                                        if (chValue[i] == 240)
                                            chValue[i] = '<';

                                        if (chValue[i] == 241)
                                            chValue[i] = '>';

                                        if (chValue[i] == 242)
                                            chValue[i] = '&';

                                        if (chValue[i] == 243)
                                            chValue[i] = '\n';

                                        if (chValue[i] == 244)
                                            chValue[i] = ' ';
                                    }

                                    cur_ele.setElementValue(new string(chValue));
                                }

                                break;

                            case XmlNodeType.EndElement:
                                if (cur_ele != null)
                                {
                                    cur_ele = cur_ele.getParent();
                                }

                                break;

                            case XmlNodeType.Attribute:
                                break;
                        }
                    }
                }
                catch (XmlException ex1)
                {
                    pErr.LogException(ex1);
                    pErr.LogParameter("Line Number", ex1.LineNumber.ToString());
                    pErr.LogParameter("Line Position", ex1.LinePosition.ToString());
                    bSucceeded = false;
                }
                catch (Exception ex2)
                {
                    pErr.LogException(ex2);
                    bSucceeded = false;
                }
                finally
                {
                    reader.Close();
                }
            }
            catch
            {
                pErr.LogUnhandledException();
                bSucceeded = false;
            }

            // A top-level group gets its bounding rect computed from the children just added.
            if (new_ele != null)
            {
                if (new_ele.getElementType() == SvgElement.SvgElementType.typeGroup)
                    ((SvgGroup)new_ele).GetBoundingRect();
            }

            return new_ele;
        }

        /// <summary>
        /// Same parsing as the fragment overload above, but always into the foreground group; the
        /// new top-level element is then panned by x and y and finished with SvgEnd.
        /// </summary>
        public SvgElement AddElement(String xmlstring, int x, int y)
        {
            SvgElement cur_ele = GetSvgTopGroup();
            if (cur_ele == null)
                return null;

            bool bSucceeded = true;

            SvgElement new_ele = null;
            bool bTopLevelItem = true;
            ErrH pErr = new ErrH("SvgDoc", "LoadFromString");
            try
            {
                XmlTextReader reader = new XmlTextReader(new StringReader(xmlstring));
                reader.WhitespaceHandling = WhitespaceHandling.None;
                reader.Normalization = false;
                reader.XmlResolver = null;
                reader.Namespaces = false;

                try
                {
                    while (reader.Read() && bSucceeded)
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                                SvgElement ele = AddElement(cur_ele, reader.Name);
                                if (bTopLevelItem)
                                {
                                    bTopLevelItem = false;
                                    new_ele = ele;
                                }

                                if (ele == null)
                                {
                                    pErr.Log("Svg element cannot be added. Name: " + reader.Name, ErrH._LogPriority.Warning);
                                    bSucceeded = false;
                                }
                                else
                                {
                                    cur_ele = ele;

                                    if (reader.IsEmptyElement)
                                    {
                                        if (cur_ele != null)
                                        {
                                            cur_ele = cur_ele.getParent();
                                        }
                                    }

                                    bool attr = reader.MoveToFirstAttribute();

                                    while (attr)
                                    {
                                        ele.SetAttributeValue(reader.Name, reader.Value);
                                        attr = reader.MoveToNextAttribute();
                                    }

                                    ele.FinishEleAttr();
                                }

                                break;

                            case XmlNodeType.Text:
                                if (cur_ele != null)
                                {
                                    string strValue = reader.Value;
                                    char[] chValue = strValue.ToCharArray();
                                    for (int i = 0; i < chValue.Length; i++)
                                    {
                                        if (chValue[i] == 240)
                                            chValue[i] = '<';

                                        if (chValue[i] == 241)
                                            chValue[i] = '>';

                                        if (chValue[i] == 242)
                                            chValue[i] = '&';

                                        if (chValue[i] == 243)
                                            chValue[i] = '\n';

                                        if (chValue[i] == 244)
                                            chValue[i] = ' ';
                                    }

                                    cur_ele.setElementValue(new string(chValue));
                                }

                                break;

                            case XmlNodeType.EndElement:
                                if (cur_ele != null)
                                {
                                    cur_ele = cur_ele.getParent();
                                }

                                break;

                            case XmlNodeType.Attribute:
                                break;
                        }
                    }
                }
                catch (XmlException ex1)
                {
                    pErr.LogException(ex1);
                    pErr.LogParameter("Line Number", ex1.LineNumber.ToString());
                    pErr.LogParameter("Line Position", ex1.LinePosition.ToString());
                    bSucceeded = false;
                }
                catch (Exception ex2)
                {
                    pErr.LogException(ex2);
                    bSucceeded = false;
                }
                finally
                {
                    reader.Close();
                }
            }
            catch
            {
                pErr.LogUnhandledException();
                bSucceeded = false;
            }

            if (new_ele != null)
            {
                if (new_ele.getElementType() == SvgElement.SvgElementType.typeGroup)
                    ((SvgGroup)new_ele).GetBoundingRect();

                // svg pan should be done for top tree only.
                new_ele.SvgPan(x, y);
                new_ele.SvgEnd();
            }
            return new_ele;
        }

        /// <summary>
        /// Registers an element under the id it already carries, replacing whatever element held
        /// that key, and parents it under parent or the root; m_nNextId is untouched.
        /// </summary>
        public void AddElementWithoutNewID(SvgElement parent, SvgElement eleToAdd)
        {
            if (eleToAdd == null)
                return;

            if (m_root == null)
                return;

            SvgElement parentElement = m_root;
            if (parent != null)
                parentElement = parent;

            // Remove before Add keeps Hashtable.Add from throwing when the key is already taken.
            m_elements.Remove(eleToAdd.getInternalId());
            m_elements.Add(eleToAdd.getInternalId(), eleToAdd);

            eleToAdd.setParent(parentElement);

        }

        /// <summary>
        /// Registers and parents an element. An element whose id is not yet a key, or whose key
        /// belongs to a different element, gets a fresh id; one already registered under its own id
        /// keeps it. Without a root nothing happens, which is why the factories register the root
        /// by hand.
        /// </summary>
        public void AddElement(SvgElement parent, SvgElement eleToAdd)
        {
            if (eleToAdd == null)
                return;

            if (m_root == null)
                return;

            SvgElement parentElement = m_root;
            if (parent != null)
                parentElement = parent;

            if (!m_elements.ContainsKey(eleToAdd.getInternalId()))
            {
                eleToAdd.setInternalId(m_nNextId++);
                m_elements.Add(eleToAdd.getInternalId(), eleToAdd);
            }

            if (m_elements[eleToAdd.getInternalId()] != eleToAdd)
            {
                eleToAdd.setInternalId(m_nNextId++);
                m_elements.Add(eleToAdd.getInternalId(), eleToAdd);
            }

            eleToAdd.setParent(parentElement);
        }

       /// <summary>
       /// Always assigns a new id, without the collision checks of the public overload. With prev
       /// the element is linked after prev; otherwise it is set as the parent's child through
       /// setChild.
       /// </summary>
       private void AddElement(SvgElement parent, SvgElement eleToAdd, SvgElement prev)
        {
            if (eleToAdd == null)
                return;

            if (m_root == null)
                return;

            SvgElement parentElement = m_root;
            if (parent != null)
                parentElement = parent;

            eleToAdd.setInternalId(m_nNextId++);
            m_elements.Add(eleToAdd.getInternalId(), eleToAdd);

            if (prev != null)
            {
                eleToAdd.setPrevious(prev);
            }
            else
            {
                if (parentElement != null)
                    parentElement.setChild(eleToAdd);
                else eleToAdd.setParent(parentElement);
            }
        }

        /// <summary>
        /// Deep-copies an element under parent: the clone is created by tag name, takes the
        /// source's attribute list, and each child is cloned recursively under it in order.
        /// SvgUpdateAttribute is called on each source before its attributes are read, and
        /// FinishEleAttr runs only after all children are in place. A non-empty id is made unique
        /// by suffix: with "box" and "box_1" taken, the clone gets "box_2".
        /// </summary>
        public SvgElement CloneElement(SvgElement parent, SvgElement eleToClone)
        {
            eleToClone.SvgUpdateAttribute();
            string id = eleToClone.GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrCore_Id);
            string new_id = id;
            if (id != "")
            {
                int i = 1;
                // The first probe is the unchanged id, which the registered source itself holds,
                // so suffixes normally start at _1.
                while (GetSvgElement(new_id) != null)
                {
                    new_id = id + "_" + i.ToString();
                    i++;
                }
            }

            SvgElement ele = AddElement(parent, eleToClone.getElementName());
            ele.CloneAttributeList(eleToClone);
            if (new_id != "")
            {
                ele.SetAttributeValue(SvgAttribute.SvgAttributeType.attrCore_Id, new_id);
            }
            

            SvgElement child = eleToClone.getChild();

            if (child != null)
            {
                SvgElement tmp = CloneElement(ele, child);

                child = child.getNext();

                for (; child != null; child = child.getNext())
                {
                    SvgElement tnext = CloneElement(ele, child);
                    

                    tmp = tnext;
                }
            }

            ele.FinishEleAttr();

            return ele;
        }

        /// <summary>
        /// Same deep copy without the SvgUpdateAttribute call, then the clone is moved to position
        /// nIndex among parent's children. With A, B, C ahead of the clone and nIndex 2, the walk
        /// ends with prev = B, so the clone goes right after B; nIndex 0 leaves prev null and puts
        /// it before the first child.
        /// </summary>
        public SvgElement CloneElement(SvgElement parent, int nIndex, SvgElement eleToClone)
        {
            string id = eleToClone.GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrCore_Id);
            string new_id = id;
            if (id != "")
            {
                int i = 1;
                while (GetSvgElement(new_id) != null)
                {
                    new_id = id + "_" + i.ToString();
                    i++;
                }
            }

            SvgElement ele = AddElement(parent, eleToClone.getElementName());
            ele.CloneAttributeList(eleToClone);
            if (new_id != "")
            {
                ele.SetAttributeValue(SvgAttribute.SvgAttributeType.attrCore_Id, new_id);
            }

            SvgElement child = eleToClone.getChild();

            if (child != null)
            {
                SvgElement tmp = CloneElement(ele, child);
                child = child.getNext();

                for (; child != null; child = child.getNext())
                {
                    SvgElement tnext = CloneElement(ele, child);

                    tmp = tnext;
                }
            }

            ele.FinishEleAttr();

            SvgElement prev = null;
            SvgElement tar = parent.getChild();

            for (int i = 0; i < nIndex; i++)
            {
                prev = tar;
                if (tar != null)
                    tar = tar.getNext();
                else
                    break;
            }

            ele.unlinkElement();

            if (prev != null)
                ele.setPrevious(prev);
            else if (tar != null)
                ele.setNext(tar);
            else
                ele.setParent(parent);

            return ele;
        }

        /// <summary>
        /// Calls CleanupAttribute on each direct child of both groups; both groups must exist or
        /// this throws NullReferenceException.
        /// </summary>
        public void CleanupAttribute()
        {
            SvgElement child = m_bottomGroup.getChild();

            for (; child != null; child = child.getNext())
            {
                child.CleanupAttribute();
            }

            child = m_topGroup.getChild();

            for (; child != null; child = child.getNext())
            {
                child.CleanupAttribute();
            }
        }

        /// <summary>
        /// Flags the newest recorded operation for a refresh; nothing happens when none is
        /// recorded.
        /// </summary>
        public void raiseRefreshEvent()
        {
            SvgOperation op = SvgOperation.Tail();
            if (op != null)
                op.m_bRefresh = true;
        }

        /// <summary>
        /// Unlinks and removes an element with its whole subtree. While SvgOperation is initialized
        /// and not replaying, each non-group element pushes its own undo record, so a deleted group
        /// is recorded through its children as the recursion reaches them. Returns false for null
        /// or for an element without a parent.
        /// </summary>
        public bool DeleteElement(SvgElement ele)
        {
            if (ele == null)
            {
                return false;
            }

            if (SvgOperation.m_bInitialized  && !SvgOperation.m_bReplaying && ele.getElementType() != SvgElement.SvgElementType.typeGroup)
            {
                SvgOperationDelete op = new SvgOperationDelete(SvgOperation.OperationType.OperationType_Delete, ele);

                SvgOperation.Push(op);
            }

            // Formula text gets SvgDelete before it is unlinked.
            if (ele.getElementType() == SvgElement.SvgElementType.type_FormulaText)
            {
                ele.SvgDelete();
            }

            SvgElement parent = ele.getParent();
            // The root has no parent, so it is never removed through this method.
            if (parent == null)
            {
                return false;
            }

            ele.unlinkElement();

            // iterate all childs
            for (SvgElement child = ele.getChild(); child != null; child = ele.getChild())
            {
                // getChild is re-read after each deletion because deleting unlinks the child from
                // ele, exposing the next one; the loop ends when ele has no children left.
                DeleteElement(child);
            }

            ele.Finialize();
            m_elements.Remove(ele.getInternalId());

            return true;
        }

        public bool DeleteElement(int nInternalId)
        {
            return DeleteElement(GetSvgElement(nInternalId));
        }

        public bool DeleteElement(String sId)
        {
            return DeleteElement(GetSvgElement(sId));
        }

        /// <summary>
        /// Swaps an element with its previous sibling, one step toward the front of the parent's
        /// list, where Draw paints first. Returns false for the first child or an element without a
        /// parent.
        /// </summary>
        public bool ElementPositionUp(SvgElement ele)
        {
            SvgElement parent = ele.getParent();
            if (parent == null)
            {
                return false;
            }

            if (IsFirstChild(ele))
            {
                return false;
            }

            SvgElement prev = ele.getPrevious();

            ele.unlinkElement();

            ele.setNext(prev);

            return true;
        }

        /// <summary>
        /// Moves an element out of its parent to sit right after that parent among the
        /// grandparent's children. Refused when the parent has no parent of its own, for example
        /// for a direct child of the root.
        /// </summary>
        public bool ElementLevelUp(SvgElement ele)
        {
            SvgElement parent = ele.getParent();
            if (parent == null)
            {
                return false;
            }

            if (parent.getParent() == null)
            {
                return false;
            }

            ele.unlinkElement();

            ele.setPrevious(parent);

            return true;
        }

        /// <summary>
        /// Swaps two siblings given their positions and internal ids. The smaller one moves down
        /// compare-1 steps to sit just before the larger, then the larger moves up compare steps
        /// into the smaller's old place: positions 2 and 5 holding S, a, b, B become a, b, S, B and
        /// then B, a, b, S. Returns false when the positions are not increasing or an id is
        /// unknown.
        /// </summary>
        public bool ElementPositionExchange(int nSmallNo, int nBigNo, int nSmallID, int nBigID)
        {
            int compare = nBigNo - nSmallNo;
            if (compare <= 0)
            {
                return false;

            }

            SvgElement smallEle = GetSvgElement(nSmallID);
            SvgElement bigEle = GetSvgElement(nBigID);
            if (smallEle == null || bigEle == null)
                return false;

            for (int i = 0; i < compare - 1; i++)
            {
                 ElementPositionDown(smallEle);
            }

            for (int i = 0; i < compare; i++)
            {
                 ElementPositionUp(bigEle);
            }



            return true;

        }

        /// <summary>
        /// Swaps with the next sibling; false for the last sibling or an element without a parent.
        /// </summary>
        public bool ElementPositionDown(SvgElement ele)
        {
            SvgElement parent = ele.getParent();
            if (parent == null)
            {
                return false;
            }

            if (IsLastSibling(ele))
            {
                return false;
            }

            SvgElement next = ele.getNext();

            ele.unlinkElement();

            ele.setPrevious(next);

            return true;
        }

        /// <summary>
        /// Finalizes every element and forgets the tree, swallowing any exception; the animated
        /// image list is left as it is.
        /// </summary>
        public void Dispose()
        {
            try
            {
                DelAllElements();
            }
            catch { }
        }

        /// <summary>
        /// Calls Finialize on every registered element, then clears the map and all four anchors;
        /// elements are not unlinked from one another first.
        /// </summary>
        public void DelAllElements()
        {
            IDictionaryEnumerator itor = m_elements.GetEnumerator();
            bool bMove = itor.MoveNext();

            while (bMove)
            {
                (itor.Value as SvgElement).Finialize();

                bMove = itor.MoveNext();
            }

            m_elements.Clear();

            m_root = null;
            m_topGroup = null;
            m_bottomGroup = null;
            m_bkColorRect = null;
        }

        /// <summary>
        /// Compares internal ids, so identity here means the same id rather than the same
        /// reference.
        /// </summary>
        private bool IsFirstChild(SvgElement ele)
        {
            if (ele.getParent() == null)
            {
                return false;
            }

            if (ele.getParent().getChild() == null)
            {
                return false;
            }

            return ele.getInternalId() == ele.getParent().getChild().getInternalId();
        }

        private bool IsLastSibling(SvgElement ele)
        {
            SvgElement sibling = GetLastSibling(ele);
            if (sibling == null)
            {
                return false;
            }

            return ele.getInternalId() == sibling.getInternalId();
        }

        /// <summary>
        /// Walks next links from ele to the end of its sibling list; returns ele itself when it is
        /// last, and null only for a null argument.
        /// </summary>
        public SvgElement GetLastSibling(SvgElement ele)
        {
            if (ele == null)
            {
                return null;
            }

            SvgElement sibling = ele;
            for (; sibling.getNext() != null; sibling = sibling.getNext()) ;


            return sibling;
        }

        /// <summary>
        /// Creates whichever anchors are missing, the rect first, then background and foreground;
        /// AddSvgBackRect and AddSvgBottomGroup also reorder by their own rules.
        /// </summary>
        public void AddNeedSvgElement()
        {
            if (m_bkColorRect == null)
            {
                AddSvgBackRect();
            }

            if (m_bottomGroup == null)
            {
                AddSvgBottomGroup();
            }

            if (m_topGroup == null)
            {
                AddSvgTopGroup();
            }
        }

        /// <summary>
        /// Recomputes bounds only for groups that are direct children of the two anchor groups;
        /// deeper groups are not visited here.
        /// </summary>
        public void ResetGroupRect()
        {
            if (m_bottomGroup != null)
            {
                SvgElement child = m_bottomGroup.getChild();

                for (; child != null; child = child.getNext())
                {
                    SvgElement.SvgElementType t = child.getElementType();
                    if (t == SvgElement.SvgElementType.typeGroup)
                    {
                        ((SvgGroup)child).GetBoundingRect();
                    }
                }
            }

            if (m_topGroup != null)
            {
                SvgElement child = m_topGroup.getChild();

                for (; child != null; child = child.getNext())
                {
                    SvgElement.SvgElementType t = child.getElementType();
                    if (t == SvgElement.SvgElementType.typeGroup)
                    {
                        ((SvgGroup)child).GetBoundingRect();
                    }
                }
            }
        }

        /// <summary>
        /// Process-wide link-target image; SetImageLinkTarge sets it once and returns false while
        /// it is non-null.
        /// </summary>
        public static Image imgLinkTarget = null;
        /// <summary>
        /// Primary screen size captured once, when the type is initialized.
        /// </summary>
        public static Size m_szScreen = Screen.PrimaryScreen.Bounds.Size;

        public static bool SetImageLinkTarge(Image img)
        {
            if (imgLinkTarget != null)
                return false;

            imgLinkTarget = img;
            return true;
        }


        public delegate void OnFrameChangedDelegate();
        /// <summary>
        /// Called whenever an animated image advances a frame; only one handler is kept, the last
        /// one set.
        /// </summary>
        OnFrameChangedDelegate OnLocalFrameChanged = null;

        public void SetFrameChangedDelegate(OnFrameChangedDelegate func)
        {
            OnLocalFrameChanged = func;
        }

        /// <summary>
        /// Handler passed to ImageAnimator for every image, forwarding to the delegate set by
        /// SetFrameChangedDelegate. A new EventHandler is built for each Animate and StopAnimate
        /// call, and they match because delegates compare equal by target and method.
        /// </summary>
        public void OnFrameChanged(object o, EventArgs e)
        {
            if (OnLocalFrameChanged != null)
                OnLocalFrameChanged();
        }

        /// <summary>
        /// Adds to the list drawn by DrawAnimatorImage without starting animation; an image added
        /// twice is drawn twice.
        /// </summary>
        public bool AddImageIntoAnimator(SvgImage img)
        {
            m_arrayAnimatorImage.Add(img);
            img.m_bAnimator = false;
            return true;
        }

        /// <summary>
        /// Starts frame changes for one image whether or not it is in the list.
        /// </summary>
        public bool StartAnimatorImage(SvgImage img)
        {
            img.m_bAnimator = true;

            ImageAnimator.Animate(img.imgElement, new EventHandler(OnFrameChanged));

            return true;
        }

        public bool StopAnimatorImage(SvgImage img)
        {
            img.m_bAnimator = false;
            ImageAnimator.StopAnimate(img.imgElement, new EventHandler(OnFrameChanged));
            return false;
        }

        /// <summary>
        /// Starts every listed image.
        /// </summary>
        public bool StartAnimatorImage()
        {
            for (int i = 0; i < m_arrayAnimatorImage.Count; i++)
            {
                SvgImage img = (SvgImage)(m_arrayAnimatorImage[i]);

                img.m_bAnimator = true;
                ImageAnimator.Animate(img.imgElement, new EventHandler(OnFrameChanged));
            }

            return true;
        }

        public bool StopAnimatorImage()
        {

            for (int i = 0; i < m_arrayAnimatorImage.Count; i++)
            {
                SvgImage img = (SvgImage)(m_arrayAnimatorImage[i]);
                ImageAnimator.StopAnimate(img.imgElement, new EventHandler(OnFrameChanged));
                img.m_bAnimator = false;
            }

            return true;
        }

        /// <summary>
        /// Removes the first list entry equal to img and stops its animation; false when it is
        /// absent.
        /// </summary>
        public bool DelImageFromAnimator(SvgImage img)
        {
            for (int i = 0; i < m_arrayAnimatorImage.Count; i++)
            {
                if (((SvgImage)m_arrayAnimatorImage[i]).Equals(img))
                {
                    ImageAnimator.StopAnimate(img.imgElement, new EventHandler(OnFrameChanged));
                    m_arrayAnimatorImage.RemoveAt(i);
                    img.m_bAnimator = false;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Stops every listed image and empties the list.
        /// </summary>
        public bool ResetAnimatorImage()
        {
            for (int i = 0; i < m_arrayAnimatorImage.Count; i++)
            {
                SvgImage img = (SvgImage)(m_arrayAnimatorImage[i]);
                ImageAnimator.StopAnimate(img.imgElement, new EventHandler(OnFrameChanged));
                img.m_bAnimator = false;

            }

            m_arrayAnimatorImage.Clear();

            return true;
        }

        /// <summary>
        /// Paints the direct children of the background group, then of the foreground group, in
        /// sibling order, so later siblings cover earlier ones, and hidden elements are skipped.
        /// Each element's selected flag is cleared while DrawShape runs and set back afterwards, so
        /// DrawShape always sees it unselected.
        /// </summary>
        public void Draw(Graphics g)
        {
            SvgGroup _group = m_bottomGroup;

            if (_group != null)
            {
                SvgElement ele = _group.getChild();

                bool bNeedRestore = false;

                for (; ele != null; ele = ele.getNext())
                {
                    if (ele.m_bSelected)
                    {
                        ele.m_bSelected = false;
                        bNeedRestore = true;
                    }

                    if (ele.m_bVisible)
                            ele.DrawShape(g);

                    if (bNeedRestore)
                    {
                        ele.m_bSelected = true;
                        bNeedRestore = false;
                    }

                }
            }

            _group = m_topGroup;
            if (_group != null)
            {
                SvgElement ele = _group.getChild();

                bool bNeedRestore = false;

                for (; ele != null; ele = ele.getNext())
                {
                    if (ele.m_bSelected)
                    {
                        ele.m_bSelected = false;
                        bNeedRestore = true;
                    }

                    if (ele.m_bVisible)
                            ele.DrawShape(g);

                    if (bNeedRestore)
                    {
                        ele.m_bSelected = true;
                        bNeedRestore = false;
                    }
                }
            }

        }

        /// <summary>
        /// Overlays listed images whose OrderOfShow is at most nCurrentOrderOfShow, each drawn
        /// around the origin and moved by a transform. An unrotated image of 100 by 60 centered at
        /// (400, 300) covers (350, 270) to (450, 330). The transform is reset after every image,
        /// which also drops any transform the caller had set on g. Always returns true.
        /// </summary>
        public bool DrawAnimatorImage(Graphics g, int nCurrentOrderOfShow)
        {
            try
            {
                for (int i = 0; i < m_arrayAnimatorImage.Count; i++)
                {
                    SvgImage img = (SvgImage)(m_arrayAnimatorImage[i]);

                    // OrderOfShow is a string; a value int.Parse rejects throws to the outer
                    // catch, which shows the message and skips all remaining images.
                    if (int.Parse(img.OrderOfShow) > nCurrentOrderOfShow)
                    {
                        continue;
                    }

                    // With MatrixOrder.Append the three steps map a point p to R(p + c - rc) + rc,
                    // where c is the image center and rc the rotation center, so the image's
                    // center lands on c turned about rc by the angle.
                    if (img.m_bRotated)
                    {
                        g.TranslateTransform(img.m_nXCenter - img.m_nXRotateCenter,
                            img.m_nYCenter - img.m_nYRotateCenter);

                        g.RotateTransform(img.m_nRotateAngle, MatrixOrder.Append);

                        g.TranslateTransform(img.m_nXRotateCenter, img.m_nYRotateCenter, MatrixOrder.Append);
                    }
                    else
                    {
                        g.TranslateTransform(img.m_nXCenter, img.m_nYCenter);
                    }

                    try
                    {
                        // imgDraw is drawn at its own size, otherwise imgElement is scaled to
                        // nWidth by nHeight; a drawing error skips only this image.
                        if (img.fUseImgDraw)
                            g.DrawImage(img.imgDraw, -img.nWidth / 2f, -img.nHeight / 2f);
                        else
                            g.DrawImage(img.imgElement, -img.nWidth / 2f, -img.nHeight / 2f, img.nWidth, img.nHeight);
                    }
                    catch (Exception ex)
                    {

                    }

                    g.ResetTransform();

                    try
                    {
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return true;
        }

        /// <summary>
        /// Parses with SvgElement.localFormatProvider, whose decimal mark is '.': a value with '.'
        /// is read as it stands, so "1,234.5" keeps ',' as the thousands mark; otherwise ',' and
        /// the '$' that older files wrote ("12$50") are read as the decimal mark.
        /// </summary>
        public static float ParseFloat(string Value, System.Globalization.NumberFormatInfo info)
        {
            float result = 0;


            if (Value.IndexOf(".") >= 0)
            {
                result = float.Parse(Value, SvgElement.localFormatProvider);
            }
            else if (Value.IndexOf(",") >= 0)
            {
                result = float.Parse(Value.Replace(',', '.'), SvgElement.localFormatProvider);
            }
            else
            {
                result = float.Parse(Value.Replace('$', '.'), SvgElement.localFormatProvider);
            }


            return result;
        }

        /// <summary>
        /// Rearranges the caller's list of boxed int ids in place so the ids found among the
        /// foreground group's children come first, in child order; the tree is not changed.
        /// Children 7, 3, 9 with list [3, 9, 7]: 7 swaps into slot 0 giving [7, 9, 3], 3 into slot
        /// 1 giving [7, 3, 9], and 9 is already in slot 2. Ids with no matching child end up after
        /// the matched ones.
        /// </summary>
        public void SvgOrderElement(IList lstSvgID)
        {
            SvgElement tar = m_topGroup.getChild();

            int i = 0;

            for (; tar != null; tar = tar.getNext())
            {
                int nID = tar.getInternalId();
                for (int j = 0; j < lstSvgID.Count; j++)
                {
                    if (nID == (int)lstSvgID[j])
                    {
                        if (j != i)
                        {
                            lstSvgID[j] = (int)lstSvgID[i];
                            lstSvgID[i] = nID;
                        }

                        i++;
                        break;
                    }
                }
            }
        }

        public SvgElement getSvgTopGroup()
        {
            return m_topGroup;
        }

        /// <summary>
        /// Highest m_nOrderOfShow among the foreground group's direct children; 0 when there is no
        /// group, no child or no positive value.
        /// </summary>
        public int GetMaxLevelOfShow()
        {
            int maxLevel = 0;

            if (m_topGroup == null)
                return 0;

            for (SvgElement ltar = getSvgTopGroup().getChild(); ltar != null; ltar = ltar.getNext())
            {
                if (ltar.m_nOrderOfShow > maxLevel)
                    maxLevel = ltar.m_nOrderOfShow;
            }
            return maxLevel;
        }

        /// <summary>
        /// Same re-keying as ChangeID, with the same ArgumentException when nId is already taken.
        /// </summary>
        public void UpdateInternalId(SvgElement ele, int nId)
        {
            m_elements.Remove(ele.getInternalId());
            ele.setInternalId(nId);
            m_elements.Add(ele.getInternalId(), ele);
        }

        //增加SvgImage的链表
        private ArrayList m_arrayAnimatorImage = new ArrayList();
    }
}
