/*
 * Drives MainForm through its named controls against a Device opened for each test. The tests
 * cover a read that fills the panels, a write that lands in the device flash, and failures that
 * leave both the device and the form unchanged. Ui.Find locates controls by name, and PerformClick
 * runs the buttons' own handlers. Each using block disposes both the Device and the form at the
 * end.
 */
using System.Windows.Forms;
using App_ezConfigS160;
using App_ezConfigS160.Composants;
using Xunit;

// The main window as the program shows it, against the device stand-in
public class MainFormTests
{
    /// <summary>
    /// Showing the form runs its startup code, which already fills cb_Port; the read test relies on
    /// this because it clicks Read without choosing a port.
    /// </summary>
    static MainForm Show()
    {
        MainForm f = new MainForm();
        f.Show();
        return f;
    }

    [Fact]
    public void ReadShowsTheDeviceValues()
    {
        using (Device d = new Device())
        using (MainForm f = Show())
        {
            Assert.Equal(d.Port, Ui.Find<ComboBox>(f, "cb_Port").Text);
            Ui.Find<Button>(f, "bt_Read").PerformClick();
            Assert.Contains("1;2;3;4;5;6;7;8, soft index 7", Ui.Find<Label>(f, "lbl_Status").Text);

            ActioConfig_Comp actio = Ui.Find<ActioConfig_Comp>(f, "actioConfig_Comp");
            int[] inT, outT;
            Ui.Find<ActioConfigCurve_Comp>(actio, "actioConfigCurve_Comp1").getActiotransfert(out inT, out outT);
            Assert.Equal("User specific", Ui.Find<ComboBox>(actio, "cb_HandleRef").Text);
            // The curve has ten points, and inT and outT pair up by index.
            Assert.Equal(new[] { 0, 100, 101, 600, 1200, 2200, 2900, 3500, 3501, 4096 }, inT);
            Assert.Equal(new[] { 0, 0, -100, -100, 0, 0, 100, 100, 0, 0 }, outT);
            Assert.Equal(1, Ui.Find<ComboBox>(f, "cb_BpType").SelectedIndex);
            Assert.True(Ui.Find<RadioButton>(f, "rb_LedBattExt").Checked);
            Assert.Equal("20", Ui.Find<TextBox>(f, "tb_SocLoBatt").Text);
            Assert.Equal("60", Ui.Find<TextBox>(f, "tb_SocMiBatt").Text);
            Assert.True(Ui.Find<RadioButton>(f, "radioButton_ChaPlugWheelOFF").Checked);
            Assert.True(Ui.Find<CheckBox>(f, "cb_ExtDisch").Checked);
            Assert.Contains("External 24V            : Activated", Ui.Find<TextBox>(f, "tb_Text").Text);

            // board version 2
            Ui.Find<ComboBox>(actio, "cb_HandleRef").SelectedIndex = 0;
            // After switching to handle reference 0, the text export writes each point as four
            // zero-padded digits, and the fifth point becomes 0799 instead of the 1200 that was
            // read.
            Assert.Contains("0000;0004;0005;0550;0799;", actio.ToText());
        }
    }

    [Fact]
    public void WriteSavesThePanelsInTheDevice()
    {
        using (Device d = new Device())
        using (MainForm f = Show())
        {
            Ui.Find<ComboBox>(f, "cb_HandleRef").SelectedIndex = 2;
            Ui.Find<TextBox>(f, "tb_SocMiBatt").Text = "45";
            Ui.Find<ComboBox>(f, "cb_BpType").SelectedIndex = 0;
            Ui.Find<RadioButton>(f, "radioButton_ChaPlugWheelON").Checked = true;
            Ui.Find<CheckBox>(f, "cb_ExtDisch").Checked = false;
            Ui.Find<Button>(f, "bt_Write").PerformClick();
            // All twelve entries written are confirmed by the device before the flash is checked.
            Assert.Contains("12 of 12 entries confirmed", Ui.Find<Label>(f, "lbl_Status").Text);

            // Flash keys are "peripheral index sub-index", and values are hex bytes.
            var flash = d.Flash();
            Assert.Equal("60", flash["e_RoueSTM 5 22"]);
            // Handle reference 2 stores five little-endian points: 0, 0x0241 = 577, 578, 0x03DB =
            // 987 and 988.
            Assert.Equal("000041024202DB03DC03", flash["e_RoueSTM 1 40"]);
            // The middle threshold 45 is stored as 0x2D at sub-index 14.
            Assert.Equal("2D", flash["e_RoueSTM 5 14"]);
            // Button type index 0 is stored as 01 at sub-index 31.
            Assert.Equal("01", flash["e_RoueSTM 5 31"]);
            Assert.Equal("01", flash["e_RoueSTM 5 39"]);
            // The unchecked external discharge box writes 00 at sub-index 24.
            Assert.Equal("00", flash["e_RoueSTM 5 24"]);
        }
    }

    [Fact]
    public void NothingSentOrReadOnFailures()
    {
        using (Device d = new Device())
        using (MainForm f = Show())
        {
            // A middle threshold of 80 breaks a rule of the button panel. The write is refused
            // with a status that names the panel, and the flash keeps 3C, which is 60.
            Ui.Find<TextBox>(f, "tb_SocMiBatt").Text = "80";
            Ui.Find<Button>(f, "bt_Write").PerformClick();
            Assert.Contains("Button and display", Ui.Find<Label>(f, "lbl_Status").Text);
            Assert.Equal("3C", d.Flash()["e_RoueSTM 5 14"]);
        }
        // This device does not answer. The read reports "No answer" and leaves the panels and the
        // summary text as they were, so tb_SocLoBatt keeps 30.
        using (Device d = new Device(false, false))
        using (MainForm f = Show())
        {
            string text = Ui.Find<TextBox>(f, "tb_Text").Text;
            Ui.Find<ComboBox>(f, "cb_Port").Text = d.Port;
            Ui.Find<Button>(f, "bt_Read").PerformClick();
            Assert.StartsWith("No answer", Ui.Find<Label>(f, "lbl_Status").Text);
            Assert.Equal("30", Ui.Find<TextBox>(f, "tb_SocLoBatt").Text);
            Assert.Equal(text, Ui.Find<TextBox>(f, "tb_Text").Text);

            // A port name that does not exist fails at opening, before any request is sent.
            Ui.Find<ComboBox>(f, "cb_Port").Text = d.Port + ".missing";
            Ui.Find<Button>(f, "bt_Read").PerformClick();
            Assert.StartsWith("Cannot open port", Ui.Find<Label>(f, "lbl_Status").Text);
        }
    }
}
