/*
 * RGB colour for annotation text, with implicit conversions to and from System.Drawing.Color.
 */
using System.Drawing;

namespace Obderix.Controls
{
    /// Represenets a color used when drawing annotation strings
    public class AnnotationColor
    {
        /// <summary>
        /// A new AnnotationColor() is black (0, 0, 0).
        /// </summary>
        byte _red;
        byte _green;
        byte _blue;

        /// Creates an empty AnnotationColor object
        public AnnotationColor()
        {
        }

        /// Creates a new AnnotationColor object
        public AnnotationColor(byte red, byte green, byte blue)
        {
            _red = red;
            _green = green;
            _blue = blue;
        }

        /// Red value of the color
        public byte Red
        {
            get { return _red; }
            set { _red = value; }
        }

        /// Green value of the color
        public byte Green
        {
            get { return _green; }
            set { _green = value; }
        }

        /// Blue value of the color
        public byte Blue
        {
            get { return _blue; }
            set { _blue = value; }
        }

        /// Converts to a 
        public static implicit operator Color(AnnotationColor color)
        {
            // FromArgb with three values gives alpha 255, so a source Color with alpha 128 comes
            // back opaque after a round trip. A null AnnotationColor throws here.
            return Color.FromArgb(color.Red, color.Green, color.Blue);
        }

        /// Converts to a  
        public static implicit operator AnnotationColor(Color color)
        {
            return new AnnotationColor(color.R, color.G, color.B);
        }
    }
}
