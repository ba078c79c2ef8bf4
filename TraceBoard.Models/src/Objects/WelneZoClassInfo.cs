/*
 * Holds the context of an open class: lesson and teacher ids, teacher sid, working directory, a
 * native book handle and two class-mode values. ToXml turns this context into an XML string.
 */
using System;
using TraceBoard.Models.Enums;
using System.Xml.Serialization;
using System.IO;

namespace TraceBoard.Models.Objects
{
    public class WelneZoClassInfo
    {
        public string LessionId { get; set; }
        public string TeacherId { get; set; }
        public string TeacherSid { get; set; }
        public string WorkingDir { get; set; }
        public IntPtr BookHandle { get; set; }
        public ClassMode Online { get; set; }
        public BeginClassMode Mode { get; set; }

        /// <summary>
        /// Serializes into a memory stream, rewinds it so the reader starts at the first byte, and
        /// reads the whole text back. Disposing the reader also disposes the stream.
        /// </summary>
        public string ToXml()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(WelneZoClassInfo));
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.Serialize(stream, this);
                stream.Seek(0, SeekOrigin.Begin);

                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
