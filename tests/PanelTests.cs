/*
 * Exercises the button, charge-rotation and option-connector panels on their own. Editing a
 * control updates its entry in ControlDicoConf, changing an entry updates the control, and ToText
 * reports the current choices. Each setting lives at e_RoueSTM index 5 under its own sub-index.
 */
using System.Drawing;
using System.Windows.Forms;
using App_ezConfigS160.Composants;
using braroRia.ezComm;
using braroRia.ezDico;
using Xunit;

// The three small panels' own rules
public class PanelTests
{
    static EntryConf Entry(DicoConf dc, byte ssIdx)
    {
        return dc.getEntryConf(ezDicoPeriph.e_RoueSTM, 5, ssIdx);
    }

    [Fact]
    public void ExtButtonThresholds()
    {
        ExtButton_Comp p = new ExtButton_Comp();
        // The low threshold lo is mirrored in tb_SocRedBatt and checked against the middle
        // threshold mi.
        TextBox lo = Ui.Find<TextBox>(p, "tb_SocLoBatt"), mi = Ui.Find<TextBox>(p, "tb_SocMiBatt");
        mi.Text = "70";
        lo.Text = "30";
        Assert.True(p.isValid());
        Assert.Equal("30", Ui.Find<TextBox>(p, "tb_SocRedBatt").Text);
        // With mi at 70, a low threshold of 31 is still rejected, so 30 is the highest accepted
        // value for lo.
        lo.Text = "31";
        Assert.Equal(Color.Red, lo.ForeColor);
        Assert.False(p.isValid());

        // the low threshold is pulled to 10 below the middle one
        lo.Text = "30";
        mi.Text = "35";
        // 35 - 10 = 25, so the low threshold drops from 30 to 25.
        Assert.Equal("25", lo.Text);
        mi.Text = "30";
        lo.Text = "10";
        Assert.Equal(Color.Black, mi.ForeColor);
        Assert.True(p.isValid());
        // 29 is rejected although 29 - 10 stays above lo = 10, so the middle threshold has its own
        // floor of 30.
        mi.Text = "29";
        Assert.Equal(Color.Red, mi.ForeColor);
        Assert.False(p.isValid());
        mi.Text = "x";
        // Non-numeric text makes the panel invalid.
        Assert.False(p.isValid());
    }

    [Fact]
    public void ExtButtonToAndFromEntries()
    {
        ExtButton_Comp p = new ExtButton_Comp();
        Ui.Find<ComboBox>(p, "cb_BpType").SelectedIndex = 1;
        Ui.Find<RadioButton>(p, "rb_LedStatusExt").Checked = true;
        Ui.Find<TextBox>(p, "tb_SocMiBatt").Text = "65";
        Ui.Find<TextBox>(p, "tb_SocLoBatt").Text = "15";
        // Button type index 1 maps to False at 31, status LED to True at 23, the low threshold to
        // 12 and the middle threshold to 14.
        DicoConf dc = p.ControlDicoConf;
        Assert.Equal("False", Entry(dc, 31).getValueString());
        Assert.Equal("True", Entry(dc, 23).getValueString());
        Assert.Equal("15", Entry(dc, 12).getValueString());
        Assert.Equal("65", Entry(dc, 14).getValueString());
        Assert.Contains("Status information", p.ToText());

        Entry(dc, 31).setValueString("True");
        Entry(dc, 23).setValueString("False");
        // An unreadable low threshold shows as 30 in its box.
        Entry(dc, 12).setValueString("x");
        Assert.Equal(0, Ui.Find<ComboBox>(p, "cb_BpType").SelectedIndex);
        Assert.True(Ui.Find<RadioButton>(p, "rb_LedBattExt").Checked);
        Assert.Equal("30", Ui.Find<TextBox>(p, "tb_SocLoBatt").Text);
        // Button type index 0 is labelled as the impulse button.
        Assert.Contains("On/Off Button type      : Impulse button", p.ToText());

        // a loaded low threshold is checked against the loaded middle one (65), not the shown 30
        Ui.Find<TextBox>(p, "tb_SocMiBatt").Text = "30";
        Entry(dc, 12).setValueString("25");
        Assert.Equal("25", Ui.Find<TextBox>(p, "tb_SocLoBatt").Text);
    }

    [Fact]
    public void ChargeRotationAndOptionConnector()
    {
        ChargeRotationConfig_Comp charge = new ChargeRotationConfig_Comp();
        RadioButton off = Ui.Find<RadioButton>(charge, "radioButton_ChaPlugWheelOFF");
        Assert.Contains("Allowed", charge.ToText());
        off.Checked = true;
        Assert.Equal("False", Entry(charge.ControlDicoConf, 39).getValueString());
        Assert.Contains("Inhibed", charge.ToText());
        // An unreadable boolean at sub-index 39 unchecks OFF.
        Entry(charge._dc, 39).setValueString("?");
        Assert.False(off.Checked);
        off.Checked = true;
        // An empty DicoConf resets the panel to rotation allowed, so rotationChargePlug becomes
        // true and OFF is cleared.
        charge.RefreshControl(new DicoConf());
        Assert.True(charge.rotationChargePlug);
        Assert.False(off.Checked);

        OptionConnConfig_Comp option = new OptionConnConfig_Comp();
        CheckBox ext = Ui.Find<CheckBox>(option, "cb_ExtDisch");
        ext.Checked = true;
        Assert.Equal("True", Entry(option.ControlDicoConf, 24).getValueString());
        Assert.Contains("External 24V            : Activated", option.ToText());
        Entry(option._dc, 24).setValueString("?");
        Assert.False(ext.Checked);
        ext.Checked = true;
        // An empty DicoConf clears the external discharge box, and the text then reports Not
        // Activated.
        option.RefreshControl(new DicoConf());
        Assert.False(ext.Checked);
        Assert.Contains("Not Activated", option.ToText());
    }
}
