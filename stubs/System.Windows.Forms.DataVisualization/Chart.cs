/*
 * Stands in for the Windows Forms chart control (System.Windows.Forms.DataVisualization, which Mono
 * ships with its members unimplemented): the collections the preview forms fill and a painter for
 * their bar (horizontal, first point at the bottom) and column (vertical) series, with the axis
 * lines, each point's category text and its label, repainted when a series' points change.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public class ChartAreaCollection : Collection<ChartArea>
    {
        public ChartArea this[string name]
        {
            get { return this.First(a => a.Name == name); }
        }
    }

    public class SeriesCollection : Collection<Series>
    {
        /// <summary>
        /// The chart's repaint, handed to each series' points.
        /// </summary>
        internal Action Changed;

        protected override void InsertItem(int index, Series item)
        {
            item.Points.Changed = Changed;
            base.InsertItem(index, item);
        }

        public Series this[string name]
        {
            get { return this.First(s => s.Name == name); }
        }

        public Series Add(string name)
        {
            var series = new Series(name);
            Add(series);
            return series;
        }
    }

    public class LegendCollection : Collection<Legend>
    {
    }

    public class TitleCollection : Collection<Title>
    {
    }

    public class Chart : Control, ISupportInitialize
    {
        private const int LabelSpace = 60;

        public Chart()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            Series.Changed = Invalidate;
        }

        public ChartAreaCollection ChartAreas { get; } = new ChartAreaCollection();
        public SeriesCollection Series { get; } = new SeriesCollection();
        public LegendCollection Legends { get; } = new LegendCollection();
        public TitleCollection Titles { get; } = new TitleCollection();
        public BorderSkin BorderSkin { get; } = new BorderSkin();
        public ChartImageWrapMode BackImageWrapMode { get; set; }
        public ChartColorPalette Palette { get; set; }
        public TextAntiAliasingQuality TextAntiAliasingQuality { get; set; }
        public Color BorderlineColor { get; set; }
        public ChartDashStyle BorderlineDashStyle { get; set; }
        public int BorderlineWidth { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var series = Series.Where(s => s.Points.Count > 0).ToList();
            if (series.Count == 0)
                return;
            var area = ChartAreas.Count > 0 ? ChartAreas[0] : new ChartArea();
            var plot = Rectangle.FromLTRB(LabelSpace, LabelSpace / 2, Width - LabelSpace / 2, Height - LabelSpace);
            if (plot.Width <= 0 || plot.Height <= 0)
                return;
            double minimum = double.IsNaN(area.AxisY.Minimum) ? 0 : area.AxisY.Minimum;
            double maximum = double.IsNaN(area.AxisY.Maximum) ? series.SelectMany(s => s.Points).Max(p => p.YValues[0]) : area.AxisY.Maximum;
            if (maximum <= minimum)
                maximum = minimum + 1;
            int categories = series.Max(s => s.Points.Count);
            bool horizontal = series[0].ChartType == SeriesChartType.Bar;
            var g = e.Graphics;
            using (var axisPen = new Pen(area.AxisX.LineColor))
            {
                g.DrawLine(axisPen, plot.Left, plot.Top, plot.Left, plot.Bottom);
                g.DrawLine(axisPen, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
            }
            float slot = (horizontal ? plot.Height : plot.Width) / (float)categories;
            float thickness = slot * 0.6f / series.Count;
            for (int s = 0; s < series.Count; s++)
            {
                using (var brush = new SolidBrush(series[s].Color))
                {
                    for (int i = 0; i < series[s].Points.Count; i++)
                    {
                        var point = series[s].Points[i];
                        float length = (float)((point.YValues[0] - minimum) / (maximum - minimum)) * (horizontal ? plot.Width : plot.Height);
                        length = Math.Max(0, length);
                        float offset = slot * 0.2f + thickness * s;
                        RectangleF bar = horizontal
                            ? new RectangleF(plot.Left, plot.Bottom - slot * (i + 1) + offset, length, thickness)
                            : new RectangleF(plot.Left + slot * i + offset, plot.Bottom - length, thickness, length);
                        g.FillRectangle(brush, bar);
                        string label = point.Label ?? (series[s].IsValueShownAsLabel ? point.YValues[0].ToString() : null);
                        if (label != null)
                        {
                            var at = horizontal ? new PointF(bar.Right + 2, bar.Top) : new PointF(bar.Left, bar.Top - series[s].Font.Height);
                            g.DrawString(label, series[s].Font, Brushes.Black, at);
                        }
                        string category = point.AxisLabel ?? series[s].AxisLabel ?? point.XValue.ToString();
                        var font = area.AxisX.LabelStyle.Font ?? Font;
                        if (s == 0)
                        {
                            var at = horizontal ? new PointF(0, plot.Bottom - slot * (i + 1) + slot / 2 - font.Height / 2) : new PointF(plot.Left + slot * i, plot.Bottom + 2);
                            g.DrawString(category, font, Brushes.Black, at);
                        }
                    }
                }
            }
        }
    }
}
