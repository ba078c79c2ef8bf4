namespace TraceBoard.Models.Preview.Pages.Forms
{
    partial class TeacherTaskExamForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TeacherTaskExamForm));
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.DataPoint dataPoint1 = new System.Windows.Forms.DataVisualization.Charting.DataPoint(15D, 16D);
            System.Windows.Forms.DataVisualization.Charting.Title title1 = new System.Windows.Forms.DataVisualization.Charting.Title();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panLeft = new System.Windows.Forms.Panel();
            this.btnStatis = new System.Windows.Forms.Button();
            this.panBottomStu = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.flpStudents = new System.Windows.Forms.FlowLayoutPanel();
            this.studentImage7 = new TraceBoard.Models.Preview.TeacherExam.StudentImage();
            this.studentImage8 = new TraceBoard.Models.Preview.TeacherExam.StudentImage();
            this.studentImage9 = new TraceBoard.Models.Preview.TeacherExam.StudentImage();
            this.studentImage10 = new TraceBoard.Models.Preview.TeacherExam.StudentImage();
            this.studentImage11 = new TraceBoard.Models.Preview.TeacherExam.StudentImage();
            this.studentImage12 = new TraceBoard.Models.Preview.TeacherExam.StudentImage();
            this.studentImage1 = new TraceBoard.Models.Preview.TeacherExam.StudentImage();
            this.studentImage2 = new TraceBoard.Models.Preview.TeacherExam.StudentImage();
            this.studentImage3 = new TraceBoard.Models.Preview.TeacherExam.StudentImage();
            this.panExamQuestion = new System.Windows.Forms.Panel();
            this.webExam = new InternetExplorer.WebBrowser();
            this.lblAnswerTime = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblSecond = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblMinute = new System.Windows.Forms.Label();
            this.panRight = new System.Windows.Forms.Panel();
            this.panChat = new System.Windows.Forms.Panel();
            this.countChart = new System.Windows.Forms.DataVisualization.Charting.Chart();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            this.panel1.SuspendLayout();
            this.panLeft.SuspendLayout();
            this.panBottomStu.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.flpStudents.SuspendLayout();
            this.panExamQuestion.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panRight.SuspendLayout();
            this.panChat.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.countChart)).BeginInit();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(5, 751);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panLeft);
            this.panel1.Controls.Add(this.panRight);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1386, 788);
            this.panel1.TabIndex = 2;
            // 
            // panLeft
            // 
            this.panLeft.Controls.Add(this.btnStatis);
            this.panLeft.Controls.Add(this.panBottomStu);
            this.panLeft.Controls.Add(this.panExamQuestion);
            this.panLeft.Controls.Add(this.lblAnswerTime);
            this.panLeft.Controls.Add(this.panel3);
            this.panLeft.Controls.Add(this.panel2);
            this.panLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panLeft.Location = new System.Drawing.Point(0, 0);
            this.panLeft.Name = "panLeft";
            this.panLeft.Size = new System.Drawing.Size(868, 788);
            this.panLeft.TabIndex = 6;
            // 
            // btnStatis
            // 
            this.btnStatis.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStatis.Location = new System.Drawing.Point(787, 597);
            this.btnStatis.Name = "btnStatis";
            this.btnStatis.Size = new System.Drawing.Size(75, 23);
            this.btnStatis.TabIndex = 6;
            this.btnStatis.Text = "统计";
            this.btnStatis.UseVisualStyleBackColor = true;
            this.btnStatis.Visible = false;
            this.btnStatis.Click += new System.EventHandler(this.btnStatis_Click);
            // 
            // panBottomStu
            // 
            this.panBottomStu.Controls.Add(this.groupBox1);
            this.panBottomStu.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panBottomStu.Location = new System.Drawing.Point(0, 626);
            this.panBottomStu.Name = "panBottomStu";
            this.panBottomStu.Padding = new System.Windows.Forms.Padding(80, 0, 80, 30);
            this.panBottomStu.Size = new System.Drawing.Size(868, 162);
            this.panBottomStu.TabIndex = 5;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.flpStudents);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(80, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(708, 132);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "已提交学生";
            // 
            // flpStudents
            // 
            this.flpStudents.AutoScroll = true;
            this.flpStudents.BackColor = System.Drawing.Color.White;
            this.flpStudents.Controls.Add(this.studentImage7);
            this.flpStudents.Controls.Add(this.studentImage8);
            this.flpStudents.Controls.Add(this.studentImage9);
            this.flpStudents.Controls.Add(this.studentImage10);
            this.flpStudents.Controls.Add(this.studentImage11);
            this.flpStudents.Controls.Add(this.studentImage12);
            this.flpStudents.Controls.Add(this.studentImage1);
            this.flpStudents.Controls.Add(this.studentImage2);
            this.flpStudents.Controls.Add(this.studentImage3);
            this.flpStudents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpStudents.Location = new System.Drawing.Point(3, 17);
            this.flpStudents.Name = "flpStudents";
            this.flpStudents.Size = new System.Drawing.Size(702, 112);
            this.flpStudents.TabIndex = 2;
            // 
            // studentImage7
            // 
            this.studentImage7.BackColor = System.Drawing.Color.Transparent;
            this.studentImage7.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("studentImage7.BackgroundImage")));
            this.studentImage7.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.studentImage7.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.studentImage7.Location = new System.Drawing.Point(6, 6);
            this.studentImage7.Margin = new System.Windows.Forms.Padding(6);
            this.studentImage7.Name = "studentImage7";
            this.studentImage7.Size = new System.Drawing.Size(87, 100);
            this.studentImage7.StudentId = null;
            this.studentImage7.TabIndex = 0;
            // 
            // studentImage8
            // 
            this.studentImage8.BackColor = System.Drawing.Color.Transparent;
            this.studentImage8.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("studentImage8.BackgroundImage")));
            this.studentImage8.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.studentImage8.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.studentImage8.Location = new System.Drawing.Point(105, 6);
            this.studentImage8.Margin = new System.Windows.Forms.Padding(6);
            this.studentImage8.Name = "studentImage8";
            this.studentImage8.Size = new System.Drawing.Size(87, 100);
            this.studentImage8.StudentId = null;
            this.studentImage8.TabIndex = 1;
            // 
            // studentImage9
            // 
            this.studentImage9.BackColor = System.Drawing.Color.Transparent;
            this.studentImage9.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("studentImage9.BackgroundImage")));
            this.studentImage9.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.studentImage9.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.studentImage9.Location = new System.Drawing.Point(204, 6);
            this.studentImage9.Margin = new System.Windows.Forms.Padding(6);
            this.studentImage9.Name = "studentImage9";
            this.studentImage9.Size = new System.Drawing.Size(87, 100);
            this.studentImage9.StudentId = null;
            this.studentImage9.TabIndex = 2;
            // 
            // studentImage10
            // 
            this.studentImage10.BackColor = System.Drawing.Color.Transparent;
            this.studentImage10.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("studentImage10.BackgroundImage")));
            this.studentImage10.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.studentImage10.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.studentImage10.Location = new System.Drawing.Point(303, 6);
            this.studentImage10.Margin = new System.Windows.Forms.Padding(6);
            this.studentImage10.Name = "studentImage10";
            this.studentImage10.Size = new System.Drawing.Size(87, 100);
            this.studentImage10.StudentId = null;
            this.studentImage10.TabIndex = 3;
            // 
            // studentImage11
            // 
            this.studentImage11.BackColor = System.Drawing.Color.Transparent;
            this.studentImage11.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("studentImage11.BackgroundImage")));
            this.studentImage11.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.studentImage11.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.studentImage11.Location = new System.Drawing.Point(402, 6);
            this.studentImage11.Margin = new System.Windows.Forms.Padding(6);
            this.studentImage11.Name = "studentImage11";
            this.studentImage11.Size = new System.Drawing.Size(87, 100);
            this.studentImage11.StudentId = null;
            this.studentImage11.TabIndex = 4;
            // 
            // studentImage12
            // 
            this.studentImage12.BackColor = System.Drawing.Color.Transparent;
            this.studentImage12.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("studentImage12.BackgroundImage")));
            this.studentImage12.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.studentImage12.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.studentImage12.Location = new System.Drawing.Point(501, 6);
            this.studentImage12.Margin = new System.Windows.Forms.Padding(6);
            this.studentImage12.Name = "studentImage12";
            this.studentImage12.Size = new System.Drawing.Size(87, 100);
            this.studentImage12.StudentId = null;
            this.studentImage12.TabIndex = 5;
            // 
            // studentImage1
            // 
            this.studentImage1.BackColor = System.Drawing.Color.Transparent;
            this.studentImage1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("studentImage1.BackgroundImage")));
            this.studentImage1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.studentImage1.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.studentImage1.Location = new System.Drawing.Point(6, 118);
            this.studentImage1.Margin = new System.Windows.Forms.Padding(6);
            this.studentImage1.Name = "studentImage1";
            this.studentImage1.Size = new System.Drawing.Size(87, 100);
            this.studentImage1.StudentId = null;
            this.studentImage1.TabIndex = 6;
            // 
            // studentImage2
            // 
            this.studentImage2.BackColor = System.Drawing.Color.Transparent;
            this.studentImage2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("studentImage2.BackgroundImage")));
            this.studentImage2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.studentImage2.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.studentImage2.Location = new System.Drawing.Point(105, 118);
            this.studentImage2.Margin = new System.Windows.Forms.Padding(6);
            this.studentImage2.Name = "studentImage2";
            this.studentImage2.Size = new System.Drawing.Size(87, 100);
            this.studentImage2.StudentId = null;
            this.studentImage2.TabIndex = 7;
            // 
            // studentImage3
            // 
            this.studentImage3.BackColor = System.Drawing.Color.Transparent;
            this.studentImage3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("studentImage3.BackgroundImage")));
            this.studentImage3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.studentImage3.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.studentImage3.Location = new System.Drawing.Point(204, 118);
            this.studentImage3.Margin = new System.Windows.Forms.Padding(6);
            this.studentImage3.Name = "studentImage3";
            this.studentImage3.Size = new System.Drawing.Size(87, 100);
            this.studentImage3.StudentId = null;
            this.studentImage3.TabIndex = 8;
            // 
            // panExamQuestion
            // 
            this.panExamQuestion.Controls.Add(this.webExam);
            this.panExamQuestion.Location = new System.Drawing.Point(83, 68);
            this.panExamQuestion.Name = "panExamQuestion";
            this.panExamQuestion.Size = new System.Drawing.Size(910, 450);
            this.panExamQuestion.TabIndex = 1;
            // 
            // webExam
            // 
            this.webExam.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webExam.Location = new System.Drawing.Point(0, 0);
            this.webExam.MinimumSize = new System.Drawing.Size(20, 20);
            this.webExam.Name = "webExam";
            this.webExam.Size = new System.Drawing.Size(910, 450);
            this.webExam.TabIndex = 0;
            // 
            // lblAnswerTime
            // 
            this.lblAnswerTime.AutoSize = true;
            this.lblAnswerTime.Font = new System.Drawing.Font("黑体", 21F);
            this.lblAnswerTime.Location = new System.Drawing.Point(12, 14);
            this.lblAnswerTime.Name = "lblAnswerTime";
            this.lblAnswerTime.Size = new System.Drawing.Size(138, 28);
            this.lblAnswerTime.TabIndex = 2;
            this.lblAnswerTime.Text = "答题时间:";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.lblSecond);
            this.panel3.Location = new System.Drawing.Point(231, 14);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(41, 28);
            this.panel3.TabIndex = 4;
            // 
            // lblSecond
            // 
            this.lblSecond.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSecond.Font = new System.Drawing.Font("黑体", 21F);
            this.lblSecond.Location = new System.Drawing.Point(0, 0);
            this.lblSecond.Name = "lblSecond";
            this.lblSecond.Size = new System.Drawing.Size(41, 28);
            this.lblSecond.TabIndex = 6;
            this.lblSecond.Text = "0";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lblMinute);
            this.panel2.Location = new System.Drawing.Point(187, 14);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(41, 28);
            this.panel2.TabIndex = 3;
            // 
            // lblMinute
            // 
            this.lblMinute.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMinute.Font = new System.Drawing.Font("黑体", 21F);
            this.lblMinute.Location = new System.Drawing.Point(0, 0);
            this.lblMinute.Name = "lblMinute";
            this.lblMinute.Size = new System.Drawing.Size(41, 28);
            this.lblMinute.TabIndex = 6;
            this.lblMinute.Text = "0";
            this.lblMinute.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // panRight
            // 
            this.panRight.Controls.Add(this.panChat);
            this.panRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.panRight.Location = new System.Drawing.Point(868, 0);
            this.panRight.Name = "panRight";
            this.panRight.Size = new System.Drawing.Size(518, 788);
            this.panRight.TabIndex = 5;
            // 
            // panChat
            // 
            this.panChat.Controls.Add(this.countChart);
            this.panChat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panChat.Location = new System.Drawing.Point(0, 0);
            this.panChat.Name = "panChat";
            this.panChat.Size = new System.Drawing.Size(518, 788);
            this.panChat.TabIndex = 1;
            // 
            // countChart
            // 
            this.countChart.BackColor = System.Drawing.Color.Transparent;
            this.countChart.BorderlineColor = System.Drawing.Color.Black;
            this.countChart.BorderlineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Solid;
            this.countChart.BorderlineWidth = 0;
            chartArea1.Area3DStyle.Inclination = 15;
            chartArea1.Area3DStyle.Rotation = 10;
            chartArea1.Area3DStyle.WallWidth = 0;
            chartArea1.AxisX.LabelStyle.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold);
            chartArea1.AxisX.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            chartArea1.AxisX.MajorGrid.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            chartArea1.AxisY.Interval = 10D;
            chartArea1.AxisY.IntervalOffsetType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Number;
            chartArea1.AxisY.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Number;
            chartArea1.AxisY.LabelStyle.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold);
            chartArea1.AxisY.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            chartArea1.AxisY.MajorGrid.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            chartArea1.BackColor = System.Drawing.Color.Transparent;
            chartArea1.BackGradientStyle = System.Windows.Forms.DataVisualization.Charting.GradientStyle.TopBottom;
            chartArea1.BackSecondaryColor = System.Drawing.Color.Transparent;
            chartArea1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            chartArea1.BorderDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Solid;
            chartArea1.Name = "Default";
            chartArea1.Position.Auto = false;
            chartArea1.Position.Height = 92F;
            chartArea1.Position.Width = 75F;
            chartArea1.Position.Y = 3F;
            chartArea1.ShadowColor = System.Drawing.Color.Transparent;
            this.countChart.ChartAreas.Add(chartArea1);
            this.countChart.Dock = System.Windows.Forms.DockStyle.Fill;
            legend1.BackColor = System.Drawing.Color.Transparent;
            legend1.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold);
            legend1.IsTextAutoFit = false;
            legend1.Name = "Default";
            this.countChart.Legends.Add(legend1);
            this.countChart.Location = new System.Drawing.Point(0, 0);
            this.countChart.Name = "countChart";
            series1.ChartArea = "Default";
            series1.Legend = "Default";
            series1.Name = "Series1";
            dataPoint1.AxisLabel = "提交人数";
            series1.Points.Add(dataPoint1);
            series1.XValueType = System.Windows.Forms.DataVisualization.Charting.ChartValueType.String;
            this.countChart.Series.Add(series1);
            this.countChart.Size = new System.Drawing.Size(518, 788);
            this.countChart.TabIndex = 4;
            title1.Name = "Title1";
            this.countChart.Titles.Add(title1);
            // 
            // TeacherTaskExamForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1386, 788);
            this.Controls.Add(this.panel1);
            this.Name = "TeacherTaskExamForm";
            this.Text = "TeacherTaskExamForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TeacherTaskExamForm_FormClosing);
            this.Load += new System.EventHandler(this.TeacherTaskExamForm_Load);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.btnClose, 0);
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panLeft.ResumeLayout(false);
            this.panLeft.PerformLayout();
            this.panBottomStu.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.flpStudents.ResumeLayout(false);
            this.panExamQuestion.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panRight.ResumeLayout(false);
            this.panChat.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.countChart)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panExamQuestion;
        private System.Windows.Forms.Label lblAnswerTime;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lblMinute;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label lblSecond;
        private InternetExplorer.WebBrowser webExam;
        private System.Windows.Forms.Panel panRight;
        private System.Windows.Forms.Panel panLeft;
        private System.Windows.Forms.Panel panChat;
        private System.Windows.Forms.DataVisualization.Charting.Chart countChart;
        private System.Windows.Forms.Panel panBottomStu;
        private System.Windows.Forms.FlowLayoutPanel flpStudents;
        private TraceBoard.Models.Preview.TeacherExam.StudentImage studentImage7;
        private TraceBoard.Models.Preview.TeacherExam.StudentImage studentImage8;
        private TraceBoard.Models.Preview.TeacherExam.StudentImage studentImage9;
        private TraceBoard.Models.Preview.TeacherExam.StudentImage studentImage10;
        private TraceBoard.Models.Preview.TeacherExam.StudentImage studentImage11;
        private TraceBoard.Models.Preview.TeacherExam.StudentImage studentImage12;
        private TraceBoard.Models.Preview.TeacherExam.StudentImage studentImage1;
        private TraceBoard.Models.Preview.TeacherExam.StudentImage studentImage2;
        private TraceBoard.Models.Preview.TeacherExam.StudentImage studentImage3;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnStatis;
    }
}
