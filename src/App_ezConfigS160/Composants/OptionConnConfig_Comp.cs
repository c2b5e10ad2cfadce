/*
 * A Windows Forms control that binds one checkbox to the boolean entry (e_RoueSTM, 5, 24), which
 * defaults to false. The constructor creates a private dictionary holding that entry and
 * subscribes to its change event. It does not call RefreshControl, so the checkbox starts
 * unchecked from the designer state, matching the entry. RefreshControl copies a dictionary's
 * value into the checkbox. ToDicoConf writes the checkbox back into the private entry with
 * ForbidRefreshEvent set, so the change event cannot trigger a refresh during the write.
 */
using System;
using System.Windows.Forms;
using braroRia.ezDico;

namespace App_ezConfigS160.Composants {
	public class OptionConnConfig_Comp : UserControl {

		/// <summary>
		/// This is true only inside ToDicoConf. While it is set, ec_OnValueChange does nothing.
		/// </summary>
		private bool ForbidRefreshEvent = false;

		/*-- Dictionnaire associé à ce composant --*/
		public braroRia.ezDico.DicoConf _dc;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.CheckBox cb_ExtDisch;
		private System.Windows.Forms.GroupBox groupBox1;

		/// <summary>
		/// Reading returns _dc after syncing it from the checkbox. Setting repaints the checkbox
		/// from the given dictionary without storing it.
		/// </summary>
		public braroRia.ezDico.DicoConf ControlDicoConf {
			get {
				return ToDicoConf();
			}
			protected set {
				RefreshControl(value);
			}
		}
		
		public OptionConnConfig_Comp(){
			InitializeComponent();

			_dc = new braroRia.ezDico.DicoConf();
			EntryConf entry = new EntryConf(new braroRia.ezDico.EntryDesc( braroRia.ezComm.ezDicoPeriph.e_RoueSTM, 5, 24, 1, braroRia.ezDico.EntryType.e_Bool, 1));
			entry.setValueString(false.ToString());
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
			e = dc.getEntryConf(braroRia.ezComm.ezDicoPeriph.e_RoueSTM, 5, 24);
			bool ExtDisch;
			// A missing entry or text other than "True" or "False" leaves the box unchecked.
			if(e == null || Boolean.TryParse(e.getValueString(), out ExtDisch) == false){
				ExtDisch = false;
			}

			cb_ExtDisch.Checked = ExtDisch;
			
		}

		public braroRia.ezDico.DicoConf ToDicoConf() {
			ForbidRefreshEvent = true;

			EntryConf e = _dc.getEntryConf(braroRia.ezComm.ezDicoPeriph.e_RoueSTM, 5, 24);
			// The value is stored as "True" or "False", the same form RefreshControl parses.
			e.setValueString(cb_ExtDisch.Checked.ToString());

			ForbidRefreshEvent = false;

			return _dc;
		}
		
		public bool isValid(){
			return (true);
		}

		public string ToText() {
			string t = "";
			t += " Option Configuration" + Environment.NewLine;
			t += " ********************" + Environment.NewLine;
			if(cb_ExtDisch.Checked == true)
				t += "    External 24V            : Activated" + Environment.NewLine;
			else
				t += "    External 24V            : Not Activated" + Environment.NewLine;
			t += Environment.NewLine;
			
			return t;
		}

		/// <summary>
		/// Outside a ToDicoConf write, a change to the entry repaints the checkbox from _dc.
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
			this.cb_ExtDisch = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// cb_ExtDisch
			// 
			this.cb_ExtDisch.AutoSize = true;
			this.cb_ExtDisch.Location = new System.Drawing.Point(32, 32);
			this.cb_ExtDisch.Name = "cb_ExtDisch";
			this.cb_ExtDisch.Size = new System.Drawing.Size(92, 17);
			this.cb_ExtDisch.TabIndex = 0;
			this.cb_ExtDisch.Text = "24V activated";
			this.cb_ExtDisch.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.cb_ExtDisch);
			this.groupBox1.Cursor = System.Windows.Forms.Cursors.Default;
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(234, 72);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Option connector";
			// 
			// OptionConnConfig_Comp
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox1);
			this.Name = "OptionConnConfig_Comp";
			this.Size = new System.Drawing.Size(245, 88);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
