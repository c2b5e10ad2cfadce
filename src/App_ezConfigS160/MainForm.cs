using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Reflection;
using System.Windows.Forms;
using braroRia.ezComm;
using braroRia.ezDico;
using App_ezConfigS160.Composants;

namespace App_ezConfigS160
{
    /// <summary>
    /// Fenetre principale : lit et ecrit la configuration de la roue au travers des quatre panneaux.
    /// </summary>
    public class MainForm : Form
    {
        private DicoDesc dicoDesc;
        private ezBox box;

        private Label label1;
        private ComboBox cb_Port;
        private Button bt_Read;
        private Button bt_Write;
        private Label lbl_Status;
        private TextBox tb_Text;
        private ActioConfig_Comp actioConfig_Comp;
        private ExtButton_Comp extButton_Comp;
        private ChargeRotationConfig_Comp chargeRotationConfig_Comp;
        private OptionConnConfig_Comp optionConnConfig_Comp;

        public MainForm()
        {
            InitializeComponent();

            // Dictionnaire des descripteurs livre avec l'application
            dicoDesc = new DicoDesc(Assembly.GetExecutingAssembly().GetManifestResourceStream("App_ezConfigS160.DicoDesc.xml"));
            box = new ezBox(dicoDesc);

            List<string> ports;
            ezBox.SearchUsbBoxPort(out ports);
            cb_Port.Items.AddRange(ports.ToArray());
            if (ports.Count > 0) cb_Port.SelectedIndex = 0;

            ShowText();
        }

        private void ShowText()
        {
            tb_Text.Text = actioConfig_Comp.ToText() + extButton_Comp.ToText() + chargeRotationConfig_Comp.ToText() + optionConnConfig_Comp.ToText();
        }

        /// <summary>
        /// Ouvre le port choisi et cherche le produit ; null, avec un message, si rien ne repond.
        /// </summary>
        private SerialPort OpenBox(out string id)
        {
            id = string.Empty;
            SerialPort sp = ezBox.initPort(cb_Port.Text);
            try
            {
                sp.Open();
            }
            catch (Exception)
            {
                lbl_Status.Text = "Cannot open port '" + cb_Port.Text + "'";
                return null;
            }

            id = box.SearchCommType(sp);
            if (id == string.Empty)
            {
                sp.Close();
                lbl_Status.Text = "No answer on " + cb_Port.Text;
                return null;
            }
            return sp;
        }

        private void bt_Read_Click(object sender, EventArgs e)
        {
            string id;
            SerialPort sp = OpenBox(out id);
            if (sp == null) return;

            // La version de carte avant les lectures : elle redessine la courbe predefinie
            EntryConf ver = box.getEntryConfig(dicoDesc.entries.Find(ed => ed._name == "verPCB"), sp);
            UInt16 verPcb;
            if (ver != null && UInt16.TryParse(ver.getValueString(), out verPcb)) actioConfig_Comp.UpdateVerPCB(verPcb);

            // Chaque EntryConf mise a jour rafraichit son panneau
            box.MajConfig(sp, actioConfig_Comp._dc);
            box.MajConfig(sp, extButton_Comp._dc);
            box.MajConfig(sp, chargeRotationConfig_Comp._dc);
            box.MajConfig(sp, optionConnConfig_Comp._dc);
            sp.Close();

            lbl_Status.Text = "Read from device " + id + ", soft index " + box.indiceSoft;
            ShowText();
        }

        private void bt_Write_Click(object sender, EventArgs e)
        {
            string invalid = null;
            if (!actioConfig_Comp.isValid()) invalid = "Hand control";
            else if (!extButton_Comp.isValid()) invalid = "Button and display";
            else if (!chargeRotationConfig_Comp.isValid()) invalid = "Charger";
            else if (!optionConnConfig_Comp.isValid()) invalid = "Option connector";
            if (invalid != null)
            {
                lbl_Status.Text = "Invalid values in " + invalid + ": nothing written";
                return;
            }

            string id;
            SerialPort sp = OpenBox(out id);
            if (sp == null) return;

            DicoConf[] confs = { actioConfig_Comp.ControlDicoConf, extButton_Comp.ControlDicoConf, chargeRotationConfig_Comp.ControlDicoConf, optionConnConfig_Comp.ControlDicoConf };
            int count = 0, confirmed = 0;
            foreach (DicoConf dc in confs)
            {
                count += dc._entries.Count;
                confirmed += box.setConfig(sp, dc);
            }
            box.saveUserFlash(sp);
            sp.Close();

            lbl_Status.Text = "Written to device " + id + ": " + confirmed + " of " + count + " entries confirmed";
            ShowText();
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.cb_Port = new ComboBox();
            this.bt_Read = new Button();
            this.bt_Write = new Button();
            this.lbl_Status = new Label();
            this.tb_Text = new TextBox();
            this.actioConfig_Comp = new ActioConfig_Comp();
            this.extButton_Comp = new ExtButton_Comp();
            this.chargeRotationConfig_Comp = new ChargeRotationConfig_Comp();
            this.optionConnConfig_Comp = new OptionConnConfig_Comp();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 15);
            this.label1.Name = "label1";
            this.label1.Text = "Port :";
            // 
            // cb_Port
            // 
            this.cb_Port.Location = new System.Drawing.Point(50, 12);
            this.cb_Port.Name = "cb_Port";
            this.cb_Port.Size = new System.Drawing.Size(250, 21);
            this.cb_Port.TabIndex = 0;
            // 
            // bt_Read
            // 
            this.bt_Read.Location = new System.Drawing.Point(310, 10);
            this.bt_Read.Name = "bt_Read";
            this.bt_Read.Size = new System.Drawing.Size(75, 23);
            this.bt_Read.TabIndex = 1;
            this.bt_Read.Text = "Read";
            this.bt_Read.Click += new EventHandler(this.bt_Read_Click);
            // 
            // bt_Write
            // 
            this.bt_Write.Location = new System.Drawing.Point(391, 10);
            this.bt_Write.Name = "bt_Write";
            this.bt_Write.Size = new System.Drawing.Size(75, 23);
            this.bt_Write.TabIndex = 2;
            this.bt_Write.Text = "Write";
            this.bt_Write.Click += new EventHandler(this.bt_Write_Click);
            // 
            // panneaux
            // 
            this.actioConfig_Comp.Location = new System.Drawing.Point(6, 45);
            this.actioConfig_Comp.Name = "actioConfig_Comp";
            this.extButton_Comp.Location = new System.Drawing.Point(360, 45);
            this.extButton_Comp.Name = "extButton_Comp";
            this.chargeRotationConfig_Comp.Location = new System.Drawing.Point(360, 270);
            this.chargeRotationConfig_Comp.Name = "chargeRotationConfig_Comp";
            this.optionConnConfig_Comp.Location = new System.Drawing.Point(360, 385);
            this.optionConnConfig_Comp.Name = "optionConnConfig_Comp";
            // 
            // tb_Text
            // 
            this.tb_Text.Location = new System.Drawing.Point(670, 45);
            this.tb_Text.Multiline = true;
            this.tb_Text.Name = "tb_Text";
            this.tb_Text.ReadOnly = true;
            this.tb_Text.ScrollBars = ScrollBars.Vertical;
            this.tb_Text.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 8.25F);
            this.tb_Text.Size = new System.Drawing.Size(440, 427);
            // 
            // lbl_Status
            // 
            this.lbl_Status.Location = new System.Drawing.Point(9, 482);
            this.lbl_Status.Name = "lbl_Status";
            this.lbl_Status.Size = new System.Drawing.Size(1100, 20);
            this.lbl_Status.Text = "Choose the port, then Read";
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(1120, 510);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cb_Port);
            this.Controls.Add(this.bt_Read);
            this.Controls.Add(this.bt_Write);
            this.Controls.Add(this.actioConfig_Comp);
            this.Controls.Add(this.extButton_Comp);
            this.Controls.Add(this.chargeRotationConfig_Comp);
            this.Controls.Add(this.optionConnConfig_Comp);
            this.Controls.Add(this.tb_Text);
            this.Controls.Add(this.lbl_Status);
            this.Name = "MainForm";
            this.Text = "ezConfig S160";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
