/*
 * Shows a full-window chart of praise counts per student group, laid over a background image with
 * a centred title and the base form's close button. The constructor turns on double buffering, and
 * the Load handler then sizes and centres the chart panel against the form's final size. Callers
 * fill the chart through InitChart, which replaces whatever series is shown, including the
 * placeholder series built by the designer code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using TraceBoard.Models.Preview.Native;

namespace TraceBoard.Models.Preview.Pages.Forms.V25
{
    public class GroupPriseRankListForm : PreviewFormBase
    {
        private IContainer components;
        private Chart countChart;
        private Panel panel1;
        private Label lblTitle;

        public GroupPriseRankListForm()
        {
            this.InitializeComponent();
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.UpdateStyles();
            this.ShowInTaskbar = false;
            this.IsDisplayCloseButton = true;
            // The base form's close button is brought to the front after the designer code runs,
            // so the title label never covers it.
            this.btnClose.BringToFront();
        }

        private void GroupPriseRankListForm_Load(object sender, EventArgs e)
        {
            Win32API.UniteShowWindow(this.Handle);
            // The panel takes 80% of the form in each direction and is centred, so a form 1000
            // wide gives a panel 800 wide at x = 100.
            this.panel1.Width = (int)(this.Width * 0.8);
            this.panel1.Height = (int)(this.Height * 0.8);
            this.panel1.Location = new Point((this.Width - this.panel1.Width) / 2, (this.Height - this.panel1.Height) / 2);
            this.lblTitle.Location = new Point((this.Width - this.lblTitle.Width) / 2, 20);
        }

        /// <summary>
        /// Each key becomes one column, labelled with its count. Columns keep the dictionary's
        /// enumeration order, since nothing is sorted here. A null dictionary throws in the loop
        /// after the old series has already been cleared.
        /// </summary>
        public void InitChart(Dictionary<string, int> data)
        {
            if (this.countChart.Series.Count > 0)
            {
                this.countChart.Series[0].Points.Clear();
            }
            // Clearing all series removes the designer's placeholder "Series1" and its dummy point
            // before the real data goes in.
            this.countChart.Series.Clear();

            this.countChart.BackColor = Color.Transparent;
            this.countChart.ChartAreas[0].AxisX.MajorGrid.LineWidth = 0;
            this.countChart.ChartAreas[0].AxisY.MajorGrid.LineColor = Color.SteelBlue;

            this.countChart.ChartAreas[0].AxisY.LineColor = Color.SteelBlue;
            this.countChart.ChartAreas[0].AxisX.LineColor = Color.SteelBlue;
            this.countChart.ChartAreas[0].BackColor = Color.Transparent;

            Series series = new Series();
            series.ChartType = SeriesChartType.Column;
            series.Color = Color.FromArgb(170, 210, 218, 239);
            series.Name = "表扬次数";
            series.AxisLabel = "表扬次数";
            series["PointWidth"] = "0.6";

            this.countChart.Legends.Clear();

            var i = 0;
            foreach (var item in data)
            {
                series.Points.AddXY(item.Key, item.Value);
                // The series starts empty, so i always matches the index of the point just added.
                series.Points[i].Label = item.Value.ToString();
                i++;
            }
            this.countChart.Series.Add(series);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Of the three SetChildIndex calls, the last one wins, so the title sits on top, then the
        /// close button, then the chart panel.
        /// </summary>
        private void InitializeComponent()
        {
            ChartArea area1 = new ChartArea();
            Legend legend1 = new Legend();
            Series series1 = new Series();
            DataPoint point = new DataPoint(15.0, 16.0);
            Title title1 = new Title();
            this.countChart = new Chart();
            this.panel1 = new Panel();
            this.lblTitle = new Label();
            ((ISupportInitialize)this.btnClose).BeginInit();
            ((ISupportInitialize)this.countChart).BeginInit();
            this.panel1.SuspendLayout();
            base.SuspendLayout();
            this.btnClose.Location = new Point(5, 0x2ba);
            this.countChart.BackColor = Color.Transparent;
            this.countChart.BorderlineColor = Color.Black;
            this.countChart.BorderlineDashStyle = ChartDashStyle.Solid;
            this.countChart.BorderlineWidth = 0;
            area1.Area3DStyle.Inclination = 15;
            area1.Area3DStyle.Rotation = 10;
            area1.Area3DStyle.WallWidth = 0;
            area1.AxisX.LabelStyle.Font = new Font("Trebuchet MS", 8.25f, FontStyle.Bold);
            area1.AxisX.LineColor = Color.FromArgb(0x40, 0x40, 0x40, 0x40);
            area1.AxisX.MajorGrid.LineColor = Color.FromArgb(0x40, 0x40, 0x40, 0x40);
            area1.AxisY.Interval = 10.0;
            area1.AxisY.IntervalOffsetType = DateTimeIntervalType.Number;
            area1.AxisY.IntervalType = DateTimeIntervalType.Number;
            area1.AxisY.LabelStyle.Font = new Font("Trebuchet MS", 8.25f, FontStyle.Bold);
            area1.AxisY.LineColor = Color.FromArgb(0x40, 0x40, 0x40, 0x40);
            area1.AxisY.MajorGrid.LineColor = Color.FromArgb(0x40, 0x40, 0x40, 0x40);
            area1.BackColor = Color.Transparent;
            area1.BackGradientStyle = GradientStyle.TopBottom;
            area1.BackSecondaryColor = Color.Transparent;
            area1.BorderColor = Color.FromArgb(0x40, 0x40, 0x40, 0x40);
            area1.BorderDashStyle = ChartDashStyle.Solid;
            area1.Name = "Default";
            area1.Position.Auto = false;
            area1.Position.Height = 92f;
            area1.Position.Width = 75f;
            area1.Position.Y = 3f;
            area1.ShadowColor = Color.Transparent;
            this.countChart.ChartAreas.Add(area1);
            this.countChart.Dock = DockStyle.Fill;
            legend1.BackColor = Color.Transparent;
            legend1.Font = new Font("Trebuchet MS", 8.25f, FontStyle.Bold);
            legend1.IsTextAutoFit = false;
            legend1.Name = "Default";
            this.countChart.Legends.Add(legend1);
            this.countChart.Location = new Point(0, 0);
            this.countChart.Name = "countChart";
            series1.ChartArea = "Default";
            series1.Legend = "Default";
            series1.Name = "Series1";
            point.AxisLabel = "提交人数";
            series1.Points.Add(point);
            series1.XValueType = ChartValueType.String;
            this.countChart.Series.Add(series1);
            this.countChart.Size = new Size(600, 400);
            this.countChart.TabIndex = 5;
            title1.Name = "Title1";
            this.countChart.Titles.Add(title1);
            this.panel1.BackColor = Color.Transparent;
            this.panel1.Controls.Add(this.countChart);
            this.panel1.Location = new Point(0xcc, 0xd6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(600, 400);
            this.panel1.TabIndex = 6;
            this.lblTitle.BackColor = Color.Transparent;
            this.lblTitle.Font = new Font("宋体", 30f, FontStyle.Bold);
            this.lblTitle.ForeColor = Color.White;
            this.lblTitle.Location = new Point(0x147, 0x1d);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(0x173, 0x2f);
            this.lblTitle.TabIndex = 8;
            this.lblTitle.Text = "小组表扬排行榜";
            this.lblTitle.TextAlign = ContentAlignment.MiddleCenter;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = PreviewResource.background3_low;
            base.ClientSize = new Size(0x47e, 0x2df);
            base.Controls.Add(this.lblTitle);
            base.Controls.Add(this.panel1);
            base.Name = "GroupPriseRankListForm";
            this.Text = "GroupPriseRankListForm";
            base.Load += new EventHandler(this.GroupPriseRankListForm_Load);
            base.Controls.SetChildIndex(this.panel1, 0);
            base.Controls.SetChildIndex(this.btnClose, 0);
            base.Controls.SetChildIndex(this.lblTitle, 0);
            ((ISupportInitialize)this.btnClose).EndInit();
            ((ISupportInitialize)this.countChart).EndInit();
            this.panel1.ResumeLayout(false);
            base.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
