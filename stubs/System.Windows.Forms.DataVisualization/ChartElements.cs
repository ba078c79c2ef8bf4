/*
 * Stands in for the chart control's settings types (System.Windows.Forms.DataVisualization, which
 * Mono leaves unimplemented): the enums and the area, axis, legend and title settings the preview
 * forms set. Only the axis range, the colours and the fonts change what Chart draws.
 */
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum SeriesChartType { Point, Line, Bar, Column, Pie }

    public enum ChartValueType { Auto, Double, Single, Int32, Int64, String, DateTime }

    public enum ChartImageWrapMode { Tile, TileFlipX, TileFlipXY, TileFlipY, Unscaled, Scaled }

    public enum ChartColorPalette { None, Bright, Grayscale }

    public enum TextAntiAliasingQuality { Normal, High, SystemDefault }

    public enum IntervalAutoMode { FixedCount, VariableCount }

    public enum ChartDashStyle { NotSet, Dash, DashDot, DashDotDot, Dot, Solid }

    public enum DateTimeIntervalType { Auto, Number, Years, Months, Weeks, Days, Hours, Minutes, Seconds, Milliseconds, NotSet }

    public enum GradientStyle { None, LeftRight, TopBottom, Center, DiagonalLeft, DiagonalRight, HorizontalCenter, VerticalCenter }

    public enum AxisEnabled { Auto, True, False }

    public enum AxisType { Primary, Secondary }

    public class BorderSkin
    {
        public Color BackColor { get; set; }
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; }
    }

    public class Area3DStyle
    {
        public int Inclination { get; set; }
        public int Rotation { get; set; }
        public int WallWidth { get; set; }
    }

    public class ElementPosition
    {
        public bool Auto { get; set; } = true;
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
    }

    public class LabelStyle
    {
        public bool IsStaggered { get; set; }
        public Font Font { get; set; }
    }

    public class Grid
    {
        public int LineWidth { get; set; } = 1;
        public Color LineColor { get; set; } = Color.Black;
    }

    public class SmartLabelStyle
    {
        public bool Enabled { get; set; } = true;
    }

    public class Axis
    {
        public IntervalAutoMode IntervalAutoMode { get; set; }
        public double Interval { get; set; }
        public double IntervalOffset { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public DateTimeIntervalType IntervalOffsetType { get; set; }
        public LabelStyle LabelStyle { get; } = new LabelStyle();
        public Grid MajorGrid { get; } = new Grid();
        public Color LineColor { get; set; } = Color.Black;
        public AxisEnabled Enabled { get; set; }
        /// <summary>
        /// NaN: taken from the data.
        /// </summary>
        public double Minimum { get; set; } = double.NaN;
        public double Maximum { get; set; } = double.NaN;
        public Font TitleFont { get; set; }
    }

    public class ChartArea
    {
        public ChartArea()
        {
        }

        public ChartArea(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
        public Color BackColor { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public Color BackSecondaryColor { get; set; }
        public Color BorderColor { get; set; }
        public ChartDashStyle BorderDashStyle { get; set; }
        public Color ShadowColor { get; set; }
        public Area3DStyle Area3DStyle { get; } = new Area3DStyle();
        public ElementPosition Position { get; } = new ElementPosition();
    }

    public class Legend
    {
        public string Name { get; set; }
        public Color BackColor { get; set; }
        public Font Font { get; set; }
        public bool IsTextAutoFit { get; set; }
    }

    public class Title
    {
        public string Name { get; set; }
        public string Text { get; set; }
    }
}
