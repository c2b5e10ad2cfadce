/*
 * A Windows Forms control that edits four settings under e_RoueSTM, group 5. Entry 31 is the
 * button type (combo index 0 means true). Entry 23 is the display mode (status radio means true).
 * Entries 12 and 14 are the low and middle battery thresholds in percent. As in the sibling
 * controls, RefreshControl fills the widgets from a dictionary, and ToDicoConf writes them back
 * into the private _dc while ForbidRefreshEvent mutes the entries' change events. The threshold
 * boxes accept only digits and turn red when out of range. Their TextChanged handlers call
 * forceSocChangeDelta, which keeps low at least MinDeltaSoc below middle, and the low value is
 * mirrored into a disabled red-threshold box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using braroRia.ezDico;

namespace App_ezConfigS160.Composants {

	public class ExtButton_Comp : UserControl {
		/// <summary>
		/// The low threshold range is 10 to 30 and the middle range is 30 to 70, both inclusive.
		/// isValid and the red colouring use these bounds.
		/// </summary>
		const int SocLo_MinValue = 10;
		const int SocLo_MaxValue = 30;
		const int SocMi_MinValue = 30;
		const int SocMi_MaxValue = 70;
		/// <summary>
		/// This is the required gap between low and middle. The defaults come from it: low is
		/// 10+10*2 = 30 and middle is 70-10*2 = 50.
		/// </summary>
		const int MinDeltaSoc = 10;

		private bool ForbidRefreshEvent = false;

		/*-- Dictionnaire associé à ce composant --*/
		public braroRia.ezDico.DicoConf _dc;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ComboBox cb_BpType;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.RadioButton rb_LedStatusExt;
		private System.Windows.Forms.RadioButton rb_LedBattExt;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox tb_SocMiBatt;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox tb_SocLoBatt;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox tb_SocRedBatt;
		private System.Windows.Forms.Label label9;

		public braroRia.ezDico.DicoConf ControlDicoConf {
			get {
				return ToDicoConf();
			}
			protected set {
				RefreshControl(value);
			}
		}
		
		public ExtButton_Comp() {
			InitializeComponent();

			// Index 0 is "Impulse button", which ToDicoConf stores as true.
			cb_BpType.SelectedIndex = 0;
			// Low is set before middle. While middle still holds the designer's "100",
			// forceSocChangeDelta sees 30 ≤ 90 and keeps it, and after middle becomes 50 the check
			// 30 ≤ 40 still holds.
			tb_SocLoBatt.Text = "30";
			tb_SocMiBatt.Text = "50";
			
			_dc = new braroRia.ezDico.DicoConf();
			// The defaults are true for entries 31 and 23, 30 for 12 and 50 for 14. RefreshControl
			// uses the same fallbacks when an entry is missing or unparsable.
			EntryConf entry = new EntryConf(new braroRia.ezDico.EntryDesc( braroRia.ezComm.ezDicoPeriph.e_RoueSTM, 5, 31, 1, braroRia.ezDico.EntryType.e_Bool, 1));
			entry.setValueString(true.ToString());
			entry.OnValueChange += ec_OnValueChange;
			_dc.addEntryConf(entry);

			entry = new EntryConf(new braroRia.ezDico.EntryDesc( braroRia.ezComm.ezDicoPeriph.e_RoueSTM, 5, 23, 1, braroRia.ezDico.EntryType.e_Bool, 1));
			entry.setValueString(true.ToString());
			entry.OnValueChange += ec_OnValueChange;
			_dc.addEntryConf(entry);

			entry = new EntryConf(new braroRia.ezDico.EntryDesc( braroRia.ezComm.ezDicoPeriph.e_RoueSTM, 5, 12, 1, braroRia.ezDico.EntryType.e_UInt16, 1));
			entry.setValueString((SocLo_MinValue+MinDeltaSoc*2).ToString());
			entry.OnValueChange += ec_OnValueChange;
			_dc.addEntryConf(entry);

			entry = new EntryConf(new braroRia.ezDico.EntryDesc( braroRia.ezComm.ezDicoPeriph.e_RoueSTM, 5, 14, 1, braroRia.ezDico.EntryType.e_UInt16, 1));
			entry.setValueString((SocMi_MaxValue-MinDeltaSoc * 2).ToString());
			entry.OnValueChange += ec_OnValueChange;
			_dc.addEntryConf(entry);
			
		}

		/**
		 * Rafraichissement du controle à partir d'un dictionnaire fourni. Si aucun dictionnaire
		 * fourni alors on rafraichi avec notre dico interne.
		 */
		public void RefreshControl(braroRia.ezDico.DicoConf dc = null) {
			if(dc == null)
				dc = _dc;
			
			EntryConf e;
			e = dc.getEntryConf(braroRia.ezComm.ezDicoPeriph.e_RoueSTM, 5, 31);
			bool ExtBpType;
			// A missing entry or unparsable text falls back to true, which selects "Impulse
			// button".
			if(e == null || bool.TryParse(e.getValueString(), out ExtBpType) == false){
				ExtBpType = true;
			}

			/*
			 * Configuration Display
			 */
    		e = dc.getEntryConf(braroRia.ezComm.ezDicoPeriph.e_RoueSTM, 5, 23);
			bool ExtLedDisplay;
			if(e == null || bool.TryParse(e.getValueString(), out ExtLedDisplay) == false){
				ExtLedDisplay = true;
			}

			e = dc.getEntryConf(braroRia.ezComm.ezDicoPeriph.e_RoueSTM, 5, 12);
			ushort ExtSocLoBat;
			// ushort.TryParse rejects empty text, negatives and anything above 65535. Each of
			// these gives the defaults 30 or 50.
			if(e == null || ushort.TryParse(e.getValueString(), out ExtSocLoBat) == false){
				ExtSocLoBat = SocLo_MinValue+MinDeltaSoc*2;
			}

			e = dc.getEntryConf(braroRia.ezComm.ezDicoPeriph.e_RoueSTM, 5, 14);
			ushort ExtSocMiBat;
			if(e == null || ushort.TryParse(e.getValueString(), out ExtSocMiBat) == false){
				ExtSocMiBat = SocMi_MaxValue-MinDeltaSoc*2;
			}

			if(ExtBpType == true)
				cb_BpType.SelectedIndex = 0;
			else
				cb_BpType.SelectedIndex = 1;
			
			if(ExtLedDisplay == true)
				rb_LedStatusExt.Checked = true;
			else
				rb_LedBattExt.Checked = true;

			// Middle first, so the low one is checked against the loaded middle, not the old one.
			tb_SocMiBatt.Text = ExtSocMiBat.ToString();
			// Assigning this fires tb_SocLoBatt_TextChanged, which can lower the value. For
			// example, with middle 50 a loaded low of 45 exceeds 40 and is rewritten as "40".
			tb_SocLoBatt.Text = ExtSocLoBat.ToString();
			
		}

		public braroRia.ezDico.DicoConf ToDicoConf() {
			ForbidRefreshEvent = true;

			/*
			 * Configuration Button
			 */
			EntryConf e;

			e = _dc.getEntryConf(braroRia.ezComm.ezDicoPeriph.e_RoueSTM, 5, 31);
			if(cb_BpType.SelectedIndex == 0)
				e.setValueString(true.ToString());
			else
				e.setValueString(false.ToString());

			e = _dc.getEntryConf(braroRia.ezComm.ezDicoPeriph.e_RoueSTM, 5, 23);
			if(rb_LedStatusExt.Checked == true)
				e.setValueString(true.ToString());
			else
				e.setValueString(false.ToString());
			
			// The box text goes in unchanged. Range checking happens only in isValid.
			e = _dc.getEntryConf(braroRia.ezComm.ezDicoPeriph.e_RoueSTM, 5, 12);
			e.setValueString(tb_SocLoBatt.Text);

			e = _dc.getEntryConf(braroRia.ezComm.ezDicoPeriph.e_RoueSTM, 5, 14);
			e.setValueString(tb_SocMiBatt.Text);

			ForbidRefreshEvent = false;

			return _dc;
		}
		
		public bool isValid(){
			/*
			 * La configuration Display ne peut etre activée si la configuration
			 * des seuils n'est pas validée.
			 * A noter que les seuils débordent sur leur plage.
			 */
			double soclo;
			double socmi;
			// Empty text fails TryParse, so a cleared box makes the configuration invalid.
			if(double.TryParse(tb_SocLoBatt.Text, out soclo)==false || double.TryParse(tb_SocMiBatt.Text, out socmi)==false)
				return false;
			
			// The bounds are inclusive: low 30 passes and 31 fails, and middle 70 passes and 71
			// fails. The gap between the two is not tested here.
			if(soclo>SocLo_MaxValue || soclo<SocLo_MinValue || socmi>SocMi_MaxValue || socmi<SocMi_MinValue)
				return false;
			
			return true;
		}

		public string ToText() {
			string t = "";
			t += " IHM Configuration" + Environment.NewLine;
			t += " *****************" + Environment.NewLine;
			// cb_BpType.Text is the label of the selected item, for example "Bistable button".
			t += "    On/Off Button type      : " +cb_BpType.Text + Environment.NewLine;
			if(rb_LedStatusExt.Checked == true)
				t += "    Display configuration   : Status information" + Environment.NewLine;
			else
				t += "    Display configuration   : Battery information" + Environment.NewLine;
			
			t += Environment.NewLine;
			
			return t;
		}

		private void ec_OnValueChange(object sender, EventArgs arg){
			if(ForbidRefreshEvent == false)
				RefreshControl();
		}

		/// <summary>
		/// Marking every key as handled means the selection can only change through the drop-down
		/// list.
		/// </summary>
		private void cb_BpType_KeyPress(object sender, KeyPressEventArgs e) {
			/*
			 * blocage du controle : Uniquement par menu
			 */
			e.Handled = true;
		}

		private void tb_Soc_KeyPress(object sender, KeyPressEventArgs e) {
			// Backspace passes so it keeps its editing effect. Any other non-digit is discarded.
			if(e.KeyChar == '\b')
				return;
			
			if(char.IsDigit(e.KeyChar) == false){
				e.Handled = true;
				return;
			}
		}

		private void tb_SocMiBatt_TextChanged(object sender, EventArgs e) {
			/*
			 * Verification seuil valide.
			 */
			double soc;
			// The range is inclusive, 30 to 70. Non-numeric or empty text is painted red.
			if( double.TryParse(tb_SocMiBatt.Text, out soc) == false || soc>SocMi_MaxValue || soc<SocMi_MinValue)
				tb_SocMiBatt.ForeColor = System.Drawing.Color.Red;
			else
				tb_SocMiBatt.ForeColor = System.Drawing.Color.Black;
			
			// This runs after every middle edit, so lowering middle can pull low down with it.
			forceSocChangeDelta();
		}

		private void tb_SocLoBatt_TextChanged(object sender, EventArgs e) {
			double soc;
			if( double.TryParse(tb_SocLoBatt.Text, out soc) == false || soc>SocLo_MaxValue || soc<SocLo_MinValue)
				tb_SocLoBatt.ForeColor = System.Drawing.Color.Red;
			else
				tb_SocLoBatt.ForeColor = System.Drawing.Color.Black;
			
			forceSocChangeDelta();

			// Copies the low value into the disabled red-threshold box, so the red and orange
			// limits show the same number.
			tb_SocRedBatt.Text = tb_SocLoBatt.Text;
		}

		/**
		 * forcage valeurs atteignables
		 */
		private void forceSocChangeDelta(){
			double soclo;
			if( double.TryParse(tb_SocLoBatt.Text, out soclo) == false)
				return;
			
			// So does a middle one below its range, as while it is retyped digit by digit.
			double socmi;
			if( double.TryParse(tb_SocMiBatt.Text, out socmi) == false || socmi < SocMi_MinValue)
				return;

			
			// For example, with middle 35 a low of 30 exceeds 25 and is replaced by "25". That
			// write re-enters tb_SocLoBatt_TextChanged, which calls this method again and finds 25
			// within the gap.
			if(soclo > (socmi-MinDeltaSoc))
				tb_SocLoBatt.Text = Math.Max(0, (socmi-MinDeltaSoc)).ToString() ;
		}

		protected override void Dispose(bool disposing) {
			if(disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// The middle box starts as "100" until the constructor sets it. tb_SocRedBatt is disabled,
		/// but its TextChanged is wired to tb_SocLoBatt_TextChanged.
		/// </summary>
		private void InitializeComponent() {
			this.cb_BpType = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.rb_LedStatusExt = new System.Windows.Forms.RadioButton();
			this.rb_LedBattExt = new System.Windows.Forms.RadioButton();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.tb_SocMiBatt = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.tb_SocLoBatt = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.tb_SocRedBatt = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// cb_BpType
			// 
			this.cb_BpType.FormattingEnabled = true;
			this.cb_BpType.Items.AddRange(new object[] {
				"Impulse button",
				"Bistable button"});
			this.cb_BpType.Location = new System.Drawing.Point(57, 32);
			this.cb_BpType.Name = "cb_BpType";
			this.cb_BpType.Size = new System.Drawing.Size(157, 21);
			this.cb_BpType.TabIndex = 0;
			this.cb_BpType.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cb_BpType_KeyPress);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(36, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(106, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "On/Off button Type :";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(36, 56);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(111, 13);
			this.label2.TabIndex = 1;
			this.label2.Text = "Display configuration :";
			// 
			// rb_LedStatusExt
			// 
			this.rb_LedStatusExt.AutoSize = true;
			this.rb_LedStatusExt.Location = new System.Drawing.Point(57, 72);
			this.rb_LedStatusExt.Name = "rb_LedStatusExt";
			this.rb_LedStatusExt.Size = new System.Drawing.Size(131, 17);
			this.rb_LedStatusExt.TabIndex = 2;
			this.rb_LedStatusExt.Text = "Use Status information";
			this.rb_LedStatusExt.UseVisualStyleBackColor = true;
			// 
			// rb_LedBattExt
			// 
			this.rb_LedBattExt.AutoSize = true;
			this.rb_LedBattExt.Checked = true;
			this.rb_LedBattExt.Location = new System.Drawing.Point(57, 95);
			this.rb_LedBattExt.Name = "rb_LedBattExt";
			this.rb_LedBattExt.Size = new System.Drawing.Size(134, 17);
			this.rb_LedBattExt.TabIndex = 2;
			this.rb_LedBattExt.TabStop = true;
			this.rb_LedBattExt.Text = "Use Battery information";
			this.rb_LedBattExt.UseVisualStyleBackColor = true;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(36, 115);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(150, 13);
			this.label3.TabIndex = 3;
			this.label3.Text = "Battery display / charge level :";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(54, 134);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(105, 13);
			this.label4.TabIndex = 3;
			this.label4.Text = "Green light when   > ";
			// 
			// tb_SocMiBatt
			// 
			this.tb_SocMiBatt.Location = new System.Drawing.Point(163, 131);
			this.tb_SocMiBatt.Name = "tb_SocMiBatt";
			this.tb_SocMiBatt.Size = new System.Drawing.Size(37, 20);
			this.tb_SocMiBatt.TabIndex = 4;
			this.tb_SocMiBatt.Text = "100";
			this.tb_SocMiBatt.TextChanged += new System.EventHandler(this.tb_SocMiBatt_TextChanged);
			this.tb_SocMiBatt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tb_Soc_KeyPress);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(54, 156);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(108, 13);
			this.label5.TabIndex = 3;
			this.label5.Text = "Orange light  when > ";
			// 
			// tb_SocLoBatt
			// 
			this.tb_SocLoBatt.Location = new System.Drawing.Point(162, 153);
			this.tb_SocLoBatt.Name = "tb_SocLoBatt";
			this.tb_SocLoBatt.Size = new System.Drawing.Size(38, 20);
			this.tb_SocLoBatt.TabIndex = 4;
			this.tb_SocLoBatt.TextChanged += new System.EventHandler(this.tb_SocLoBatt_TextChanged);
			this.tb_SocLoBatt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tb_Soc_KeyPress);
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(206, 134);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(15, 13);
			this.label6.TabIndex = 3;
			this.label6.Text = "%";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(206, 156);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(15, 13);
			this.label7.TabIndex = 3;
			this.label7.Text = "%";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(54, 178);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(87, 13);
			this.label8.TabIndex = 3;
			this.label8.Text = "Red light when <";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.tb_SocRedBatt);
			this.groupBox1.Controls.Add(this.tb_SocLoBatt);
			this.groupBox1.Controls.Add(this.tb_SocMiBatt);
			this.groupBox1.Controls.Add(this.label9);
			this.groupBox1.Controls.Add(this.label7);
			this.groupBox1.Controls.Add(this.label6);
			this.groupBox1.Controls.Add(this.label8);
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.rb_LedBattExt);
			this.groupBox1.Controls.Add(this.rb_LedStatusExt);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.cb_BpType);
			this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(234, 205);
			this.groupBox1.TabIndex = 5;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Button and display";
			// 
			// tb_SocRedBatt
			// 
			this.tb_SocRedBatt.Enabled = false;
			this.tb_SocRedBatt.Location = new System.Drawing.Point(162, 175);
			this.tb_SocRedBatt.Name = "tb_SocRedBatt";
			this.tb_SocRedBatt.Size = new System.Drawing.Size(38, 20);
			this.tb_SocRedBatt.TabIndex = 4;
			this.tb_SocRedBatt.TextChanged += new System.EventHandler(this.tb_SocLoBatt_TextChanged);
			this.tb_SocRedBatt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tb_Soc_KeyPress);
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(206, 178);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(15, 13);
			this.label9.TabIndex = 3;
			this.label9.Text = "%";
			// 
			// ExtButton_Comp
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox1);
			this.Name = "ExtButton_Comp";
			this.Size = new System.Drawing.Size(245, 211);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
