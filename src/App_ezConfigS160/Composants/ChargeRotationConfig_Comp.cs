/*
 * A Windows Forms control that edits one boolean setting, the entry (e_RoueSTM, 5, 39), through
 * two radio buttons. The constructor builds a private dictionary holding that entry set to true,
 * subscribes to the entry's change event and paints the buttons from it. RefreshControl copies a
 * dictionary's value into the buttons. ToDicoConf writes the buttons back into the private entry
 * while a flag keeps the change event from triggering a refresh. ControlDicoConf reads through
 * ToDicoConf and writes through RefreshControl.
 */
using System;
using System.Windows.Forms;
using braroRia.ezDico;

namespace App_ezConfigS160.Composants {
	public class ChargeRotationConfig_Comp : UserControl {

		/// <summary>
		/// While true, ec_OnValueChange skips RefreshControl. ToDicoConf raises it around its write
		/// so the entry's change event cannot repaint the buttons halfway through.
		/// </summary>
		private bool ForbidRefreshEvent = false;

		/*-- Dictionnaire associé à ce composant --*/
		public braroRia.ezDico.DicoConf _dc;

		/// <summary>
		/// Holds the last value shown or read from the buttons. It is reset on every refresh and
		/// every ToDicoConf call.
		/// </summary>
		public bool rotationChargePlug;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.RadioButton radioButton_ChaPlugWheelOFF;
		private System.Windows.Forms.RadioButton radioButton_ChaPlugWheelON;
		private System.Windows.Forms.GroupBox groupBox_ChargePlugged;
		private System.Windows.Forms.GroupBox groupBox1;

		/// <summary>
		/// Reading copies the button state into _dc and returns that same instance. Setting only
		/// repaints the buttons from the given dictionary and does not copy it into _dc.
		/// </summary>
		public braroRia.ezDico.DicoConf ControlDicoConf {
			get {
				return ToDicoConf();
			}
			protected set {
				RefreshControl(value);
			}
		}
		
		public ChargeRotationConfig_Comp(){
			InitializeComponent();

			_dc = new braroRia.ezDico.DicoConf();
			EntryConf entry = new EntryConf(new braroRia.ezDico.EntryDesc( braroRia.ezComm.ezDicoPeriph.e_RoueSTM, 5, 39, 1, braroRia.ezDico.EntryType.e_Bool, 1));
			entry.setValueString(true.ToString());
			entry.OnValueChange += ec_OnValueChange;
			
			_dc.addEntryConf(entry);

			RefreshControl();
		}

		/**
		 * Rafraichissement du controle à partir d'un dictionnaire fourni. Si aucun dictionnaire
		 * fourni alors on rafraichi avec notre dico interne.
		 */
		public void RefreshControl(braroRia.ezDico.DicoConf dc = null) {
			if(dc == null)
				dc = _dc;
			
			EntryConf e;
			e = dc.getEntryConf(braroRia.ezComm.ezDicoPeriph.e_RoueSTM, 5, 39);
			// A missing entry or text that is not "True" or "False" (any case) falls back to true,
			// so Wheel ON gets checked.
			if(e == null || Boolean.TryParse(e.getValueString(), out rotationChargePlug) == false){
				rotationChargePlug = true;
			}

			radioButton_ChaPlugWheelON.Checked = rotationChargePlug;
			radioButton_ChaPlugWheelOFF.Checked = !rotationChargePlug;
		}

		public braroRia.ezDico.DicoConf ToDicoConf() {
			ForbidRefreshEvent = true;
			rotationChargePlug = radioButton_ChaPlugWheelON.Checked;

			EntryConf e = _dc.getEntryConf(braroRia.ezComm.ezDicoPeriph.e_RoueSTM, 5, 39);
			// The value is stored as bool.ToString(), "True" or "False", which is the form
			// RefreshControl parses back.
			e.setValueString(rotationChargePlug.ToString());

			ForbidRefreshEvent = false;

			return _dc;
		}
		
		public bool isValid(){
			return (true);
		}

		public bool isCompatible( braroRia.ezDico.DicoConf actualDico) {
			return true;
		}

		public string ToText() {
			string t = "";
			t += " Rotation with charger" +Environment.NewLine;
			t += " *********************" + Environment.NewLine;
			if(radioButton_ChaPlugWheelON.Checked == true)
				t += "    Rotation while Charging : Allowed" + Environment.NewLine;
			else
				t += "    Rotation while Charging : Inhibed" + Environment.NewLine;

			t += Environment.NewLine;
			
			return t;
		}

		/// <summary>
		/// Fires when the entry's value changes. Outside a ToDicoConf write, this repaints the
		/// buttons from _dc.
		/// </summary>
		private void ec_OnValueChange(object sender, EventArgs arg){
			if(ForbidRefreshEvent == false)
				RefreshControl();
		}

		protected override void Dispose(bool disposing) {
			if(disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.radioButton_ChaPlugWheelOFF = new System.Windows.Forms.RadioButton();
			this.radioButton_ChaPlugWheelON = new System.Windows.Forms.RadioButton();
			this.groupBox_ChargePlugged = new System.Windows.Forms.GroupBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox_ChargePlugged.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// radioButton_ChaPlugWheelOFF
			// 
			this.radioButton_ChaPlugWheelOFF.AutoSize = true;
			this.radioButton_ChaPlugWheelOFF.Location = new System.Drawing.Point(17, 39);
			this.radioButton_ChaPlugWheelOFF.Name = "radioButton_ChaPlugWheelOFF";
			this.radioButton_ChaPlugWheelOFF.Size = new System.Drawing.Size(79, 17);
			this.radioButton_ChaPlugWheelOFF.TabIndex = 11;
			this.radioButton_ChaPlugWheelOFF.Text = "Wheel OFF";
			this.radioButton_ChaPlugWheelOFF.UseVisualStyleBackColor = true;
			// 
			// radioButton_ChaPlugWheelON
			// 
			this.radioButton_ChaPlugWheelON.AutoSize = true;
			this.radioButton_ChaPlugWheelON.Checked = true;
			this.radioButton_ChaPlugWheelON.Location = new System.Drawing.Point(17, 16);
			this.radioButton_ChaPlugWheelON.Name = "radioButton_ChaPlugWheelON";
			this.radioButton_ChaPlugWheelON.Size = new System.Drawing.Size(75, 17);
			this.radioButton_ChaPlugWheelON.TabIndex = 12;
			this.radioButton_ChaPlugWheelON.TabStop = true;
			this.radioButton_ChaPlugWheelON.Text = "Wheel ON";
			this.radioButton_ChaPlugWheelON.UseVisualStyleBackColor = true;
			// 
			// groupBox_ChargePlugged
			// 
			this.groupBox_ChargePlugged.Controls.Add(this.radioButton_ChaPlugWheelON);
			this.groupBox_ChargePlugged.Controls.Add(this.radioButton_ChaPlugWheelOFF);
			this.groupBox_ChargePlugged.Location = new System.Drawing.Point(20, 19);
			this.groupBox_ChargePlugged.Name = "groupBox_ChargePlugged";
			this.groupBox_ChargePlugged.Size = new System.Drawing.Size(117, 61);
			this.groupBox_ChargePlugged.TabIndex = 19;
			this.groupBox_ChargePlugged.TabStop = false;
			this.groupBox_ChargePlugged.Text = "When charging";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.groupBox_ChargePlugged);
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(234, 89);
			this.groupBox1.TabIndex = 20;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Charger";
			// 
			// ChargeRotationConfig_Comp
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.groupBox1);
			this.Name = "ChargeRotationConfig_Comp";
			this.Size = new System.Drawing.Size(245, 98);
			this.groupBox_ChargePlugged.ResumeLayout(false);
			this.groupBox_ChargePlugged.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

	}
}
