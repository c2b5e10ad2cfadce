namespace App_ezConfigS160.Composants
{
    partial class ActioConfigCurve_Comp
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
        #region Composant Designer generated code

        private void InitializeComponent()
        {
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Series area = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series point = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series fake = new System.Windows.Forms.DataVisualization.Charting.Series();
            this.chart1 = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.label4 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).BeginInit();
            this.SuspendLayout();
            // 
            // chart1
            // 
            this.chart1.BorderSkin.SkinStyle = System.Windows.Forms.DataVisualization.Charting.BorderSkinStyle.Emboss;
            chartArea1.AxisX.Enabled = System.Windows.Forms.DataVisualization.Charting.AxisEnabled.True;
            chartArea1.AxisX.Interval = 1D;
            chartArea1.AxisX.IntervalOffset = 0.5D;
            chartArea1.AxisX.IsLabelAutoFit = false;
            chartArea1.AxisX.LabelStyle.Interval = 1D;
            chartArea1.AxisX.MajorGrid.Interval = 0.5D;
            chartArea1.AxisX.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
            chartArea1.AxisX.MajorTickMark.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dash;
            chartArea1.AxisX.Maximum = 6D;
            chartArea1.AxisX.Minimum = 0D;
            chartArea1.AxisX.Title = "Indicative Voltage";
            chartArea1.AxisX2.Enabled = System.Windows.Forms.DataVisualization.Charting.AxisEnabled.False;
            chartArea1.AxisX2.Interval = 1D;
            chartArea1.AxisX2.IntervalOffset = 0.5D;
            chartArea1.AxisX2.MajorGrid.Enabled = false;
            chartArea1.AxisX2.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
            chartArea1.AxisX2.MajorTickMark.Enabled = false;
            chartArea1.AxisX2.Maximum = 4096D;
            chartArea1.AxisX2.Minimum = 0D;
            chartArea1.AxisY.Interval = 50D;
            chartArea1.AxisY.IntervalOffset = 10D;
            chartArea1.AxisY.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
            chartArea1.AxisY.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
            chartArea1.AxisY.Maximum = 110D;
            chartArea1.AxisY.Minimum = -110D;
            chartArea1.AxisY2.Enabled = System.Windows.Forms.DataVisualization.Charting.AxisEnabled.False;
            chartArea1.AxisY2.Maximum = 100D;
            chartArea1.AxisY2.Minimum = 5D;
            chartArea1.Name = "ChartArea1";
            this.chart1.ChartAreas.Add(chartArea1);
            this.chart1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chart1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chart1.Location = new System.Drawing.Point(0, 0);
            this.chart1.Name = "chart1";
            area.BorderColor = System.Drawing.Color.Transparent;
            area.ChartArea = "ChartArea1";
            area.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Area;
            area.Color = System.Drawing.Color.DarkGray;
            area.Name = "Area";
            area.YAxisType = System.Windows.Forms.DataVisualization.Charting.AxisType.Secondary;
            area.YValuesPerPoint = 2;
            series.BorderWidth = 2;
            series.ChartArea = "ChartArea1";
            series.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series.Color = System.Drawing.Color.DeepSkyBlue;
            series.Name = "Courbe";
            series.XAxisType = System.Windows.Forms.DataVisualization.Charting.AxisType.Secondary;
            point.ChartArea = "ChartArea1";
            point.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Point;
            point.MarkerBorderColor = System.Drawing.Color.Red;
            point.MarkerBorderWidth = 2;
            point.MarkerColor = System.Drawing.Color.Transparent;
            point.MarkerSize = 8;
            point.MarkerStyle = System.Windows.Forms.DataVisualization.Charting.MarkerStyle.Circle;
            point.Name = "Points";
            point.XAxisType = System.Windows.Forms.DataVisualization.Charting.AxisType.Secondary;
            fake.ChartArea = "ChartArea1";
            fake.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            fake.Name = "Fake";
            this.chart1.Series.Add(area);
            this.chart1.Series.Add(series);
            this.chart1.Series.Add(point);
            this.chart1.Series.Add(fake);
            this.chart1.Size = new System.Drawing.Size(345, 250);
            this.chart1.TabIndex = 0;
            this.chart1.Text = "chart1";
            this.chart1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.chart1_MouseDown);
            this.chart1.MouseLeave += new System.EventHandler(this.chart1_MouseLeave);
            this.chart1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.chart1_MouseMove);
            this.chart1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.chart1_MouseUp);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(243, 215);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(10, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "-";
            // 
            // ActioConfigCurve_Comp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label4);
            this.Controls.Add(this.chart1);
            this.Name = "ActioConfigCurve_Comp";
            this.Size = new System.Drawing.Size(345, 250);
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataVisualization.Charting.Chart chart1;
        private System.Windows.Forms.Label label4;
    }
}
