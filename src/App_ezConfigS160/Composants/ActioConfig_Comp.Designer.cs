using System.Drawing;
namespace App_ezConfigS160.Composants
{
    partial class ActioConfig_Comp
    {
        /// <summary> 
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.cb_HandleRef = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cb_Reverse = new System.Windows.Forms.CheckBox();
            this.cb_OORMin = new System.Windows.Forms.CheckBox();
            this.cb_OORMax = new System.Windows.Forms.CheckBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pb_HandleImg = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.actioConfigCurve_Comp1 = new App_ezConfigS160.Composants.ActioConfigCurve_Comp();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_HandleImg)).BeginInit();
            this.SuspendLayout();
            // 
            // cb_HandleRef
            // 
            this.cb_HandleRef.FormattingEnabled = true;
            this.cb_HandleRef.Items.AddRange(new object[] {
            "Generic",
            "ezAARmini",
            "ezAFB",
            "ezARH / ezAAR",
            "ezATH",
            "ezATHmini",
            "User specific"});
            this.cb_HandleRef.Location = new System.Drawing.Point(6, 35);
            this.cb_HandleRef.Name = "cb_HandleRef";
            this.cb_HandleRef.Size = new System.Drawing.Size(168, 21);
            this.cb_HandleRef.TabIndex = 3;
            this.cb_HandleRef.SelectedIndexChanged += new System.EventHandler(this.cb_HandleRef_SelectedIndexChanged);
            this.cb_HandleRef.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cb_HandleRef_KeyPress);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 11);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(122, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Hand control reference :";
            // 
            // cb_Reverse
            // 
            this.cb_Reverse.AutoSize = true;
            this.cb_Reverse.Location = new System.Drawing.Point(6, 62);
            this.cb_Reverse.Name = "cb_Reverse";
            this.cb_Reverse.Size = new System.Drawing.Size(66, 17);
            this.cb_Reverse.TabIndex = 5;
            this.cb_Reverse.Text = "Reverse";
            this.cb_Reverse.UseVisualStyleBackColor = true;
            this.cb_Reverse.CheckedChanged += new System.EventHandler(this.cb_Reverse_CheckedChanged);
            // 
            // cb_OORMin
            // 
            this.cb_OORMin.AutoSize = true;
            this.cb_OORMin.BackColor = System.Drawing.Color.Transparent;
            this.cb_OORMin.Location = new System.Drawing.Point(65, 131);
            this.cb_OORMin.Name = "cb_OORMin";
            this.cb_OORMin.Size = new System.Drawing.Size(90, 17);
            this.cb_OORMin.TabIndex = 7;
            this.cb_OORMin.Text = "Out of Range";
            this.cb_OORMin.UseVisualStyleBackColor = false;
            this.cb_OORMin.CheckedChanged += new System.EventHandler(this.cb_OORMin_CheckedChanged);
            // 
            // cb_OORMax
            // 
            this.cb_OORMax.AutoSize = true;
            this.cb_OORMax.BackColor = System.Drawing.Color.Transparent;
            this.cb_OORMax.Location = new System.Drawing.Point(228, 131);
            this.cb_OORMax.Name = "cb_OORMax";
            this.cb_OORMax.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.cb_OORMax.Size = new System.Drawing.Size(90, 17);
            this.cb_OORMax.TabIndex = 7;
            this.cb_OORMax.Text = "Out of Range";
            this.cb_OORMax.UseVisualStyleBackColor = false;
            this.cb_OORMax.CheckedChanged += new System.EventHandler(this.cb_OORMax_CheckedChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::App_ezConfigS160.Properties.Resources.RedPlot;
            this.pictureBox1.Location = new System.Drawing.Point(6, 109);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(17, 17);
            this.pictureBox1.TabIndex = 8;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // pb_HandleImg
            // 
            this.pb_HandleImg.Location = new System.Drawing.Point(207, 5);
            this.pb_HandleImg.Name = "pb_HandleImg";
            this.pb_HandleImg.Size = new System.Drawing.Size(120, 120);
            this.pb_HandleImg.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pb_HandleImg.TabIndex = 0;
            this.pb_HandleImg.TabStop = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(24, 109);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(160, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "Drag the points to change curve";
            this.label2.Visible = false;
            // 
            // actioConfigCurve_Comp1
            // 
            this.actioConfigCurve_Comp1.Location = new System.Drawing.Point(6, 141);
            this.actioConfigCurve_Comp1.Name = "actioConfigCurve_Comp1";
            this.actioConfigCurve_Comp1.Size = new System.Drawing.Size(331, 250);
            this.actioConfigCurve_Comp1.TabIndex = 6;
            // 
            // ActioConfig_Comp
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.cb_OORMax);
            this.Controls.Add(this.cb_OORMin);
            this.Controls.Add(this.actioConfigCurve_Comp1);
            this.Controls.Add(this.cb_Reverse);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cb_HandleRef);
            this.Controls.Add(this.pb_HandleImg);
            this.Name = "ActioConfig_Comp";
            this.Size = new System.Drawing.Size(342, 397);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_HandleImg)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox pb_HandleImg;
        private System.Windows.Forms.ComboBox cb_HandleRef;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox cb_Reverse;
        private ActioConfigCurve_Comp actioConfigCurve_Comp1;
        private System.Windows.Forms.CheckBox cb_OORMin;
        private System.Windows.Forms.CheckBox cb_OORMax;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label2;
    }
}
