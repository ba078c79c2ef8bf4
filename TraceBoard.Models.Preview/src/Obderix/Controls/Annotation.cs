/*
 * Text annotation for a board surface, made of text, font, colour, position, id and orientation,
 * and serializable to XML. The setters for text, font, colour and position raise Changed only when
 * the value differs. The class subscribes to its own Changed to clear the cached Bounds, which are
 * measured lazily from the text and font.
 */
using System;
using System.Xml.Serialization;
using System.Drawing;
using System.Windows.Forms;

namespace Obderix.Controls
{
    /// Represents a point on the surface of a Virtual Board ws control where annotation text is located
    [Serializable]
    [XmlInclude(typeof(Annotation))]
    public class Annotation
    {
        private AnnotationFont _font;
        private string _text;
        private AnnotationColor _color;
        /// <summary>
        /// Rectangle.Empty means not measured yet; cleared whenever Changed fires.
        /// </summary>
        private Rectangle _bounds = Rectangle.Empty;
        private Guid _guid = Guid.Empty;
        private int x;
        private int y;
        private RotateFlipType _orientation;

        /// Creates a new annotation object
        public Annotation()
        {
            // Subscribing here keeps Changed non-null, so the setters can raise it without a null
            // check.
            this.Changed += new EventHandler(this.OnAnnotationChanged);
            _guid = Guid.NewGuid();
        }

        /// Creates a new annotation object
        public Annotation(string text, Font font, Color color)
            : this(text, font, color, new Point(0, 0))
        {
        }

        /// Creates a new annotation object
        public Annotation(string text, Font font, Color color, Point location)
        {
            // Has to come before the setters below, which raise Changed and would throw on a null
            // event.
            this.Changed += new EventHandler(this.OnAnnotationChanged);
            this.Text = text;
            // Font and Color are assigned from System.Drawing types through the implicit
            // conversions of AnnotationFont and AnnotationColor.
            this.Font = font;
            this.Color = color;
            Location = location;
            Guid = System.Guid.NewGuid();
        }

        /// Font of the annotation
        public AnnotationFont Font
        {
            get { return _font; }
            set
            {
                // Compared by reference, so a new AnnotationFont with identical values still
                // raises Changed and resets Bounds.
                if (!ReferenceEquals(_font, value))
                {
                    _font = value;
                    Changed(this, new EventArgs());
                }
            }
        }

        /// The displayed string
        public string Text
        {
            get { return _text; }
            set
            {
                if (_text != value)
                {
                    _text = value;
                    Changed(this, new EventArgs());
                }
            }
        }

        /// The color of the annotation
        public AnnotationColor Color
        {
            get { return _color; }
            set
            {
                if (!ReferenceEquals(_color, value))
                {
                    _color = value;
                    Changed(this, new EventArgs());
                }
            }
        }

        /// The location of the displayed annotation
        public Point Location
        {
            get
            {
                return new Point(x, y);
            }
            set
            {
                // Raises one Changed event for both coordinates, and none if the point is
                // unchanged.
                if (x != value.X || y != value.Y)
                {
                    x = value.X;
                    y = value.Y;

                    Changed(this, new EventArgs());
                }
            }
        }

            /// The location of the displayed annotation
        [XmlIgnore]
        public int X
        {
            // X and Y are XmlIgnore, so Location alone carries the position in XML.
            get { return x; }
            set
            {
                if (!x.Equals(value))
                {
                    x = value;
                    Changed(this, new EventArgs());
                }
            }
        }

            /// The location of the displayed annotation
        [XmlIgnore]
        public int Y
        {
            get { return y; }
            set
            {
                if (!y.Equals(value))
                {
                    y = value;
                    Changed(this, new EventArgs());
                }
            }
        }

        /// The display bounds of the annotation
        [XmlIgnore]
        public Rectangle Bounds
        {
            get
            {
                // Measured with a temporary control's Graphics and truncated to whole pixels: text
                // measuring 40.7 by 14.3 at (10, 20) gives Rectangle(10, 20, 40, 14). Passing
                // _font uses the implicit conversion to Font.
                if (_bounds == Rectangle.Empty)
                {
                    using (Control control = new Control())
                    {
                        SizeF sizef;
                        using (Graphics g = control.CreateGraphics())
                        using (Font font = _font)
                        {
                            sizef = g.MeasureString(_text, font);
                        }

                        Size size = new Size((int)sizef.Width, (int)sizef.Height);

                        _bounds = new Rectangle(Location, size);
                    }
                }

                return _bounds;
            }
        }

        public Guid Guid
        {
            get
            {
                // An empty Guid, such as one read back from XML, is replaced by a new one on first
                // read.
                if (_guid == System.Guid.Empty)
                    _guid = System.Guid.NewGuid();
                return _guid;
            }
            set { _guid = value; }
        }

        public RotateFlipType Orientation
        {
            // Orientation does not raise Changed, so setting it leaves cached Bounds as they are.
            get { return _orientation; }
            set { _orientation = value; }
        }

        /// Occurs anytime the annotation text or font or color changes
        public event EventHandler Changed;

        /// Displays the Annotation as Text.
        public override String ToString()
        {
            return this.Text;
        }

        /// <summary>
        /// Any change drops the cache, so the next Bounds read measures again.
        /// </summary>
        private void OnAnnotationChanged(object sender, EventArgs e)
        {
            _bounds = Rectangle.Empty;
        }
    }
}
