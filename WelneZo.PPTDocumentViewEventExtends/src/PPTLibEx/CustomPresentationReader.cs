/*
 * Opens a .pptx for reading without PowerPoint: unpacks it into a folder of its own under the
 * temp path and lists its slides in show order (the presentation's slide id list, resolved
 * through ppt/_rels/presentation.xml.rels). Close deletes the unpacked folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Xml;

namespace PPTLibEx
{
    public class CustomPresentationReader
    {
        public CustomPresentationReader(string pptFilePath)
        {
            FilePath = pptFilePath;
            PackagePath = Path.Combine(Path.GetTempPath(), "PPTLibEx", Guid.NewGuid().ToString("N"));
            ZipFile.ExtractToDirectory(pptFilePath, PackagePath);
            Slides = ReadSlides();
        }

        /// <summary>
        /// 演示文稿文件
        /// </summary>
        public string FilePath { get; private set; }

        /// <summary>
        /// 解压后的目录
        /// </summary>
        public string PackagePath { get; private set; }

        public List<CustomSlideReader> Slides { get; private set; }

        public void Close()
        {
            try
            {
                Directory.Delete(PackagePath, true);
            }
            catch (IOException)
            {
            }
        }

        private List<CustomSlideReader> ReadSlides()
        {
            string pptPath = Path.Combine(PackagePath, "ppt");
            Dictionary<string, string> targets = new Dictionary<string, string>();
            XmlDocument xdRels = new XmlDocument();
            xdRels.XmlResolver = null;
            xdRels.Load(Path.Combine(pptPath, "_rels", "presentation.xml.rels"));
            foreach (XmlNode xnRel in xdRels.DocumentElement.ChildNodes)
            {
                if (xnRel.Name == "Relationship" && xnRel.Attributes["Id"] != null && xnRel.Attributes["Target"] != null)
                {
                    targets[xnRel.Attributes["Id"].Value] = xnRel.Attributes["Target"].Value;
                }
            }

            List<CustomSlideReader> slides = new List<CustomSlideReader>();
            XmlDocument xdPresentation = new XmlDocument();
            xdPresentation.XmlResolver = null;
            xdPresentation.Load(Path.Combine(pptPath, "presentation.xml"));
            foreach (XmlNode xnSldId in xdPresentation.DocumentElement.SelectNodes("*[name()='p:sldIdLst']/*[name()='p:sldId']"))
            {
                string target;
                if (xnSldId.Attributes["r:id"] == null || !targets.TryGetValue(xnSldId.Attributes["r:id"].Value, out target))
                {
                    continue;
                }
                string xmlPath = target.StartsWith("/")
                    ? Path.Combine(PackagePath, target.TrimStart('/').Replace('/', Path.DirectorySeparatorChar))
                    : Path.Combine(pptPath, target.Replace('/', Path.DirectorySeparatorChar));
                slides.Add(new CustomSlideReader(xmlPath, slides.Count + 1));
            }
            return slides;
        }
    }
}
