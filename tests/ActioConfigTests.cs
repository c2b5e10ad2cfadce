/*
 * Drives the actuator-curve panel through its own controls and through its wheel-board entries, in
 * both directions. Choosing a handle model and the reverse box must write a packed value into
 * entry 5/22 and a ten-point curve spread over entries 1/40 to 1/43. Writing those entries into a
 * fresh panel must bring the controls and the drawn curve back. Other tests cover a stored curve
 * taking precedence over the preset, the out-of-range boxes, board version 2, the text dump,
 * signed bytes, and dragging chart points with synthesized mouse events.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using App_ezConfigS160.Composants;
using braroRia.ezComm;
using braroRia.ezDico;
using Xunit;

public class ActioConfigTests
{
    /// <summary>
    /// Uses the panel's internal dictionary _dc on the wheel board, and the round-trip test expects
    /// a value set through it to reach the controls with no further call.
    /// </summary>
    static EntryConf Entry(ActioConfig_Comp p, ushort idx, byte ssIdx)
    {
        return p._dc.getEntryConf(ezDicoPeriph.e_RoueSTM, idx, ssIdx);
    }

    /// <summary>
    /// Reads the transfer tables from the curve component. It formats them as the ten inputs joined
    /// by ';', then '/', then the ten outputs, which is the shape every expected string uses.
    /// </summary>
    static string Curve(ActioConfig_Comp p)
    {
        int[] inT, outT;
        Ui.Find<ActioConfigCurve_Comp>(p, "actioConfigCurve_Comp1").getActiotransfert(out inT, out outT);
        return string.Join(";", inT) + "/" + string.Join(";", outT);
    }

    /// <summary>
    /// The curve is stored in four entries of five values each: 1/40 and 1/41 hold the inputs, and
    /// 1/42 and 1/43 hold the outputs.
    /// </summary>
    static void SetCurve(ActioConfig_Comp p, string in1, string in2, string out1, string out2)
    {
        Entry(p, 1, 40).setValueString(in1);
        Entry(p, 1, 41).setValueString(in2);
        Entry(p, 1, 42).setValueString(out1);
        Entry(p, 1, 43).setValueString(out2);
    }

    /// <summary>
    /// Each row gives a model index and a reverse flag, the packed 5/22 value they produce, and the
    /// resulting curve. In these rows reverse flips the sign of every output and adds 128 to the
    /// packed value, for example 96 becomes 224.
    /// </summary>
    [Theory]
    [InlineData(0, false, 0, "0;4;5;550;1280;2190;2820;3999;4000;4096/-100;-100;-100;-100;0;0;100;100;0;0")]
    [InlineData(0, true, 128, "0;4;5;550;1280;2190;2820;3999;4000;4096/100;100;100;100;0;0;-100;-100;0;0")]
    [InlineData(1, false, 16, "0;4;5;550;1460;1930;2990;3999;4000;4096/-100;-100;-100;-100;0;0;100;100;0;0")]
    [InlineData(2, false, 96, "0;577;578;987;988;2286;2287;2715;2716;4096/0;0;-100;-100;0;0;100;100;0;0")]
    [InlineData(2, true, 224, "0;577;578;987;988;2286;2287;2715;2716;4096/0;0;100;100;0;0;-100;-100;0;0")]
    [InlineData(3, true, 160, "0;139;140;550;1480;1910;2820;3250;3251;4096/0;0;100;100;0;0;-100;-100;0;0")]
    [InlineData(4, false, 48, "0;4;5;220;1280;1860;3170;3999;4000;4096/-100;-100;-100;-100;0;0;100;100;0;0")]
    [InlineData(5, true, 192, "0;4;5;220;1310;2070;3080;3999;4000;4096/100;100;100;100;0;0;-100;-100;0;0")]
    public void ModelsPackAndReadBack(int model, bool reverse, int packed, string curve)
    {
        ActioConfig_Comp p = new ActioConfig_Comp();
        Ui.Find<ComboBox>(p, "cb_HandleRef").SelectedIndex = model;
        Ui.Find<CheckBox>(p, "cb_Reverse").Checked = reverse;
        // ControlDicoConf is read right after the controls change, so it has to reflect them
        // immediately.
        DicoConf dc = p.ControlDicoConf;
        Assert.Equal(packed.ToString(), dc.getEntryConf(ezDicoPeriph.e_RoueSTM, 5, 22).getValueString());
        // Builds the same in/out string from the four entries, so the stored halves must join into
        // the component's ten-point form.
        Assert.Equal(curve, Entry(p, 1, 40).getValueString() + ";" + Entry(p, 1, 41).getValueString() + "/" + Entry(p, 1, 42).getValueString() + ";" + Entry(p, 1, 43).getValueString());

        // A fresh panel starts from its defaults, so only the single 5/22 write can bring the
        // model, the reverse box and the curve to the row's values.
        ActioConfig_Comp back = new ActioConfig_Comp();
        Entry(back, 5, 22).setValueString(packed.ToString());
        Assert.Equal(model, Ui.Find<ComboBox>(back, "cb_HandleRef").SelectedIndex);
        Assert.Equal(reverse, Ui.Find<CheckBox>(back, "cb_Reverse").Checked);
        Assert.Equal(curve, Curve(back));
    }

    [Fact]
    public void StoredCurveReplacesThePresetOnlyWhenWhole()
    {
        ActioConfig_Comp p = new ActioConfig_Comp();
        // By the theory rows, 96 is model 2 without reverse, whose preset starts 0;577. The stored
        // curve below differs from that preset, so the expected string shows which one won.
        Entry(p, 5, 22).setValueString("96");
        SetCurve(p, "0;100;101;600;1200", "2200;2900;3500;3501;4096", "0;0;-100;-100;0", "0;100;100;0;0");
        string stored = "0;100;101;600;1200;2200;2900;3500;3501;4096/0;0;-100;-100;0;0;100;100;0;0";
        Assert.Equal(stored, Curve(p));

        // Three values where five are expected make the stored curve incomplete. The last whole
        // curve stays on the chart, not the preset and not a partial mix.
        Entry(p, 1, 41).setValueString("1;2;3");
        Assert.Equal(stored, Curve(p));
        // A copy of the panel's dictionary with one entry removed and another changed. Refreshing
        // from it must also leave the shown curve alone.
        DicoConf partial = new DicoConf(p._dc);
        partial._entries.RemoveAt(5);
        partial._entries[2].setValueString("0;1;2;3;4");
        p.RefreshControl(partial);
        Assert.Equal(stored, Curve(p));
    }

    [Fact]
    public void UserSpecificPlateausAndOutOfRange()
    {
        ActioConfig_Comp p = new ActioConfig_Comp();
        CheckBox min = Ui.Find<CheckBox>(p, "cb_OORMin"), max = Ui.Find<CheckBox>(p, "cb_OORMax");
        // The out-of-range boxes stay disabled until model 6 is chosen. Model 6 then starts from
        // the same curve as model 0.
        Assert.False(min.Enabled);
        Ui.Find<ComboBox>(p, "cb_HandleRef").SelectedIndex = 6;
        Assert.True(min.Enabled);
        Assert.Equal("0;4;5;550;1280;2190;2820;3999;4000;4096/-100;-100;-100;-100;0;0;100;100;0;0", Curve(p));

        Ui.Find<CheckBox>(p, "cb_Reverse").Checked = true;
        Assert.EndsWith("/100;100;100;100;0;0;-100;-100;0;0", Curve(p));
        // The boxes drive the two outer outputs at each end. When checked, those outputs are 0.
        // When unchecked, they repeat the neighbouring plateau: with reverse, min unchecked gives
        // 100;100 and max unchecked gives -100;-100.
        min.Checked = true;
        Assert.EndsWith("/0;0;100;100;0;0;-100;-100;0;0", Curve(p));
        max.Checked = false;
        Assert.EndsWith("/0;0;100;100;0;0;-100;-100;-100;-100", Curve(p));
        min.Checked = false;
        Assert.EndsWith("/100;100;100;100;0;0;-100;-100;-100;-100", Curve(p));
    }

    [Fact]
    public void BoardVersionTwoChangesBreakpoints()
    {
        ActioConfig_Comp p = new ActioConfig_Comp();
        // Board version 2 moves some breakpoints. For model 0 only the fifth input changes, from
        // 1280 to 799; for model 2 the whole table shifts, with 577 becoming 425.
        p.UpdateVerPCB(2);
        Assert.StartsWith("0;4;5;550;799;2190;", Curve(p));
        Ui.Find<ComboBox>(p, "cb_HandleRef").SelectedIndex = 2;
        Assert.StartsWith("0;425;426;835;836;1801;1802;2230;2231;4096/", Curve(p));
    }

    [Fact]
    public void ToText()
    {
        ActioConfig_Comp p = new ActioConfig_Comp();
        // 224 is model 2 with reverse. The text pads every number to four digits and puts the
        // minus sign before the padding, giving -0100.
        Entry(p, 5, 22).setValueString("224");
        string t = p.ToText();
        Assert.Contains("Control type            : ezAFB", t);
        Assert.Contains("Reverse checked         : Yes", t);
        Assert.Contains("In   : 0000;0577;0578;0987;0988;2286;2287;2715;2716;4096", t);
        Assert.Contains("Out  : 0000;0000;0100;0100;0000;0000;-0100;-0100;0000;0000", t);
    }

    [Fact]
    public void SignedOutputsSurviveTheBytes()
    {
        ActioConfig_Comp p = new ActioConfig_Comp();
        DicoConf dc = p.ControlDicoConf;
        // Round-trips every entry through its byte form. The output entries must still read -100
        // afterwards, both in the entry itself and in the drawn curve.
        foreach (EntryConf ec in dc._entries) ec.setValueByteTab(ec.getValueByteTab());
        Assert.Equal("-100;-100;-100;-100;0", Entry(p, 1, 42).getValueString());
        Assert.EndsWith("/-100;-100;-100;-100;0;0;100;100;0;0", Curve(p));
    }

    [Fact]
    public void DragPoints()
    {
        ActioConfig_Comp p = new ActioConfig_Comp();
        Ui.Find<ComboBox>(p, "cb_HandleRef").SelectedIndex = 6;
        Chart chart = Ui.Find<Chart>(p, "chart1");
        Label volts = Ui.Find<Label>(p, "label4");
        Axis x2 = chart.ChartAreas[0].AxisX2, y = chart.ChartAreas[0].AxisY;
        // Converts an axis value to a pixel. PixelPositionToValue(0) is the value at pixel 0 and
        // the difference to pixel 1 is the value of one pixel, so (v - v0) / step, rounded, gives
        // the pixel.
        Func<Axis, double, int> pixel = (a, v) => (int)Math.Round((v - a.PixelPositionToValue(0)) / (a.PixelPositionToValue(1) - a.PixelPositionToValue(0)));
        // Presses at the point, moves only horizontally to the target and releases, calling the
        // chart's protected handlers by reflection. X goes through the secondary axis AxisX2 and Y
        // stays fixed.
        Action<double, double, double> drag = (fromX, fromY, toX) =>
        {
            Ui.Raise(chart, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, pixel(x2, fromX), pixel(y, fromY), 0));
            Ui.Raise(chart, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, pixel(x2, toX), pixel(y, fromY), 0));
            Ui.Raise(chart, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, pixel(x2, toX), pixel(y, fromY), 0));
        };

        drag(1280, 0, 1000);
        string[] inT = Curve(p).Split('/')[0].Split(';');
        // Rounding to whole pixels can miss the target slightly, which is why the range 990 to
        // 1010 surrounds 1000.
        Assert.InRange(int.Parse(inT[4]), 990, 1010);
        // The label shows the primary X axis value at the release pixel, formatted with two
        // decimals.
        Assert.Equal(chart.ChartAreas[0].AxisX.PixelPositionToValue(pixel(x2, 1000)).ToString("0.00"), volts.Text);

        // a middle point stops one step after its neighbour
        drag(double.Parse(inT[4]), 0, 300);
        // Point 3 sits at 550, so point 4, dragged down to 300, stops at 551.
        Assert.Equal("551", Curve(p).Split(';')[4]);
        // points 1 and 2 move together, below point 3
        drag(4, -100, 600);
        // Dragged to 600, points 1 and 2 end at 548 and 549, one step each below point 3 at 550,
        // which stays where it was.
        Assert.StartsWith("0;548;549;550;551;", Curve(p));
        // points 7 and 8 move together
        drag(4000, 0, 2000);
        // Point 6 sits at 2820, so points 7 and 8, dragged down to 2000, stop at 2821 and 2822.
        Assert.Contains(";2820;2821;2822;4096/", Curve(p));
        // the end points never move
        drag(0, -100, 200);
        drag(4096, 0, 3300);
        Assert.StartsWith("0;548;", Curve(p));
        // The values next to 0 and 4096 show that the end-point drags moved nothing else either.
        Assert.Contains(";2822;4096/", Curve(p));

        // Leaving the chart resets the label to "-".
        Ui.Raise(chart, "OnMouseLeave", EventArgs.Empty);
        Assert.Equal("-", volts.Text);
    }
}
