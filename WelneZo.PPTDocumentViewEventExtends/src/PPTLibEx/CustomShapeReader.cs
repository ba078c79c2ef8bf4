/*
 * Reads, on demand, the properties of one shape from a slide XML file of an extracted .pptx
 * package. The shape is picked by the id in p:cNvPr (or by the spid of a p:control) matching Id.
 * Each accessor reloads the file at Slide.XmlPath with XmlDocument and walks from p:cSld into
 * p:spTree or p:controls. Type and MediaType are worked out once and then cached behind flags,
 * while tags and ActiveX control properties are cached in fields after their first non-null load.
 * Paths to linked media, OLE data, tag parts and ActiveX parts are resolved through the slide's
 * _rels/<slide>.xml.rels file and rebuilt under the folder one level above the slide folder.
 * Elements and attributes are matched by their prefixed qualified names (p:, a:, mc:, r:), so XML
 * that binds these namespaces to other prefixes matches nothing.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
namespace PPTLibEx
{
    /// <summary>
    /// 自定义shape类，用于将有关联性的shape信息组织成一个类，便于操作
    /// </summary>
    public class CustomShapeReader
    {
        /// <summary>
        /// 所属幻灯片
        /// </summary>
        public CustomSlideReader Slide { get; private set; }
        /// <summary>
        /// 该Shape内所包含的Shapes（当此Shape为Grouped Shape时候）
        /// </summary>
        public List<CustomShapeReader> _Shapes;
        /// <summary>
        /// Shape对象的id值
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Shape对象的name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 该Shape内所包含的Shapes（当此Shape为Grouped Shape时候）
        /// </summary>
        public List<CustomShapeReader> Shapes
        {
            // Shapes only wraps the public _Shapes field; nothing in this class fills either one,
            // so the list stays null until a caller assigns it.
            get { return _Shapes; }
            set { _Shapes = value; }
        }

        
        /// <summary>
        /// 对象类型
        /// </summary>
        public Microsoft.Office.Core.MsoShapeType Type
        {
            // The first read runs getType, which parses the slide XML; once that sets
            // isTypeReaded, later reads return the cached _Type without touching the file. If the
            // slide reader is null or its XML file is missing, the flag stays false, so every read
            // retries the parse and returns the current _Type, which starts as msoAutoShape.
            get
            {
                if (!isTypeReaded)
                {
                    getType();
                }
                return _Type;
            }
            set
            {
                // Assigning writes _Type but leaves isTypeReaded false, so the next read still
                // runs getType, and getType overwrites the assigned value whenever the slide file
                // exists, at worst with its msoAutoShape fallback.
                _Type = value;
            }
        }
        /// <summary>
        /// 媒体类型
        /// </summary>
        public Microsoft.Office.Interop.PowerPoint.PpMediaType MediaType
        {
            // The first read runs getMediaType. That method sets isMediaTypeReaded at its end
            // whenever the slide file exists, even if the shape is not a media picture, so later
            // reads return the cached value, ppMediaTypeMixed in the not-media case. When the file
            // is missing, every read retries.
            get
            {
                if (!isMediaTypeReaded)
                {
                    getMediaType();
                }
                return _MediaType;
            }
            set
            {
                // As with Type, assigning does not set isMediaTypeReaded, so a later read still
                // runs getMediaType. That call can replace the value with Sound, Movie or Other
                // for a media picture, but it leaves it as assigned for any other shape.
                _MediaType = value;
            }
        }

        /// <summary>
        /// Caching flag for _Type. getType sets it, and getMediaType also sets it when it finds a
        /// media picture, so reading MediaType first can spare Type its own parse.
        /// </summary>
        private bool isTypeReaded = false;
        /// <summary>
        /// Caching flag for _MediaType. Only getMediaType sets it, and only when the slide file
        /// exists.
        /// </summary>
        private bool isMediaTypeReaded = false;
        /// <summary>
        /// The default msoAutoShape is also the value getType falls back to. This field is public,
        /// so direct writes bypass isTypeReaded in the same way the setter does.
        /// </summary>
        public Microsoft.Office.Core.MsoShapeType _Type = MsoShapeType.msoAutoShape;
        /// <summary>
        /// ppMediaTypeMixed stays in place for every shape that getMediaType cannot classify as a
        /// media picture, so callers can treat it as meaning no media type.
        /// </summary>
        private Microsoft.Office.Interop.PowerPoint.PpMediaType _MediaType = PpMediaType.ppMediaTypeMixed;
        /// <summary>
        /// A null value means no tags have been loaded yet. The Tags getter turns a null left by
        /// getTags into an empty collection, so through Tags the tag part is looked up only once.
        /// </summary>
        private CustomTags<string, string> _Tags;
        /// <summary>
        /// Cache for Get_OLEFormat_Object. It stays null when no matching control part is found, so
        /// each call in that case parses the slide XML again.
        /// </summary>
        private CustomTags<string, string> dicOLEFormatObjects;
        /// <summary>
        /// 嵌入标记（需定位到相应slide的pptx内部文件）
        /// </summary>
        public CustomTags<string, string> Tags
        {
            // Lazily loads the tags. After the first read _Tags is non-null either way, so getTags
            // is not run again from here even if the XML changes on disk.
            get
            {
                if (_Tags == null)
                    getTags();
                // A shape with no p:tags reference, or a missing slide file, gets an empty
                // collection instead of null, so callers can index or enumerate without a null
                // check.
                if (_Tags == null)
                    _Tags = new CustomTags<string, string>();
                return _Tags;
            }
        }
        /// <summary>
        /// Only stores the values; no file is read here. Every XML lookup is deferred to the first
        /// use of Type, MediaType, Tags or one of the Get methods, and each of those needs
        /// Slide.XmlPath to point to an existing slide XML file.
        /// </summary>
        public CustomShapeReader(int id, string name, CustomSlideReader slide)
        {
            Id = id;
            Name = name;
            Slide = slide;
        }

        /// <summary>
        /// Classifies the shape by the element that holds its matching p:cNvPr: p:pic gives
        /// msoPicture, or msoMedia when it has a media hyperlink; p:grpSp gives msoGroup; a
        /// p:graphicFrame containing p:oleObj gives msoOLEControlObject. Groups that are not
        /// themselves the target are searched through getTypeInGrp, and p:controls entries are
        /// checked after that. Anything left unresolved becomes msoAutoShape. The method is public
        /// and re-parses on every call, whatever the flag says.
        /// </summary>
        public void getType()
        {
            // When the slide reader is null or the file is absent, nothing is assigned and
            // isTypeReaded stays false, which is why the Type getter keeps retrying.
            if (Slide != null && System.IO.File.Exists(Slide.XmlPath))
            {
                System.Collections.Generic.List<CustomShapeReader> shapes = new List<CustomShapeReader>();
                XmlDocument xdSlideXml = new XmlDocument();
                // With XmlResolver set to null, the loader does not fetch external DTDs or
                // entities that the slide file refers to.
                xdSlideXml.XmlResolver = null;
                xdSlideXml.Load(Slide.XmlPath);
                // Only direct children of the root are visited. A shape is found only when it sits
                // under p:cSld/p:spTree, inside a group (through getTypeInGrp), or under
                // p:cSld/p:controls.
                foreach (XmlNode xnSlideRoot in xdSlideXml.DocumentElement.ChildNodes)
                {//遍历slide的xml的根节点
                    if (xnSlideRoot.Name == "p:cSld")
                    {//找到Slide节点
                        foreach (XmlNode xnSldNode in xnSlideRoot.ChildNodes)
                        {//遍历Slide节点
                            if (xnSldNode.Name == "p:spTree")
                            {//查找Slide节点的spTree节点
                                foreach (XmlNode xnSpTree in xnSldNode.ChildNodes)
                                {//遍历spTree节点
                                    // These four element names are the only shape containers
                                    // examined. Any other spTree child, such as the tree's own
                                    // p:nvGrpSpPr or p:grpSpPr, is skipped.
                                    if (xnSpTree.Name == "p:sp" || xnSpTree.Name == "p:pic" || xnSpTree.Name == "p:grpSp" || xnSpTree.Name == "p:graphicFrame")
                                    {//查找shape对象节点
                                        foreach (XmlNode xnSpSource in xnSpTree.ChildNodes)
                                        {//遍历shape对象节点的子节点
                                            // Each container kind keeps its non-visual properties
                                            // in its own element (p:nvSpPr, p:nvPicPr, p:nvGrpSpPr
                                            // or p:nvGraphicFramePr), and each of those holds the
                                            // p:cNvPr that carries the id.
                                            if (xnSpSource.Name == "p:nvSpPr" || xnSpSource.Name == "p:nvPicPr" || xnSpSource.Name == "p:nvGrpSpPr" || xnSpSource.Name == "p:nvGraphicFramePr")
                                            {//找到"p:nvSpPr"节点，其下含有Id、Name等shape对象属性值
                                                foreach (XmlNode xnNvSpPrChild in xnSpSource.ChildNodes)
                                                {//遍历"p:nvSpPr"节点，获取Id、Name等shape对象属性值
                                                    if (xnNvSpPrChild.Name == "p:cNvPr")
                                                    {//获取Id、Name等shape对象属性值
                                                        // A missing id attribute leaves -1. A present but
                                                        // non-numeric id makes int.TryParse write 0, so
                                                        // id="x" gives tempId 0 and would match a shape
                                                        // whose Id is 0.
                                                        int tempId = -1;
                                                        if (xnNvSpPrChild.Attributes["id"] != null)
                                                        {
                                                            int.TryParse(xnNvSpPrChild.Attributes["id"].Value, out tempId);
                                                        }
                                                        // The scan does not stop at a top-level match. If
                                                        // two top-level shapes share the id, the later one's
                                                        // classification overwrites the earlier one.
                                                        if (tempId == Id)
                                                        {//找到对应shape
                                                            switch (xnSpTree.Name)
                                                            {
                                                                // A matched p:sp sets nothing and leaves
                                                                // isTypeReaded false, so it ends up as msoAutoShape
                                                                // through the fallback after the loops. Text boxes
                                                                // are not told apart from auto shapes.
                                                                case "p:sp":
                                                                    {//这里暂时无法判断autoshape、textbox
                                                                        break;
                                                                    }
                                                                case "p:pic":
                                                                    {
                                                                        // msoPicture is set first and the flag is raised
                                                                        // right away, so a picture keeps this type unless
                                                                        // the hyperlink check below upgrades it.
                                                                        _Type = MsoShapeType.msoPicture;
                                                                        isTypeReaded = true;
                                                                        foreach (XmlNode xnPicSource in xnNvSpPrChild.ChildNodes)
                                                                        {//遍历"p:pic"节点获取其父节点及父-父节点的状态
                                                                            if (xnPicSource.Name == "a:hlinkClick" && xnPicSource.Attributes["action"] != null && xnPicSource.Attributes["action"].Value == "ppaction://media")
                                                                            {
                                                                                _Type = MsoShapeType.msoMedia;
                                                                                isTypeReaded = true;
                                                                                break;
                                                                            }
                                                                        }
                                                                        break;

                                                                    }
                                                                case "p:grpSp":
                                                                    {
                                                                        // A group that is itself the target is typed
                                                                        // msoGroup. Because the flag is now true, the
                                                                        // group-search branch below is skipped for it.
                                                                        _Type = MsoShapeType.msoGroup;
                                                                        isTypeReaded = true;
                                                                        break;
                                                                    }
                                                                case "p:graphicFrame":
                                                                    {//图表及smartart会被识别为graphicFrame
                                                                        // GetElementsByTagName searches every descendant by
                                                                        // qualified name, so a p:oleObj under either
                                                                        // mc:Choice or mc:Fallback qualifies. A graphicFrame
                                                                        // without one, such as a chart, table or SmartArt,
                                                                        // sets nothing and falls back to msoAutoShape.
                                                                        if (((XmlElement)xnSpTree).GetElementsByTagName("p:oleObj").Count > 0)
                                                                        {
                                                                            _Type = MsoShapeType.msoOLEControlObject;
                                                                            isTypeReaded = true;
                                                                        }
                                                                        break;
                                                                    }
                                                                default:
                                                                    break;
                                                            }

                                                        }

                                                    }
                                                }//遍历"p:nvSpPr"节点，获取Id、Name等shape对象属性值结束
                                            }
                                        }//遍历shape对象节点的子节点结束
                                        // A group that is not the target may still contain it, so
                                        // its children are searched recursively. Finding the shape
                                        // there returns at once, which skips the p:controls search
                                        // and the fallback below.
                                        if (!isTypeReaded && xnSpTree.Name == "p:grpSp")
                                        {//此m对象为组，如果暂时为找到所需shape的类型，则进一步查找组内shape
                                            getTypeInGrp(xnSpTree);
                                            if (isTypeReaded)
                                            {
                                                return;
                                            }
                                        }
                                    }
                                }//遍历spTree节点结束
                            }
                            else if (xnSldNode.Name == "p:controls" && !isTypeReaded)
                            {//存在一些其他对象,如ppt的插入视频对象,需另外找
                                // This branch runs only while no type is known. It compares the
                                // spid of each p:control under mc:AlternateContent/mc:Choice with
                                // Id.
                                foreach (XmlNode xnControls in xnSldNode.ChildNodes)
                                {
                                    if (xnControls.Name == "mc:AlternateContent")
                                    {
                                        foreach (XmlNode xnControlsChild in xnControls.ChildNodes)
                                        {
                                            if (xnControlsChild.Name == "mc:Choice")
                                            {
                                                foreach (XmlNode xnChoiceControls in xnControlsChild.ChildNodes)
                                                {
                                                    if (xnChoiceControls.Name == "p:control" && xnChoiceControls.Attributes["name"] != null && xnChoiceControls.Attributes["spid"] != null)
                                                    {
                                                        // Convert.ToInt32 throws on a non-numeric or
                                                        // out-of-range spid, and the exception leaves
                                                        // getType with isTypeReaded still false.
                                                        int spid = Convert.ToInt32(xnChoiceControls.Attributes["spid"].Value);
                                                        if (Id == spid)
                                                        {
                                                            // A matching control whose name contains
                                                            // "WindowsMediaPlayer" (a case-sensitive IndexOf)
                                                            // becomes msoOLEControlObject. Any other matching
                                                            // control marks the type as read but keeps the
                                                            // current _Type, which is msoAutoShape unless the
                                                            // setter changed it.
                                                            if (xnChoiceControls.Attributes["name"].Value.IndexOf("WindowsMediaPlayer") >= 0)
                                                            {//播放器内嵌对象
                                                                _Type = MsoShapeType.msoOLEControlObject;
                                                            }
                                                            isTypeReaded = true;
                                                            // This break only leaves the mc:Choice children;
                                                            // later AlternateContent entries are still visited.
                                                            // A second control with the same spid can therefore
                                                            // still change _Type to msoOLEControlObject.
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }//遍历Slide节点结束
                    }//遍历slide的xml的根节点结束
                }
                // This is reached whenever the file exists and nothing matched, or only a p:sp or
                // a graphicFrame without OLE content matched. It guarantees that a parsed slide
                // always leaves Type cached.
                if (!isTypeReaded)
                {//如果通过上述方法查找，需自动形状类型时，则暂时默认为autoshape类型
                    _Type = MsoShapeType.msoAutoShape;
                    isTypeReaded = true;
                }
            }

        }

        /// <summary>
        /// Depth-first search inside a group element, using the same id test as getType, with three
        /// differences. A plain p:pic sets nothing, so a grouped picture without a media hyperlink
        /// ends up msoAutoShape. A graphicFrame counts as OLE only through the fixed path
        /// a:graphic/a:graphicData/mc:AlternateContent/mc:Fallback/p:oleObj. Nested groups are
        /// searched recursively until isTypeReaded turns true.
        /// </summary>
        private void getTypeInGrp(XmlNode xnGrp)
        {
            foreach (XmlNode xnGrpSource in xnGrp.ChildNodes)
            {
                // Child containers of the group are checked one level at a time before the method
                // recurses into nested p:grpSp elements.
                if (xnGrpSource.Name == "p:sp" || xnGrpSource.Name == "p:pic" || xnGrpSource.Name == "p:grpSp" || xnGrpSource.Name == "p:graphicFrame")
                {//查找shape对象节点(先层次遍历Group节点找到shape或pic节点，再深度遍历以便查找val元素节点)

                    foreach (XmlNode xnSpSource in xnGrpSource.ChildNodes)
                    {//遍历shape对象节点的子节点
                        if (xnSpSource.Name == "p:nvSpPr" || xnSpSource.Name == "p:nvPicPr" || xnSpSource.Name == "p:nvGrpSpPr" || xnSpSource.Name == "p:nvGraphicFramePr")
                        {//找到"p:nvSpPr"节点，其下含有Id、Name等shape对象属性值
                            foreach (XmlNode xnNvSpPrChild in xnSpSource.ChildNodes)
                            {//遍历"p:nvSpPr"节点，获取Id、Name等shape对象属性值
                                if (xnNvSpPrChild.Name == "p:cNvPr")
                                {//获取Id、Name等shape对象属性值
                                    // The same id parsing as at the top level: a missing id gives
                                    // -1 and an unparseable one gives 0.
                                    int tempId = -1;
                                    if (xnNvSpPrChild.Attributes["id"] != null)
                                    {
                                        int.TryParse(xnNvSpPrChild.Attributes["id"].Value, out tempId);
                                    }
                                    if (tempId == Id)
                                    {//找到对应shape
                                        switch (xnGrpSource.Name)
                                        {
                                            case "p:sp":
                                                {//这里暂时无法判断autoshape、textbox
                                                    break;
                                                }
                                            // Only the media upgrade is applied here; without a
                                            // matching a:hlinkClick the picture gets no type from
                                            // this method.
                                            case "p:pic":
                                                {
                                                    foreach (XmlNode xnPicSource in xnNvSpPrChild.ChildNodes)
                                                    {//遍历"p:pic"节点获取其父节点及父-父节点的状态
                                                        if (xnPicSource.Name == "a:hlinkClick" && xnPicSource.Attributes["action"] != null && xnPicSource.Attributes["action"].Value == "ppaction://media")
                                                        {
                                                            _Type = MsoShapeType.msoMedia;
                                                            isTypeReaded = true;
                                                            break;
                                                        }
                                                    }
                                                    break;

                                                }
                                            case "p:grpSp":
                                                {
                                                    // A nested group that is itself the target is typed
                                                    // msoGroup, which also stops the recursion below for
                                                    // it.
                                                    _Type = MsoShapeType.msoGroup;
                                                    isTypeReaded = true;
                                                    break;
                                                }
                                            case "p:graphicFrame":
                                                {//图表及smartart会被识别为graphicFrame
                                                    // Only the mc:Fallback branch is checked, and only
                                                    // direct children along this exact path. A p:oleObj
                                                    // placed anywhere else inside the frame is not seen.
                                                    foreach (XmlNode xnGraphicFrame in xnGrpSource.ChildNodes)
                                                    {
                                                        if (xnGraphicFrame.Name == "a:graphic")
                                                        {
                                                            foreach (XmlNode xnGraphic in xnGraphicFrame.ChildNodes)
                                                            {
                                                                if (xnGraphic.Name == "a:graphicData")
                                                                {
                                                                    foreach (XmlNode xnGraphicData in xnGraphic.ChildNodes)
                                                                    {
                                                                        if (xnGraphicData.Name == "mc:AlternateContent")
                                                                        {
                                                                            foreach (XmlNode xnAlternateContent in xnGraphicData.ChildNodes)
                                                                            {
                                                                                if (xnAlternateContent.Name == "mc:Fallback")
                                                                                {
                                                                                    foreach (XmlNode xnControlsChild in xnAlternateContent.ChildNodes)
                                                                                    {
                                                                                        if (xnControlsChild.Name == "p:oleObj")
                                                                                        {
                                                                                            _Type = MsoShapeType.msoOLEControlObject;
                                                                                            isTypeReaded = true;
                                                                                            // The return ends only this level of recursion. The
                                                                                            // caller notices success through isTypeReaded, and
                                                                                            // getType returns straight after.
                                                                                            return;
                                                                                        }
                                                                                    }
                                                                                }

                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }

                                                    break;
                                                }
                                            default:
                                                break;
                                        }

                                    }
                                }
                            }//遍历"p:nvSpPr"节点，获取Id、Name等shape对象属性值结束
                        }
                    }//遍历shape对象节点的子节点结束
                    // The recursion is entered only while nothing has been found, so once a match
                    // is made deeper groups are not searched. Later siblings at this level are
                    // still checked by id and could overwrite a match.
                    if (!isTypeReaded && xnGrpSource.Name == "p:grpSp")
                    {//嵌套组，继续查找组内shape
                        getTypeInGrp(xnGrpSource);
                    }

                }
            }
        }
        private void getMediaType()
        {
            if (Slide != null && System.IO.File.Exists(Slide.XmlPath))
            {
                System.Collections.Generic.List<CustomShapeReader> shapes = new List<CustomShapeReader>();
                XmlDocument xdSlideXml = new XmlDocument();
                xdSlideXml.XmlResolver = null;
                // The slide file is reloaded here instead of sharing a parsed document with
                // getType; each lookup opens the file again.
                xdSlideXml.Load(Slide.XmlPath);
                foreach (XmlNode xnSlideRoot in xdSlideXml.DocumentElement.ChildNodes)
                {//遍历slide的xml的根节点
                    if (xnSlideRoot.Name == "p:cSld")
                    {//找到Slide节点
                        foreach (XmlNode xnSldNode in xnSlideRoot.ChildNodes)
                        {//遍历Slide节点
                            if (xnSldNode.Name == "p:spTree")
                            {//查找Slide节点的spTree节点
                                foreach (XmlNode xnSpTree in xnSldNode.ChildNodes)
                                {//遍历spTree节点
                                    if (xnSpTree.Name == "p:sp" || xnSpTree.Name == "p:pic" || xnSpTree.Name == "p:grpSp" || xnSpTree.Name == "p:graphicFrame")
                                    {//查找shape对象节点
                                        foreach (XmlNode xnSpSource in xnSpTree.ChildNodes)
                                        {//遍历shape对象节点的子节点
                                            if (xnSpSource.Name == "p:nvSpPr" || xnSpSource.Name == "p:nvPicPr" || xnSpSource.Name == "p:nvGrpSpPr" || xnSpSource.Name == "p:nvGraphicFramePr")
                                            {//找到"p:nvSpPr"节点，其下含有Id、Name等shape对象属性值
                                                // Reset for every non-visual properties element, so
                                                // a match in one shape never carries over to the
                                                // next.
                                                bool isMediaFounded = false;//媒体对象是否已找到
                                                foreach (XmlNode xnNvSpPrChild in xnSpSource.ChildNodes)
                                                {//遍历"p:nvSpPr"节点，获取Id、Name等shape对象属性值
                                                    if (xnNvSpPrChild.Name == "p:cNvPr")
                                                    {//获取Id、Name等shape对象属性值
                                                        int tempId = -1;
                                                        if (xnNvSpPrChild.Attributes["id"] != null)
                                                        {
                                                            int.TryParse(xnNvSpPrChild.Attributes["id"].Value, out tempId);
                                                        }
                                                        if (tempId == Id)
                                                        {//找到对应shape
                                                            // Only p:pic is handled. Any other container with a
                                                            // matching id leaves isMediaFounded false, and the
                                                            // shape keeps ppMediaTypeMixed.
                                                            switch (xnSpTree.Name)
                                                            {
                                                                case "p:pic":
                                                                    {
                                                                        foreach (XmlNode xnPicSource in xnNvSpPrChild.ChildNodes)
                                                                        {//遍历"p:pic"节点获取其父节点及父-父节点的状态
                                                                            if (xnPicSource.Name == "a:hlinkClick" && xnPicSource.Attributes["action"] != null && xnPicSource.Attributes["action"].Value == "ppaction://media")
                                                                            {
                                                                                // This also sets _Type to msoMedia and raises
                                                                                // isTypeReaded, so reading Type after MediaType
                                                                                // needs no second parse for a media picture.
                                                                                isMediaFounded = true;
                                                                                _Type = MsoShapeType.msoMedia;
                                                                                isTypeReaded = true;
                                                                                break;
                                                                            }
                                                                        }
                                                                        break;

                                                                    }
                                                                default:
                                                                    break;
                                                            }

                                                        }

                                                    }
                                                    // Stops scanning the rest of p:cNvPr's siblings once
                                                    // the media link is confirmed. The loop below walks
                                                    // the same children again to reach p:nvPr.
                                                    if (isMediaFounded)
                                                        break;
                                                }//遍历"p:nvSpPr"节点，获取Id、Name等shape对象属性值结束
                                                if (isMediaFounded)
                                                {//如果找到了媒体对象，则继续检测
                                                    // p:nvPr is a sibling of p:cNvPr under p:nvPicPr,
                                                    // and it holds the element that names the media
                                                    // file.
                                                    foreach (XmlNode xnNvSpPrChild in xnSpSource.ChildNodes)
                                                    {
                                                        if (xnNvSpPrChild.Name == "p:nvPr")
                                                        {
                                                            foreach (XmlNode xnNvPr in xnNvSpPrChild.ChildNodes)
                                                            {
                                                                // Every child is checked without a break, so if both
                                                                // elements were present the later one in document
                                                                // order would decide the media type.
                                                                if (xnNvPr.Name == "a:audioFile")
                                                                {
                                                                    _MediaType = PpMediaType.ppMediaTypeSound;
                                                                    isMediaTypeReaded = true;
                                                                }
                                                                else if (xnNvPr.Name == "a:videoFile")
                                                                {
                                                                    _MediaType = PpMediaType.ppMediaTypeMovie;
                                                                    isMediaTypeReaded = true;
                                                                }

                                                            }
                                                        }
                                                    }

                                                    // Both branches leave the loop over the picture's
                                                    // children. The spTree loop keeps running, so a
                                                    // later shape with the same id could change the
                                                    // result again.
                                                    if (isMediaTypeReaded)
                                                    {//如果找到截对应媒体类型，则直接返回
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        // A picture marked as media that has neither
                                                        // a:audioFile nor a:videoFile is reported as
                                                        // ppMediaTypeOther. isMediaTypeReaded is then set at
                                                        // the end of the method.
                                                        _MediaType = PpMediaType.ppMediaTypeOther;
                                                        break;
                                                    }
                                                }
                                            }
                                        }//遍历shape对象节点的子节点结束
                                    }
                                }//遍历spTree节点结束
                            }
                        }//遍历Slide节点结束
                    }//遍历slide的xml的根节点结束
                }
                // Set whenever the slide file exists, matched or not, so a non-media shape caches
                // ppMediaTypeMixed and the XML is not parsed again for it.
                isMediaTypeReaded = true;
            }
        }
        /// <summary>
        /// 获取媒体文件url（视屏、音频）
        /// </summary>
        /// <returns>媒体文件url</returns>
        public string GetMediaUrl()
        {
            // Returns the empty string unless the slide file exists and a top-level media picture
            // with this id has an a:audioFile or a:videoFile r:link that resolves to a part in a
            // "media" folder.
            string result = "";
            if (Slide != null && System.IO.File.Exists(Slide.XmlPath))
            {
                System.Collections.Generic.List<CustomShapeReader> shapes = new List<CustomShapeReader>();
                XmlDocument xdSlideXml = new XmlDocument();
                xdSlideXml.XmlResolver = null;
                xdSlideXml.Load(Slide.XmlPath);
                foreach (XmlNode xnSlideRoot in xdSlideXml.DocumentElement.ChildNodes)
                {//遍历slide的xml的根节点
                    if (xnSlideRoot.Name == "p:cSld")
                    {//找到Slide节点
                        foreach (XmlNode xnSldNode in xnSlideRoot.ChildNodes)
                        {//遍历Slide节点
                            if (xnSldNode.Name == "p:spTree")
                            {//查找Slide节点的spTree节点
                                foreach (XmlNode xnSpTree in xnSldNode.ChildNodes)
                                {//遍历spTree节点
                                    // Only direct p:pic children of spTree are searched, so a
                                    // media picture nested in a group gives an empty result.
                                    if (xnSpTree.Name == "p:pic")
                                    {//查找p:pic节点获取媒体文件位置信息
                                        foreach (XmlNode xnSpSource in xnSpTree.ChildNodes)
                                        {//遍历shape对象节点的子节点
                                            if (xnSpSource.Name == "p:nvPicPr")
                                            {//遍历"p:nvPicPr"节点，获取Id、fileurl等shape对象属性值
                                                bool isMediaFounded = false;
                                                foreach (XmlNode xnNvSpPrChild in xnSpSource.ChildNodes)
                                                {
                                                    if (xnNvSpPrChild.Name == "p:cNvPr")
                                                    {//获取Id、Name等shape对象属性值
                                                        int tempId = -1;
                                                        if (xnNvSpPrChild.Attributes["id"] != null)
                                                        {
                                                            int.TryParse(xnNvSpPrChild.Attributes["id"].Value, out tempId);
                                                        }
                                                        if (tempId == Id)
                                                        {//找到对应shape
                                                            switch (xnSpTree.Name)
                                                            {
                                                                case "p:pic":
                                                                    {
                                                                        foreach (XmlNode xnPicSource in xnNvSpPrChild.ChildNodes)
                                                                        {//遍历"p:pic"节点获取其父节点及父-父节点的状态
                                                                            // The same media-hyperlink test as getMediaType;
                                                                            // without it the picture is ignored even when its id
                                                                            // matches.
                                                                            if (xnPicSource.Name == "a:hlinkClick" && xnPicSource.Attributes["action"] != null && xnPicSource.Attributes["action"].Value == "ppaction://media")
                                                                            {
                                                                                isMediaFounded = true;
                                                                                break;
                                                                            }
                                                                        }
                                                                        break;

                                                                    }
                                                                default:
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                    if (isMediaFounded)
                                                        break;
                                                }
                                                // The second pass reads p:nvPr for the r:link
                                                // relationship id of the audio or video element.
                                                if (isMediaFounded)
                                                {//找到媒体对象,则继续寻找媒体文件的位置
                                                    foreach (XmlNode xnNvSpPrChild in xnSpSource.ChildNodes)
                                                    {
                                                        if (xnNvSpPrChild.Name == "p:nvPr")
                                                        {
                                                            foreach (XmlNode xnNvPr in xnNvSpPrChild.ChildNodes)
                                                            {
                                                                // Only the r:link attribute is read; an a:audioFile
                                                                // that carries no r:link is skipped.
                                                                if (xnNvPr.Name == "a:audioFile" && xnNvPr.Attributes["r:link"] != null)
                                                                {//目前检测的同学刻录的ppt是这种情况
                                                                    string valueR_link = xnNvPr.Attributes["r:link"].Value;
                                                                    if (!string.IsNullOrEmpty(valueR_link))
                                                                    {
                                                                        // The relationships file sits in a _rels folder
                                                                        // beside the slide. For example,
                                                                        // .../ppt/slides/slide3.xml maps to
                                                                        // .../ppt/slides/_rels/slide3.xml.rels.
                                                                        string strSldRels = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Slide.XmlPath), "_rels", System.IO.Path.GetFileName(Slide.XmlPath) + ".rels");
                                                                        if (System.IO.File.Exists(strSldRels))
                                                                        {
                                                                            XmlDocument xdSldRels = new XmlDocument();
                                                                            xdSldRels.XmlResolver = null;
                                                                            xdSldRels.Load(strSldRels);
                                                                            foreach (XmlNode xnSldRels in xdSldRels.DocumentElement.ChildNodes)
                                                                            {
                                                                                // A relationship is accepted only when its Id equals
                                                                                // the r:link value, its Type ends with
                                                                                // "/relationships/audio" and it has a Target. Every
                                                                                // relationship is checked, so a later valid match
                                                                                // overwrites the result.
                                                                                if (xnSldRels.Name == "Relationship" && xnSldRels.Attributes["Id"] != null && xnSldRels.Attributes["Id"].Value == valueR_link
                                                                                 && xnSldRels.Attributes["Type"] != null && xnSldRels.Attributes["Type"].Value.EndsWith("/relationships/audio") && xnSldRels.Attributes["Target"] != null)
                                                                                {
                                                                                    string strTarget = xnSldRels.Attributes["Target"].Value;
                                                                                    // The folder name is the last folder in Target. For
                                                                                    // a Target of "../media/media1.wav", the directory
                                                                                    // is "../media" and the folder name is "media".
                                                                                    string strFolderName = Path.GetFileName(System.IO.Path.GetDirectoryName(strTarget));
                                                                                    // The path is rebuilt as the slide folder's parent,
                                                                                    // then the folder name, then the file name.
                                                                                    // Continuing the example, .../ppt/slides/slide3.xml
                                                                                    // gives .../ppt/media/media1.wav.
                                                                                    string strCustomTagsPath = Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(Slide.XmlPath)), strFolderName, Path.GetFileName(strTarget));
                                                                                    // Targets that resolve to any other folder leave the
                                                                                    // result unchanged, so only files in a "media"
                                                                                    // folder are ever returned.
                                                                                    if (strFolderName == "media")
                                                                                    {
                                                                                        result = strCustomTagsPath;
                                                                                    }

                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                else if (xnNvPr.Name == "a:videoFile" && xnNvPr.Attributes["r:link"] != null)
                                                                {
                                                                    string valueR_link = xnNvPr.Attributes["r:link"].Value;
                                                                    if (!string.IsNullOrEmpty(valueR_link))
                                                                    {

                                                                        string strSldRels = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Slide.XmlPath), "_rels", System.IO.Path.GetFileName(Slide.XmlPath) + ".rels");
                                                                        if (System.IO.File.Exists(strSldRels))
                                                                        {
                                                                            XmlDocument xdSldRels = new XmlDocument();
                                                                            xdSldRels.XmlResolver = null;
                                                                            xdSldRels.Load(strSldRels);
                                                                            foreach (XmlNode xnSldRels in xdSldRels.DocumentElement.ChildNodes)
                                                                            {
                                                                                // The video type test uses the suffix
                                                                                // "relationships/video" without a leading slash, so
                                                                                // any relationship type ending in that text passes.
                                                                                if (xnSldRels.Name == "Relationship" && xnSldRels.Attributes["Id"] != null && xnSldRels.Attributes["Id"].Value == valueR_link
                                                                                    && xnSldRels.Attributes["Type"] != null && xnSldRels.Attributes["Type"].Value.EndsWith("relationships/video") && xnSldRels.Attributes["Target"] != null)
                                                                                {
                                                                                    string strTarget = xnSldRels.Attributes["Target"].Value;
                                                                                    string strFolderName = Path.GetFileName(System.IO.Path.GetDirectoryName(strTarget));
                                                                                    // Built the same way as the audio path:
                                                                                    // "../media/media2.mp4" beside
                                                                                    // .../ppt/slides/slide3.xml yields
                                                                                    // .../ppt/media/media2.mp4.
                                                                                    string strCustomTagsPath = Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(Slide.XmlPath)), strFolderName, Path.GetFileName(strTarget));
                                                                                    if (strFolderName == "media")
                                                                                    {
                                                                                        result = strCustomTagsPath;
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }

                                                            }
                                                        }
                                                    }
                                                    // This break leaves the loop over the picture's
                                                    // children after the first media match. The spTree
                                                    // loop continues, so a later p:pic with the same id
                                                    // can still replace the result.
                                                    break;
                                                }
                                            }
                                        }//遍历shape对象节点的子节点结束
                                    }
                                }//遍历spTree节点结束
                            }
                        }//遍历Slide节点结束
                    }//遍历slide的xml的根节点结束
                }

            }
            // The result is the empty string, never null, when nothing is found.
            return result;
        }
        #region 嵌入标记
        
        /// <summary>
        /// 获取嵌入标记
        /// </summary>
        public void getTags()
        {
            // Loads the shape's tag part. It first looks in the p:nvPr/p:custDataLst/p:tags of a
            // top-level spTree shape whose p:cNvPr id matches. Only if that leaves _Tags null does
            // it look in the mc:Fallback picture of a p:control whose spid matches. Shapes inside
            // groups are not searched. Nothing is assigned when the file is absent, and the Tags
            // getter then substitutes an empty collection.
            if (Slide != null && System.IO.File.Exists(Slide.XmlPath))
            {
                XmlDocument xdSlideXml = new XmlDocument();
                xdSlideXml.XmlResolver = null;
                xdSlideXml.Load(Slide.XmlPath);
                foreach (XmlNode xnSlideRoot in xdSlideXml.DocumentElement.ChildNodes)
                {//遍历slide的xml的根节点
                    if (xnSlideRoot.Name == "p:cSld")
                    {//找到Slide节点
                        foreach (XmlNode xnSldNode in xnSlideRoot.ChildNodes)
                        {//遍历Slide节点
                            if (xnSldNode.Name == "p:spTree")
                            {//查找Slide节点的spTree节点
                                foreach (XmlNode xnSpTree in xnSldNode.ChildNodes)
                                {//遍历spTree节点
                                    if (xnSpTree.Name == "p:sp" || xnSpTree.Name == "p:pic" || xnSpTree.Name == "p:grpSp" || xnSpTree.Name == "p:graphicFrame")
                                    {//查找shape对象节点
                                        foreach (XmlNode xnSpSource in xnSpTree.ChildNodes)
                                        {//遍历shape对象节点的子节点
                                            if (xnSpSource.Name == "p:nvSpPr" || xnSpSource.Name == "p:nvPicPr" || xnSpSource.Name == "p:nvGrpSpPr" || xnSpSource.Name == "p:nvGraphicFramePr")
                                            {//找到"p:nvSpPr"节点，其下含有Id、Name等shape对象属性值
                                                // -1 means no match in this properties element; it
                                                // is reset for each shape container.
                                                int targetIdVal = -1;
                                                foreach (XmlNode xnNvSpPrChild in xnSpSource.ChildNodes)
                                                {//遍历"p:nvSpPr"节点，获取Id、Name等shape对象属性值
                                                    if (xnNvSpPrChild.Name == "p:cNvPr")
                                                    {//获取Id、Name等shape对象属性值
                                                        int tempId = -1;
                                                        if (xnNvSpPrChild.Attributes["id"] != null)
                                                        {
                                                            // As elsewhere, a missing id leaves -1 and an
                                                            // unparseable one yields 0.
                                                            int.TryParse(xnNvSpPrChild.Attributes["id"].Value, out tempId);
                                                        }
                                                        if (tempId == Id)
                                                        {//找到对应shape
                                                            targetIdVal = tempId;
                                                            break;
                                                        }

                                                    }
                                                }
                                                // The check is for non-negative values, so a
                                                // negative Id never proceeds. For example, Id = -1
                                                // matches a p:cNvPr with no id (tempId stays -1),
                                                // but targetIdVal = -1 fails this test.
                                                if (targetIdVal >= 0)
                                                {//找到了对应对象
                                                    foreach (XmlNode xnNvSpPrChild in xnSpSource.ChildNodes)
                                                    {//遍历"p:nvSpPr"节点，获取Id、Name等shape对象属性值
                                                        if (xnNvSpPrChild.Name == "p:nvPr")
                                                        {
                                                            //遍历p:nvPr
                                                            foreach (XmlNode xnNvSpPrTaggingChild in xnNvSpPrChild.ChildNodes)
                                                            {
                                                                // p:custDataLst inside the shape's p:nvPr is where
                                                                // the shape refers to its tag part.
                                                                if (xnNvSpPrTaggingChild.Name == "p:custDataLst")
                                                                {
                                                                    foreach (XmlNode xnCustomTag in xnNvSpPrTaggingChild.ChildNodes)
                                                                    {
                                                                        if (xnCustomTag.Name == "p:tags" && xnCustomTag.Attributes["r:id"] != null)
                                                                        {
                                                                            string customTagsDocId = xnCustomTag.Attributes["r:id"].Value;
                                                                            // An empty r:id ends the search for this shape. The
                                                                            // break leaves only the p:tags loop, and the breaks
                                                                            // that follow unwind the rest.
                                                                            if (string.IsNullOrEmpty(customTagsDocId))
                                                                            {
                                                                                break;
                                                                            }
                                                                            // The rels file is looked up beside the slide, as in
                                                                            // GetMediaUrl; a missing file ends this shape's tag
                                                                            // search with _Tags untouched.
                                                                            string strSldRels = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Slide.XmlPath), "_rels", System.IO.Path.GetFileName(Slide.XmlPath) + ".rels");
                                                                            if (!System.IO.File.Exists(strSldRels))
                                                                            {
                                                                                break;
                                                                            }
                                                                            XmlDocument xdSldRels = new XmlDocument();
                                                                            xdSldRels.XmlResolver = null;
                                                                            xdSldRels.Load(strSldRels);
                                                                            foreach (XmlNode xnSldRels in xdSldRels.DocumentElement.ChildNodes)
                                                                            {
                                                                                // The relationship must match the r:id, have a Type
                                                                                // ending with "/relationships/tags", and carry a
                                                                                // Target.
                                                                                if (xnSldRels.Name == "Relationship" && xnSldRels.Attributes["Id"] != null && xnSldRels.Attributes["Id"].Value == customTagsDocId
                                                                                    && xnSldRels.Attributes["Type"] != null && xnSldRels.Attributes["Type"].Value.EndsWith("/relationships/tags") && xnSldRels.Attributes["Target"] != null)
                                                                                {
                                                                                    // The folder is fixed to "tags" and only the file
                                                                                    // name of Target is kept. For example, Target
                                                                                    // "../tags/tag2.xml" for .../ppt/slides/slide3.xml
                                                                                    // gives .../ppt/tags/tag2.xml.
                                                                                    string strCustomTagsPath = Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(Slide.XmlPath)), "tags", Path.GetFileName(xnSldRels.Attributes["Target"].Value));
                                                                                    // Whatever CustomPPTReadHelper.GetTags returns
                                                                                    // replaces _Tags. A later matching relationship
                                                                                    // would replace it again, and a null return leaves
                                                                                    // the p:controls branch eligible to run.
                                                                                    _Tags = CustomPPTReadHelper.GetTags(strCustomTagsPath);
                                                                                }
                                                                            }
                                                                            // Only the first p:tags element that has an r:id
                                                                            // attribute is processed.
                                                                            break;
                                                                        }
                                                                    }
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    }
                                                    // After the matched shape's non-visual properties
                                                    // are handled, the loop over that container's
                                                    // children ends. The spTree loop still visits later
                                                    // shapes, and one with the same id could replace
                                                    // _Tags.
                                                    break;
                                                }
                                            }
                                        }
                                        //shape对象中非内嵌对象内容的内嵌tag检测(end)
                                    }
                                }//遍历spTree节点结束
                            }
                            else if (xnSldNode.Name == "p:controls" && _Tags == null)
                            {//存在一些其他对象,如ppt的插入视频对象,需另外找
                                // The fallback runs only while _Tags is still null. It covers
                                // controls such as inserted video objects, whose tags sit on the
                                // picture inside mc:Fallback.
                                foreach (XmlNode xnControls in xnSldNode.ChildNodes)
                                {
                                    if (xnControls.Name == "mc:AlternateContent")
                                    {
                                        bool bOtherContentTrue = false;
                                        foreach (XmlNode xnControlsChild in xnControls.ChildNodes)
                                        {
                                            if (xnControlsChild.Name == "mc:Choice")
                                            {
                                                foreach (XmlNode xnChoiceControls in xnControlsChild.ChildNodes)
                                                {
                                                    if (xnChoiceControls.Name == "p:control" && xnChoiceControls.Attributes["name"] != null && xnChoiceControls.Attributes["spid"] != null)
                                                    {
                                                        // Convert.ToInt32 throws on a non-numeric or
                                                        // out-of-range spid, and the exception propagates
                                                        // out of getTags and the Tags getter.
                                                        int spid = Convert.ToInt32(xnChoiceControls.Attributes["spid"].Value);
                                                        if (Id == spid)
                                                        {//找到指定控件对象
                                                            // Only the mc:Choice side identifies the control by
                                                            // spid. The tags are then read from the mc:Fallback
                                                            // side of the same mc:AlternateContent.
                                                            bOtherContentTrue = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        if (bOtherContentTrue)
                                        {
                                            foreach (XmlNode xnControlsChild in xnControls.ChildNodes)
                                            {
                                                // The tags are expected at
                                                // mc:Fallback/p:control/p:pic/p:nvPicPr/p:nvPr/p:custDataLst/p:tags;
                                                // any other layout yields nothing.
                                                if (xnControlsChild.Name == "mc:Fallback")
                                                {
                                                    foreach (XmlNode xnFallback in xnControlsChild.ChildNodes)
                                                    {
                                                        if (xnFallback.Name == "p:control")
                                                        {
                                                            foreach (XmlNode xnControl in xnFallback.ChildNodes)
                                                            {
                                                                if (xnControl.Name == "p:pic")
                                                                {
                                                                    foreach (XmlNode xnPic in xnControl.ChildNodes)
                                                                    {
                                                                        if (xnPic.Name == "p:nvPicPr")
                                                                        {
                                                                            //遍历p:nvPicPr
                                                                            foreach (XmlNode xnNvPic in xnPic.ChildNodes)
                                                                            {
                                                                                if (xnNvPic.Name == "p:nvPr")
                                                                                {
                                                                                    //遍历p:nvPr
                                                                                    foreach (XmlNode xnNvPr in xnNvPic.ChildNodes)
                                                                                    {

                                                                                        if (xnNvPr.Name == "p:custDataLst")
                                                                                        {
                                                                                            foreach (XmlNode xnCustomTag in xnNvPr.ChildNodes)
                                                                                            {
                                                                                                if (xnCustomTag.Name == "p:tags" && xnCustomTag.Attributes["r:id"] != null)
                                                                                                {
                                                                                                    string customTagsDocId = xnCustomTag.Attributes["r:id"].Value;
                                                                                                    if (String.IsNullOrEmpty(customTagsDocId))
                                                                                                    {
                                                                                                        // An empty r:id, like a missing rels file below,
                                                                                                        // abandons this custDataLst without assigning _Tags.
                                                                                                        break;
                                                                                                    }
                                                                                                    string strSldRels = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Slide.XmlPath), "_rels", System.IO.Path.GetFileName(Slide.XmlPath) + ".rels");
                                                                                                    if (!System.IO.File.Exists(strSldRels))
                                                                                                    {
                                                                                                        break;
                                                                                                    }
                                                                                                    XmlDocument xdSldRels = new XmlDocument();
                                                                                                    xdSldRels.XmlResolver = null;
                                                                                                    xdSldRels.Load(strSldRels);
                                                                                                    foreach (XmlNode xnSldRels in xdSldRels.DocumentElement.ChildNodes)
                                                                                                    {
                                                                                                        if (xnSldRels.Name == "Relationship" && xnSldRels.Attributes["Id"] != null && xnSldRels.Attributes["Id"].Value == customTagsDocId
                                                                                                            && xnSldRels.Attributes["Type"] != null && xnSldRels.Attributes["Type"].Value.EndsWith("/relationships/tags") && xnSldRels.Attributes["Target"] != null)
                                                                                                        {
                                                                                                            // The path is built as in the spTree branch: the
                                                                                                            // "tags" folder beside the slides folder, plus the
                                                                                                            // Target's file name.
                                                                                                            string strCustomTagsPath = Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(Slide.XmlPath)), "tags", Path.GetFileName(xnSldRels.Attributes["Target"].Value));
                                                                                                            _Tags = CustomPPTReadHelper.GetTags(strCustomTagsPath);
                                                                                                        }
                                                                                                    }
                                                                                                    // Only the first p:tags element that has an r:id
                                                                                                    // attribute in this custDataLst is resolved.
                                                                                                    break;
                                                                                                }
                                                                                            }
                                                                                        }

                                                                                    }
                                                                                }

                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }//遍历Slide节点结束
                    }//遍历slide的xml的根节点结束
                }
            }
        }
        #endregion
        /// <summary>
        /// 获取OLEObject的嵌套媒体文件的path
        /// </summary>
        /// <returns></returns>
        public string GetOLEObjectDataFile()
        {
            // Returns the path of the embedded OLE part for a top-level graphicFrame whose id
            // matches, or for a graphicFrame directly inside a top-level group. The result is the
            // empty string when the slide file is missing, and it can be null when a matching
            // frame has no resolvable embedding.
            string result = "";
            if (Slide != null && System.IO.File.Exists(Slide.XmlPath))
            {
                System.Collections.Generic.List<CustomShapeReader> shapes = new List<CustomShapeReader>();
                XmlDocument xdSlideXml = new XmlDocument();
                xdSlideXml.XmlResolver = null;
                xdSlideXml.Load(Slide.XmlPath);
                foreach (XmlNode xnSlideRoot in xdSlideXml.DocumentElement.ChildNodes)
                {//遍历slide的xml的根节点
                    if (xnSlideRoot.Name == "p:cSld")
                    {//找到Slide节点
                        foreach (XmlNode xnSldNode in xnSlideRoot.ChildNodes)
                        {//遍历Slide节点
                            if (xnSldNode.Name == "p:spTree")
                            {//查找Slide节点的spTree节点
                                foreach (XmlNode xnSpTree in xnSldNode.ChildNodes)
                                {//遍历spTree节点
                                    // Only groups and graphic frames are examined, since only a
                                    // graphicFrame can hold the p:oleObj that is resolved below.
                                    if (xnSpTree.Name == "p:grpSp" || xnSpTree.Name == "p:graphicFrame")
                                    {//查找shape对象节点
                                        foreach (XmlNode xnSpSource in xnSpTree.ChildNodes)
                                        {//遍历shape对象节点的子节点
                                            if (xnSpSource.Name == "nvGrpSpPr" || xnSpSource.Name == "p:nvGraphicFramePr")
                                            {//找到"p:nvSpPr"节点，其下含有Id、Name等shape对象属性值
                                                foreach (XmlNode xnNvSpPrChild in xnSpSource.ChildNodes)
                                                {
                                                    if (xnNvSpPrChild.Name == "p:cNvPr")
                                                    {
                                                        int targetIdVal = -1;
                                                        if (xnNvSpPrChild.Attributes["id"] != null)
                                                        {
                                                            int.TryParse(xnNvSpPrChild.Attributes["id"].Value, out targetIdVal);
                                                        }
                                                        if (targetIdVal == Id)
                                                        {//找到了对应对象
                                                            switch (xnSpTree.Name)
                                                            {
                                                                case "p:graphicFrame":
                                                                    {//图表及照片滚动条(OLEObject)会被识别为graphicFrame
                                                                        // GetOLEObjectDataInGraphicFrame returns null when
                                                                        // nothing is found, so a matched frame without an
                                                                        // embedding sets result to null. That is why the
                                                                        // checks below use IsNullOrEmpty.
                                                                        result = GetOLEObjectDataInGraphicFrame(xnSpTree);
                                                                        break;
                                                                    }
                                                                default:
                                                                    break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // A group is searched only while no path has been found
                                        // yet.
                                        if (string.IsNullOrEmpty(result) && xnSpTree.Name == "p:grpSp")
                                        {//如果暂时为找到所需shape的类型，则进一步查找组内shape
                                            string value = GetOLEObjectDataInGrp(xnSpTree);
                                            if (!string.IsNullOrEmpty(value))
                                            {
                                                result = value;
                                                // The break leaves the spTree loop as soon as a
                                                // group yields a path. A top-level frame match does
                                                // not break, so a later frame with the same id can
                                                // still replace the result.
                                                break;
                                            }
                                        }
                                    }
                                }//遍历spTree节点结束
                            }
                        }//遍历Slide节点结束
                    }//遍历slide的xml的根节点结束
                }
            }
            return result;
        }
        /// <summary>
        /// Searches only the direct graphicFrame children of one group for a matching p:cNvPr id;
        /// groups nested further down are not entered. It returns at the first matching frame, even
        /// if that frame yields null, and returns null when nothing matches.
        /// </summary>
        private string GetOLEObjectDataInGrp(XmlNode xnGrp)
        {
            string result = "";
            foreach (XmlNode xnGrpSource in xnGrp.ChildNodes)
            {
                // Other children, including nested p:grpSp, are skipped, so the depth handled here
                // is exactly one group level below spTree.
                if (xnGrpSource.Name == "p:graphicFrame")
                {//查找shape对象节点(先层次遍历Group节点找到shape或pic节点，再深度遍历以便查找val元素节点)

                    foreach (XmlNode xnSpSource in xnGrpSource.ChildNodes)
                    {//遍历shape对象节点的子节点
                        if (xnSpSource.Name == "p:nvGraphicFramePr")
                        {//找到"p:nvSpPr"节点，其下含有Id、Name等shape对象属性值
                            foreach (XmlNode xnNvSpPrChild in xnSpSource.ChildNodes)
                            {//遍历"p:nvSpPr"节点，获取Id、Name等shape对象属性值
                                if (xnNvSpPrChild.Name == "p:cNvPr")
                                {//获取Id、Name等shape对象属性值
                                    int tempId = -1;
                                    if (xnNvSpPrChild.Attributes["id"] != null)
                                    {
                                        int.TryParse(xnNvSpPrChild.Attributes["id"].Value, out tempId);
                                    }
                                    if (tempId == Id)
                                    {//找到对应shape
                                        switch (xnGrpSource.Name)
                                        {
                                            case "p:graphicFrame":
                                                {//图表及照片滚动条(OLEObject)会被识别为graphicFrame
                                                    result = GetOLEObjectDataInGraphicFrame(xnGrpSource);
                                                    // Returning at once means a second frame with the
                                                    // same id in this group is never looked at.
                                                    return result;
                                                }
                                            default:
                                                break;
                                        }
                                    }
                                }
                            }//遍历"p:nvSpPr"节点，获取Id、Name等shape对象属性值结束
                        }
                    }//遍历shape对象节点的子节点结束

                }
            }
            return null;
        }
        /// <summary>
        /// 获取"a:graphicFrame"标记的GRaphicFrame的内容，当且仅当类型是OLEObject（图形的ole对象）时可以获取内容路径。
        /// 图表及照片滚动条(OLEObject)会被识别为graphicFrame
        /// </summary>
        /// <param name="xnGFrame"></param>
        /// <returns></returns>
        private string GetOLEObjectDataInGraphicFrame(XmlNode xnGFrame)
        {
            // Follows a:graphic/a:graphicData/mc:AlternateContent/mc:Fallback/p:oleObj, resolves
            // the r:id through the slide's rels file, and returns the first target that lies in an
            // "embeddings" folder. Both callers check Slide before calling, and Slide.XmlPath is
            // used without a null check, so that precondition must hold.
            foreach (XmlNode xnGraphicFrame in xnGFrame.ChildNodes)
            {
                if (xnGraphicFrame.Name == "a:graphic")
                {
                    foreach (XmlNode xnGraphic in xnGraphicFrame.ChildNodes)
                    {
                        if (xnGraphic.Name == "a:graphicData")
                        {
                            foreach (XmlNode xnGraphicData in xnGraphic.ChildNodes)
                            {
                                if (xnGraphicData.Name == "mc:AlternateContent")
                                {
                                    foreach (XmlNode xnAlternateContent in xnGraphicData.ChildNodes)
                                    {
                                        // Only the mc:Fallback branch is read, so a p:oleObj
                                        // present only under mc:Choice is not found.
                                        if (xnAlternateContent.Name == "mc:Fallback")
                                        {
                                            foreach (XmlNode xnControlsChild in xnAlternateContent.ChildNodes)
                                            {
                                                // A p:oleObj without an r:id attribute, or with an
                                                // empty one, is skipped, and the loop moves on to
                                                // the next child.
                                                if (xnControlsChild.Name == "p:oleObj" && xnControlsChild.Attributes["r:id"] != null)
                                                {//找到指定节点，获取r:id
                                                    string r_idVal = xnControlsChild.Attributes["r:id"].Value;
                                                    if (!string.IsNullOrEmpty(r_idVal))
                                                    {//找到r:id的值(如rId2)
                                                        // The rels file is derived from the slide path as
                                                        // elsewhere, so a .../ppt/slides/slide2.xml slide
                                                        // uses .../ppt/slides/_rels/slide2.xml.rels.
                                                        string strSldRels = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Slide.XmlPath), "_rels", System.IO.Path.GetFileName(Slide.XmlPath) + ".rels");
                                                        if (System.IO.File.Exists(strSldRels))
                                                        {//找到slide的xml对应的rels(方便通过r:id找到指定内嵌的路径)
                                                            XmlDocument xdSldRels = new XmlDocument();
                                                            xdSldRels.XmlResolver = null;
                                                            xdSldRels.Load(strSldRels);
                                                            foreach (XmlNode xnSldRels in xdSldRels.DocumentElement.ChildNodes)
                                                            {
                                                                // The relationship must match the r:id, have a Type
                                                                // ending with "/relationships/oleObject", and carry
                                                                // a Target.
                                                                if (xnSldRels.Name == "Relationship" && xnSldRels.Attributes["Id"] != null && xnSldRels.Attributes["Id"].Value == r_idVal
                                                                    && xnSldRels.Attributes["Type"] != null && xnSldRels.Attributes["Type"].Value.EndsWith("/relationships/oleObject") && xnSldRels.Attributes["Target"] != null)
                                                                {//寻找对应id的relationship（根据Id，Type，Target确定）
                                                                    string strTarget = xnSldRels.Attributes["Target"].Value;
                                                                    string strFolderName = Path.GetFileName(System.IO.Path.GetDirectoryName(strTarget));
                                                                    // For example, Target "../embeddings/oleObject1.bin"
                                                                    // beside .../ppt/slides/slide2.xml gives
                                                                    // .../ppt/embeddings/oleObject1.bin.
                                                                    string strCustomTagsPath = Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(Slide.XmlPath)), strFolderName, Path.GetFileName(strTarget));
                                                                    if (strFolderName == "embeddings")
                                                                    {//最终找到内嵌数据的位置
                                                                        // A target in any other folder is passed over and
                                                                        // the search continues; the first one in
                                                                        // "embeddings" is returned straight away.
                                                                        return strCustomTagsPath;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Null, not the empty string, signals that no embedding was found.
            return null;
        }
        /// <summary>
        /// 获取”OLEFormat Object“标记指向的内容(到指定目录为止,并不检测供应用程序创建使用的内部xml文件)，如下可以获取到目录位置(activeX/activeX1.xml)
        /// <object xmlns:mc="http://schemas.openxmlformats.org/markup-compatibility/2006" xmlns:r="http://schemas.openxmlformats.org/officeDocument/2006/relationships" xmlns:w="http://schemas.openxmlformats.org/wordprocessingml/2006/main" xmlns:w10="urn:schemas-microsoft-com:office:word" xmlns:wsp="http://schemas.microsoft.com/office/word/2003/wordml/sp2">　<w:control w:name="test2" w:shapeid="_x0000_i1026" r:id="rId6" /></object>
        /// </summary>
        /// <param name="key">键值描述为"title","class","ProgID"之一(分别为图片名，"内容类型"，"OCX"文件名)对应返回参数object的文件内packageFileInfo.tag的值(对象id为packageFileInfo.ItemName的值)</param>
        /// <returns>指定目录</returns>
        public string Get_OLEFormat_Object(string key)
        {
            // The control properties are loaded once and reused for every key. While loading finds
            // nothing, each call scans the slide file again.
            if (dicOLEFormatObjects == null)
            {
                if (Slide != null && System.IO.File.Exists(Slide.XmlPath))
                {
                    XmlDocument xdSlideXml = new XmlDocument();
                    xdSlideXml.XmlResolver = null;
                    xdSlideXml.Load(Slide.XmlPath);
                    foreach (XmlNode xnSlideRoot in xdSlideXml.DocumentElement.ChildNodes)
                    {//遍历slide的xml的根节点
                        if (xnSlideRoot.Name == "p:cSld")
                        {//找到Slide节点
                            foreach (XmlNode xnSldNode in xnSlideRoot.ChildNodes)
                            {//遍历Slide节点
                                // Only p:controls is searched; shapes in p:spTree are never
                                // consulted here.
                                if (xnSldNode.Name == "p:controls")
                                {//存在一些其他对象,如ppt的插入OLEFormat对象
                                    foreach (XmlNode xnControls in xnSldNode.ChildNodes)
                                    {
                                        if (xnControls.Name == "mc:AlternateContent")
                                        {
                                            bool bOtherContentTrue = false;
                                            // The first pass over mc:Choice decides whether this
                                            // mc:AlternateContent belongs to the shape, by
                                            // comparing each p:control's spid with Id.
                                            foreach (XmlNode xnControlsChild in xnControls.ChildNodes)
                                            {
                                                if (xnControlsChild.Name == "mc:Choice")
                                                {
                                                    foreach (XmlNode xnChoiceControls in xnControlsChild.ChildNodes)
                                                    {
                                                        if (xnChoiceControls.Name == "p:control" && xnChoiceControls.Attributes["name"] != null && xnChoiceControls.Attributes["spid"] != null)
                                                        {
                                                            // A non-numeric or out-of-range spid makes
                                                            // Convert.ToInt32 throw, and the exception leaves
                                                            // this method.
                                                            int spid = Convert.ToInt32(xnChoiceControls.Attributes["spid"].Value);
                                                            if (Id == spid)
                                                            {//找到指定控件对象
                                                                bOtherContentTrue = true;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            // Only for the matching control is the mc:Fallback
                                            // side read, where the p:control carries the r:id of
                                            // the ActiveX part.
                                            if (bOtherContentTrue)
                                            {
                                                foreach (XmlNode xnControlsChild in xnControls.ChildNodes)
                                                {
                                                    if (xnControlsChild.Name == "mc:Fallback")
                                                    {
                                                        foreach (XmlNode xnFallback in xnControlsChild.ChildNodes)
                                                        {
                                                            // Only the first p:control with an r:id attribute in
                                                            // the fallback is resolved, because of the break
                                                            // after it.
                                                            if (xnFallback.Name == "p:control" && xnFallback.Attributes["r:id"] != null)
                                                            {//找到指定的r:id
                                                                string customTagsDocId = xnFallback.Attributes["r:id"].Value;
                                                                if (string.IsNullOrEmpty(customTagsDocId))
                                                                {//节点对象为空则跳出
                                                                    break;
                                                                }
                                                                // An empty r:id or a missing rels file ends this
                                                                // fallback without loading anything, so the cache
                                                                // stays null.
                                                                string strSldRels = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Slide.XmlPath), "_rels", System.IO.Path.GetFileName(Slide.XmlPath) + ".rels");
                                                                if (!System.IO.File.Exists(strSldRels))
                                                                {
                                                                    break;
                                                                }
                                                                //打开Slide关联的rels的xml文档，从中遍历找到r:id对应的对象Id
                                                                XmlDocument xdSldRels = new XmlDocument();
                                                                xdSldRels.XmlResolver = null;
                                                                xdSldRels.Load(strSldRels);
                                                                foreach (XmlNode xnSldRels in xdSldRels.DocumentElement.ChildNodes)
                                                                {
                                                                    // The relationship must match the r:id, have a Type
                                                                    // ending with "/relationships/control", and carry a
                                                                    // Target.
                                                                    if (xnSldRels.Name == "Relationship" && xnSldRels.Attributes["Id"] != null && xnSldRels.Attributes["Id"].Value == customTagsDocId
                                                                        && xnSldRels.Attributes["Type"] != null && xnSldRels.Attributes["Type"].Value.EndsWith("/relationships/control") && xnSldRels.Attributes["Target"] != null)
                                                                    {//找到对应的"r:id"的节点
                                                                        string strTarget = xnSldRels.Attributes["Target"].Value;
                                                                        string strFolderName = Path.GetFileName(System.IO.Path.GetDirectoryName(strTarget));
                                                                        // For example, Target "../activeX/activeX1.xml"
                                                                        // beside .../ppt/slides/slide4.xml gives
                                                                        // .../ppt/activeX/activeX1.xml.
                                                                        string strCustomTagsPath = Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(Slide.XmlPath)), strFolderName, Path.GetFileName(strTarget));
                                                                        if (strFolderName == "activeX")
                                                                        {//寻找指定位置并读取activeX文件
                                                                            // The result of CustomPPTReadHelper.GetOcxPrs
                                                                            // becomes the cache. A later matching control with
                                                                            // the same spid would replace it.
                                                                            dicOLEFormatObjects = CustomPPTReadHelper.GetOcxPrs(strCustomTagsPath);
                                                                        }
                                                                    }
                                                                }
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }//遍历Slide节点结束
                        }//遍历slide的xml的根节点结束
                    }
                }
            }
            // When loading found nothing, the result is null for every key. Otherwise the key goes
            // to the CustomTags indexer of the cached collection.
            if (dicOLEFormatObjects != null)
                return dicOLEFormatObjects[key];
            return null;
        }
    }
}
