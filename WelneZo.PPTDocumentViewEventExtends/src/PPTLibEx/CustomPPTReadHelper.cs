/*
 * Reads the name/value pairs of an unpacked .pptx part: the p:tag entries of a tags part
 * (ppt/tags/tagN.xml, names as PowerPoint stores them, upper-case) and the ax:ocxPr properties of
 * an ActiveX control part (ppt/activeX/activeXN.xml, e.g. a media player's URL). A missing file
 * gives null.
 */
using System.Xml;

namespace PPTLibEx
{
    public static class CustomPPTReadHelper
    {
        public static CustomTags<string, string> GetTags(string tagsXmlPath)
        {
            return ReadPairs(tagsXmlPath, "p:tag", "name", "val");
        }

        public static CustomTags<string, string> GetOcxPrs(string activeXXmlPath)
        {
            return ReadPairs(activeXXmlPath, "ax:ocxPr", "ax:name", "ax:value");
        }

        private static CustomTags<string, string> ReadPairs(string xmlPath, string elementName, string nameAttribute, string valueAttribute)
        {
            if (!System.IO.File.Exists(xmlPath))
            {
                return null;
            }
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(xmlPath);
            CustomTags<string, string> pairs = new CustomTags<string, string>();
            foreach (XmlNode node in xmlDocument.DocumentElement.ChildNodes)
            {
                if (node.Name == elementName && node.Attributes[nameAttribute] != null)
                {
                    pairs[node.Attributes[nameAttribute].Value] = node.Attributes[valueAttribute] != null ? node.Attributes[valueAttribute].Value : string.Empty;
                }
            }
            return pairs;
        }
    }
}
