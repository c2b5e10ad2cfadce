/*
 * Shows a ten-point transfer curve on a chart and lets the user drag its inner points sideways
 * with the mouse. setActiotransfert fills the line series "Courbe" and the marker series "Points"
 * with the same pairs. The mouse handlers share selectedPointIndex and dragPointMode: a press on a
 * marker starts a drag, moves shift X values in "Points" and copy them to "Courbe", and release or
 * leaving the chart ends it. getActiotransfert reads the pairs back from "Points". Only X values
 * change while dragging; Y values keep what setActiotransfert gave them.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace App_ezConfigS160.Composants
{
    public partial class ActioConfigCurve_Comp : UserControl
    {
        /// <summary>
        /// Upper clamp for a dragged point's X value on the secondary axis, whose scale runs 0 to
        /// 4096.
        /// </summary>
        private const int adcMax = 3400;
        /// <summary>
        /// Upper clamp for the readout in label4, which uses the primary X axis (0 to 6).
        /// </summary>
        private const double voltageMax = 5;

        public ActioConfigCurve_Comp()
        {
            InitializeComponent();

            // Both points sit at Y -200, below the axis minimum of -110, so this line never shows.
            chart1.Series["Fake"].Points.AddXY(0, -200);
            chart1.Series["Fake"].Points.AddXY(5, -200);

            // Fills X 5 to 7 across the whole secondary Y range (5 to 100), shading the chart from
            // 5 to its right edge at 6.
            chart1.Series["Area"].Points.Clear();
            chart1.Series["Area"].Points.AddXY(5, 0);
            chart1.Series["Area"].Points.AddXY(5, 150);
            chart1.Series["Area"].Points.AddXY(7, 150);
            chart1.Series["Area"].Points.AddXY(7, 0);
        }

        public void setActiotransfert(int[] AdcValues, int[] ConsigneValue)
        {
            // Arrays of different length are ignored, leaving the chart as it was.
            if (AdcValues.Length != ConsigneValue.Length) return;

            chart1.Series["Courbe"].Points.Clear();
            chart1.Series["Points"].Points.Clear();

            for (int i = 0; i < AdcValues.Length; i++)
            {
                chart1.Series["Courbe"].Points.AddXY(AdcValues[i], ConsigneValue[i]);
                chart1.Series["Points"].Points.AddXY(AdcValues[i], ConsigneValue[i]);
            }
        }

        /// <summary>
        /// Both arrays always have 10 elements; unless "Points" holds exactly 10 points, they come
        /// back as all zeros.
        /// </summary>
        public void getActiotransfert(out int[] AdcValues, out int[] ConsigneValue)
        {
            AdcValues = new int[10];
            ConsigneValue = new int[10];
            if (chart1.Series["Points"].Points.Count != 10) return;

            for (int i = 0; i < 10; i++)
            {
                // Dragging leaves fractional X values; the cast drops the fraction, so 998.7
                // becomes 998.
                AdcValues[i] = (int)chart1.Series["Points"].Points[i].XValue;
                ConsigneValue[i] = (int)chart1.Series["Points"].Points[i].YValues[0];
            }
        }

        private int selectedPointIndex;
        private bool dragPointMode;

        private void chart1_MouseDown(object sender, MouseEventArgs e)
        {
            HitTestResult[] hit = chart1.HitTest(e.Location.X , e.Location.Y , true, ChartElementType.DataPoint);
            foreach (var c in hit)
                if ((c.ChartElementType == ChartElementType.DataPoint) && (c.Series == chart1.Series["Points"]))
                {
                    selectedPointIndex = c.PointIndex;
                    // The end points 0 and 9 can be hit but never start a drag, so the curve's
                    // ends stay fixed.
                    if ((selectedPointIndex != 0) && (selectedPointIndex != 9)) dragPointMode = true;
                    break;
                }
        }

        private void chart1_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (dragPointMode)
                {
                    double posADC = chart1.ChartAreas[0].AxisX2.PixelPositionToValue(e.X);
                    if (posADC < 0) posADC = 0;
                    if (posADC > adcMax) posADC = adcMax;

                    // Points 1 and 2 move as a pair one unit apart. Example: with point 3 at 1000
                    // and the cursor at 1500, posADC is cut to 998, so point 1 goes to 998 and
                    // point 2 to 999.
                    if (selectedPointIndex == 1)
                    {
                        posADC = Math.Min(chart1.Series["Points"].Points[3].XValue - 2, posADC);
                        posADC = Math.Max(1, posADC);

                        chart1.Series["Points"].Points[selectedPointIndex].XValue = posADC;
                        chart1.Series["Points"].Points[selectedPointIndex + 1].XValue = posADC + 1;
                    }
                    else if (selectedPointIndex == 2)
                    {
                        posADC = Math.Min(chart1.Series["Points"].Points[3].XValue - 1, posADC);
                        posADC = Math.Max(2, posADC);

                        chart1.Series["Points"].Points[selectedPointIndex].XValue = posADC;
                        chart1.Series["Points"].Points[selectedPointIndex - 1].XValue = posADC - 1;
                    }
                    else if (selectedPointIndex == 8)
                    {
                        posADC = Math.Max(chart1.Series["Points"].Points[6].XValue + 2, posADC);
                        posADC = Math.Min(4095, posADC);

                        chart1.Series["Points"].Points[selectedPointIndex].XValue = posADC;
                        chart1.Series["Points"].Points[selectedPointIndex - 1].XValue = posADC - 1;
                    }
                    else if (selectedPointIndex == 7)
                    {
                        posADC = Math.Max(chart1.Series["Points"].Points[6].XValue + 1, posADC);
                        posADC = Math.Min(4094, posADC);

                        chart1.Series["Points"].Points[selectedPointIndex].XValue = posADC;
                        chart1.Series["Points"].Points[selectedPointIndex + 1].XValue = posADC + 1;
                    }
                    else
                    {
                        // Points 3 to 6 stay at least one unit from each neighbour, so X keeps
                        // increasing.
                        if (selectedPointIndex > 2) posADC = Math.Max(chart1.Series["Points"].Points[selectedPointIndex - 1].XValue + 1, posADC);
                        if (selectedPointIndex < 7) posADC = Math.Min(chart1.Series["Points"].Points[selectedPointIndex + 1].XValue - 1, posADC);

                        chart1.Series["Points"].Points[selectedPointIndex].XValue = posADC;
                    }
                 
                    // Copies every X to the line series, which must hold ten points as well.
                    for (int i = 0; i < 10; i++)
                        chart1.Series["Courbe"].Points[i].XValue = chart1.Series["Points"].Points[i].XValue;

                }

                // Runs on every move, dragging or not; any exception drops this update.
                double posVoltage = chart1.ChartAreas[0].AxisX.PixelPositionToValue(e.X);
                if (posVoltage < 0) posVoltage = 0;
                if (posVoltage > voltageMax) posVoltage = voltageMax;

                label4.Text = posVoltage.ToString("0.00");
            }
            catch (Exception)
            {
            }
        }

        private void chart1_MouseUp(object sender, MouseEventArgs e)
        {
            dragPointMode = false;
        }

        private void chart1_MouseLeave(object sender, EventArgs e)
        {
            // Stops a drag when the cursor leaves the chart, since MouseUp may then not reach it.
            dragPointMode = false;
            label4.Text = "-";
        }
    }
}
