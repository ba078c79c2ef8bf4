/*
 * Stands in for the chart control's data types (System.Windows.Forms.DataVisualization, which Mono
 * leaves unimplemented): a series of points, each with its values, category label and text label.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public class DataPoint
    {
        public DataPoint()
        {
            YValues = new double[] { 0 };
        }

        public DataPoint(double xValue, double yValue)
        {
            XValue = xValue;
            YValues = new double[] { yValue };
        }

        public double XValue { get; set; }
        public double[] YValues
        {
            get { return _yValues; }
            set { _yValues = value; Points?.Changed?.Invoke(); }
        }
        private double[] _yValues;
        /// <summary>
        /// The collection the point is in.
        /// </summary>
        internal DataPointCollection Points;
        /// <summary>
        /// The category text on the axis.
        /// </summary>
        public string AxisLabel { get; set; }
        /// <summary>
        /// The text drawn at the end of the bar.
        /// </summary>
        public string Label { get; set; }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        /// <summary>
        /// The chart's repaint, when a point is added or removed or its values change.
        /// </summary>
        internal Action Changed;

        protected override void InsertItem(int index, DataPoint item)
        {
            item.Points = this;
            base.InsertItem(index, item);
            Changed?.Invoke();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Changed?.Invoke();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Changed?.Invoke();
        }

        public DataPoint Add(params double[] y)
        {
            var point = new DataPoint { XValue = Count + 1, YValues = y };
            Add(point);
            return point;
        }

        /// <summary>
        /// A string x becomes the point's category label; the index of the new point is returned.
        /// </summary>
        public int AddXY(object xValue, params object[] yValue)
        {
            var point = new DataPoint { YValues = Array.ConvertAll(yValue, y => Convert.ToDouble(y, CultureInfo.InvariantCulture)) };
            if (xValue is string text)
            {
                point.XValue = Count + 1;
                point.AxisLabel = text;
            }
            else
                point.XValue = Convert.ToDouble(xValue, CultureInfo.InvariantCulture);
            Add(point);
            return Count - 1;
        }
    }

    public class Series
    {
        private readonly Dictionary<string, string> _customProperties = new Dictionary<string, string>();

        public Series()
        {
        }

        public Series(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public string ChartArea { get; set; }
        public string Legend { get; set; }
        public SeriesChartType ChartType { get; set; } = SeriesChartType.Column;
        public ChartValueType XValueType { get; set; }
        public ChartValueType YValueType { get; set; }
        public int YValuesPerPoint { get; set; } = 1;
        public AxisType XAxisType { get; set; }
        public Color Color { get; set; } = Color.SteelBlue;
        public Color BackSecondaryColor { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public Color BorderColor { get; set; }
        public Color LabelBackColor { get; set; }
        public Font Font { get; set; } = Control.DefaultFont;
        public string AxisLabel { get; set; }
        public bool IsValueShownAsLabel { get; set; }
        public SmartLabelStyle SmartLabelStyle { get; } = new SmartLabelStyle();
        public DataPointCollection Points { get; } = new DataPointCollection();

        /// <summary>
        /// Custom properties such as "PointWidth" or "PixelPointWidth".
        /// </summary>
        public string this[string name]
        {
            get { return _customProperties.TryGetValue(name, out var value) ? value : null; }
            set { _customProperties[name] = value; }
        }
    }
}
