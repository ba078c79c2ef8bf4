/*
 * Font description for annotation text that can be serialized to XML. It keeps family name, size
 * and style, and converts implicitly to and from System.Drawing.Font.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace Obderix.Controls
{
    /// Represents a Font used when drawing annotation strings
    [Serializable]
    [XmlInclude(typeof(AnnotationFont))]
    public class AnnotationFont
    {
        private FontStyle _style;
        private string _fontFamily = "Arial";
        /// <summary>
        /// An empty AnnotationFont is 9-point Arial, and FontStyle's default value is Regular.
        /// </summary>
        private float _size = 9f;

        /// Creates a new empty annotation object
        public AnnotationFont()
        {
        }

        /// Creates a new annotation font using the values passed into the constructor
        public AnnotationFont(string fontFamily, float size, FontStyle style)
        {
            _fontFamily = fontFamily;
            _size = size;
            _style = style;
        }

        /// The name of the font family. Selectable from the Font.Families collection
        public string FontFamily
        {
            get { return _fontFamily; }
            set { _fontFamily = value; }
        }

        /// The size of the font
        public float Size
        {
            get { return _size; }
            set { _size = value; }
        }

        /// The font style
        public FontStyle Style
        {
            get { return _style; }
            set { _style = value; }
        }

        /// Provides the implicit conversion to a System Font object for compatibility with the IVirtualBoard
        public static implicit operator Font(AnnotationFont font)
        {
            // Each conversion creates a new Font, a GDI object the caller has to dispose. The size
            // is read as points, the unit this Font constructor uses.
            return new Font(font.FontFamily, font.Size, font.Style);
        }

        /// Defines an implicit conversion of an annotation font object to a  
        public static implicit operator AnnotationFont(Font font)
        {
            // Only family name, size and style are kept, so a Font sized in a unit other than
            // points changes apparent size after a round trip.
            return new AnnotationFont(font.FontFamily.Name, font.Size, font.Style);
        }
    }
}
