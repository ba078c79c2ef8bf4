/*
 * One slide of an unpacked .pptx (ppt/slides/slideN.xml): its position in the show and its
 * shapes, read on first use from the slide's shape tree. A group's shapes are its children, and
 * the ActiveX controls of the slide (p:controls, e.g. a media player) are shapes too.
 */
using System.Collections.Generic;
using System.Xml;

namespace PPTLibEx
{
    public class CustomSlideReader
    {
        private List<CustomShapeReader> _Shapes;

        public CustomSlideReader(string xmlPath, int slideIndex)
        {
            XmlPath = xmlPath;
            SlideIndex = slideIndex;
        }

        /// <summary>
        /// 幻灯片xml文件的路径
        /// </summary>
        public string XmlPath { get; private set; }

        /// <summary>
        /// 幻灯片在放映中的页码（从1开始）
        /// </summary>
        public int SlideIndex { get; private set; }

        public List<CustomShapeReader> Shapes
        {
            get
            {
                if (_Shapes == null)
                {
                    _Shapes = ReadShapes();
                }
                return _Shapes;
            }
        }

        private List<CustomShapeReader> ReadShapes()
        {
            List<CustomShapeReader> shapes = new List<CustomShapeReader>();
            if (!System.IO.File.Exists(XmlPath))
            {
                return shapes;
            }
            XmlDocument xdSlideXml = new XmlDocument();
            xdSlideXml.XmlResolver = null;
            xdSlideXml.Load(XmlPath);
            foreach (XmlNode xnSlideRoot in xdSlideXml.DocumentElement.ChildNodes)
            {
                if (xnSlideRoot.Name != "p:cSld")
                {
                    continue;
                }
                foreach (XmlNode xnSldNode in xnSlideRoot.ChildNodes)
                {
                    if (xnSldNode.Name == "p:spTree")
                    {
                        shapes.AddRange(ReadTree(xnSldNode));
                    }
                    else if (xnSldNode.Name == "p:controls")
                    {
                        foreach (XmlNode xnControl in xnSldNode.SelectNodes(".//*[name()='p:control']"))
                        {
                            int spid;
                            if (xnControl.Attributes["spid"] != null && int.TryParse(xnControl.Attributes["spid"].Value, out spid)
                                && !shapes.Exists(s => s.Id == spid))
                            {
                                string name = xnControl.Attributes["name"] != null ? xnControl.Attributes["name"].Value : string.Empty;
                                shapes.Add(new CustomShapeReader(spid, name, this));
                            }
                        }
                    }
                }
            }
            return shapes;
        }

        private List<CustomShapeReader> ReadTree(XmlNode xnTree)
        {
            List<CustomShapeReader> shapes = new List<CustomShapeReader>();
            foreach (XmlNode xnShape in xnTree.ChildNodes)
            {
                if (xnShape.Name != "p:sp" && xnShape.Name != "p:pic" && xnShape.Name != "p:grpSp" && xnShape.Name != "p:graphicFrame" && xnShape.Name != "p:cxnSp")
                {
                    continue;
                }
                XmlNode xnCNvPr = xnShape.FirstChild == null ? null : xnShape.FirstChild.SelectSingleNode("*[name()='p:cNvPr']");
                int id;
                if (xnCNvPr == null || xnCNvPr.Attributes["id"] == null || !int.TryParse(xnCNvPr.Attributes["id"].Value, out id))
                {
                    continue;
                }
                string name = xnCNvPr.Attributes["name"] != null ? xnCNvPr.Attributes["name"].Value : string.Empty;
                CustomShapeReader shape = new CustomShapeReader(id, name, this);
                if (xnShape.Name == "p:grpSp")
                {
                    shape.Shapes = ReadTree(xnShape);
                }
                shapes.Add(shape);
            }
            return shapes;
        }
    }
}
