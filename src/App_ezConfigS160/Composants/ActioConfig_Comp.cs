/*
 * Edits the hand-control settings of the e_RoueSTM peripheral: a handle reference type, a reverse
 * flag and a ten-point input/output transfer curve held by the embedded curve component. The
 * control owns a DicoConf of six entries. RefreshControl decodes entries from a given dictionary,
 * or from that one, into the widgets, and ToDicoConf encodes the widgets back into the owned
 * entries and returns them. Changing the handle type or the reverse flag reloads the handle
 * picture and a preset curve through MajHandleChart, which allows manual curve editing only for
 * "User specific". Entry change events call RefreshControl, except while ToDicoConf is writing,
 * which ForbidRefreshEvent blocks.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using braroRia.ezDico;
using braroRia.ezComm;

namespace App_ezConfigS160.Composants
{
    public partial class ActioConfig_Comp : UserControl
    {
        /// <summary>
        /// Set to true by ToDicoConf for the duration of its writes, so the OnValueChange events
        /// its setValueString calls raise do not run RefreshControl and reload the widgets halfway
        /// through the write.
        /// </summary>
        private Boolean ForbidRefreshEvent = false;
        /// <summary>
        /// PCB version given by UpdateVerPCB; a value of 2 or more makes MajHandleChart use the
        /// alternate input tables for the Generic and ezAFB presets.
        /// </summary>
        private UInt16 verPCB = 0;

        /// <summary>
        /// Reading runs ToDicoConf, which writes the widgets into _dc and returns that same
        /// instance each time; setting only loads the widgets from the given dictionary and does
        /// not store it.
        /// </summary>
        public DicoConf ControlDicoConf { get { return ToDicoConf(); } protected set { RefreshControl(value); } }
        /// <summary>
        /// Entries are registered once in the constructor; ToDicoConf looks up all six and uses
        /// them without a null check, so none may be removed.
        /// </summary>
        public DicoConf _dc;

        public ActioConfig_Comp()
        {
            InitializeComponent();
            // Set before the handle index below, because that assignment already runs
            // MajHandleChart, which reads verPCB to choose the Generic input table.
            verPCB = 0;
            // Moving from no selection to index 0 raises SelectedIndexChanged, which loads the
            // Generic preset curve; the handlers do not use _dc, so running before it exists is
            // harmless to them.
            cb_HandleRef.SelectedIndex = 0;
            MajHandlePicture();
            // ==================================
            // Création du DicoConf
            // ==================================
            _dc = new DicoConf();
            // Déclaration des EntryConf
            // Uniquement les éléments de la page.
            EntryConf econf;
            // Packed handle-type code with the reverse bit (layout decoded in RefreshControl,
            // encoded in ToDicoConf).
            econf = new EntryConf(new EntryDesc(ezDicoPeriph.e_RoueSTM, 5, 22, 1, EntryType.e_Byte, 1));
            econf.OnValueChange += new EventHandler(ec_OnValueChange);
            _dc.addEntryConf(econf);

            econf = new EntryConf(new EntryDesc(ezDicoPeriph.e_RoueSTM, 4, 12, 1, EntryType.e_Byte, 1));
            // The value is set before the handler is attached, so this initial write does not
            // raise a refresh; ToDicoConf writes 1 here on every call.
            econf.setValueString(1.ToString());
            econf.OnValueChange += new EventHandler(ec_OnValueChange);
            _dc.addEntryConf(econf);

            // Entries 1/40 and 1/41 hold the first and last five curve inputs, and 1/42 and 1/43
            // (signed, since outputs run from -100 to 100) the first and last five outputs, each
            // as five semicolon-separated integers.
            econf = new EntryConf(new EntryDesc(ezDicoPeriph.e_RoueSTM, 1, 40, 10, EntryType.e_UInt16, 5));
            econf.OnValueChange += new EventHandler(ec_OnValueChange);
            _dc.addEntryConf(econf);

            econf = new EntryConf(new EntryDesc(ezDicoPeriph.e_RoueSTM, 1, 41, 10, EntryType.e_UInt16, 5));
            econf.OnValueChange += new EventHandler(ec_OnValueChange);
            _dc.addEntryConf(econf);

            econf = new EntryConf(new EntryDesc(ezDicoPeriph.e_RoueSTM, 1, 42, 10, EntryType.e_Int16, 5));
            econf.OnValueChange += new EventHandler(ec_OnValueChange);
            _dc.addEntryConf(econf);

            econf = new EntryConf(new EntryDesc(ezDicoPeriph.e_RoueSTM, 1, 43, 10, EntryType.e_Int16, 5));
            econf.OnValueChange += new EventHandler(ec_OnValueChange);
            _dc.addEntryConf(econf);
        }

        /// <summary>
        /// Fonction de rafraichissement des composants graphiques avec les infos de dc.
        /// </summary>
        /// <param name="dc"></param>
        public void RefreshControl(DicoConf dc = null)
        {
            // A null argument, as sent by ec_OnValueChange, refreshes from the control's own
            // dictionary.
            if (dc == null) dc = _dc;
            // ===========================================================
            // CrossReac
            // ===========================================================
            UInt16 curveControl;
            EntryConf econf = dc.getEntryConf(ezDicoPeriph.e_RoueSTM, 5, 22);
            // A missing or unparsable entry gives 0, which decodes to Generic with reverse off.
            if (econf == null || !UInt16.TryParse(econf.getValueString(), out curveControl)) curveControl = 0;
            econf = dc.getEntryConf(ezDicoPeriph.e_RoueSTM, 4, 12);
            UInt16 ratioControl;
            if (econf == null || !UInt16.TryParse(econf.getValueString(), out ratioControl)) ratioControl = 1;
            // Bits 4 to 7 hold the code: its low three bits give the handle type, and bit 7 of the
            // raw value is the reverse flag. Example: 224 (0xE0) gives 14, then type 6 (ezAFB,
            // index 2) with reverse set.
            UInt16 packedCode = (UInt16)((curveControl & 0xF0)>>4);
            UInt16 control = (UInt16)(packedCode & 0x07);
            // Changing Checked here, or SelectedIndex below, raises the handlers that load a
            // preset curve; when all four curve entries parse, the stored curve set further down
            // replaces that preset.
            cb_Reverse.Checked = ((curveControl & 0x0080)==0)?false:true;
            // Code 7 has no case, so the current selection is left as it is.
            switch (control)
            {
                case 0:
                    // Generic =============================================
                    cb_HandleRef.SelectedIndex = 0;
                    break;
                case 1:
                    // ezAARmini ===========================================
                    cb_HandleRef.SelectedIndex = 1;
                    break;
                case 6:
                    // ezAFB ===============================================
                    cb_HandleRef.SelectedIndex = 2;
                    break;
                case 2:
                    // ezARH / ezAAR =======================================
                    cb_HandleRef.SelectedIndex = 3;
                    break;
                case 3:
                    // ezATH ===============================================
                    cb_HandleRef.SelectedIndex = 4;
                    break;
                case 4:
                    // ezATHmini ===========================================
                    cb_HandleRef.SelectedIndex = 5;
                    break;
                case 5:
                    // User Specific =======================================
                    cb_HandleRef.SelectedIndex = 6;
                    break;
            }
            // ===========================================================
            // Action Transfert
            // ===========================================================
            int[] actionInt = new int[10];
            int[] transfertOutput = new int[10];
            bool success;
            success = true;
            econf = dc.getEntryConf(ezDicoPeriph.e_RoueSTM, 1, 40);
            if (econf != null)
            {
                string[] strVec = econf.getValueString().Split(';');
                if (strVec.Count()==5)
                    for (int i = 0; i < 5; i++)
                        success &= int.TryParse(strVec[i], out actionInt[i]);
                else
                    success = false;
            }
            else
                success = false;
            econf = dc.getEntryConf(ezDicoPeriph.e_RoueSTM, 1, 41);
            if (econf != null)
            {
                string[] strVec = econf.getValueString().Split(';');
                if (strVec.Count() == 5)
                    for (int i = 0; i < 5; i++)
                        success &= int.TryParse(strVec[i], out actionInt[i+5]);
                else
                    success = false;
            }
            else
                success = false;
            econf = dc.getEntryConf(ezDicoPeriph.e_RoueSTM, 1, 42);
            if (econf != null)
            {
                string[] strVec = econf.getValueString().Split(';');
                if (strVec.Count() == 5)
                    for (int i = 0; i < 5; i++)
                        success &= int.TryParse(strVec[i], out transfertOutput[i]);
                else
                    success = false;
            }
            else
                success = false;
            econf = dc.getEntryConf(ezDicoPeriph.e_RoueSTM, 1, 43);
            if (econf != null)
            {
                string[] strVec = econf.getValueString().Split(';');
                if (strVec.Count() == 5)
                    for (int i = 0; i < 5; i++)
                        success &= int.TryParse(strVec[i], out transfertOutput[i+5]);
                else
                    success = false;
            }
            else
                success = false;
            if (success)
            {
                actioConfigCurve_Comp1.setActiotransfert(actionInt, transfertOutput);
                // Setting Checked raises the OOR handlers, which re-read the curve and force
                // points 0 and 1 (or 8 and 9) to 0, or copy point 2 (or 7), so a stored point 1 or
                // 8 can change here.
                if (transfertOutput[0]==0) 
                    cb_OORMin.Checked = true;
                else
                    cb_OORMin.Checked = false;
                if (transfertOutput[9]==0)
                    cb_OORMax.Checked = true;
                else
                    cb_OORMax.Checked = false;
            }
        }

        /// <summary>
        /// A appeler lors de l'ouverture d'une communication avec le produit.
        /// </summary>
        /// <param name="verPcb"></param>
        public void UpdateVerPCB(UInt16 verPcb)
        {
            // Reloads the preset for the selected type so the version-dependent input table takes
            // effect; with "User specific" the current curve is kept and re-normalised instead.
            verPCB = verPcb;
            MajHandleChart();
        }

        

        /// <summary>
        /// Fonction qui créé un DicoConf à partir des éléments du UserControl
        /// </summary>
        /// <returns></returns>
        public DicoConf ToDicoConf()
        {
            ForbidRefreshEvent = true;
            EntryConf econf;

            UInt16 type = 0;
            // SelectedItem must be set; the constructor selects index 0, and KeyPress blocks typed
            // text. This mapping is the inverse of the switch in RefreshControl.
            switch (cb_HandleRef.SelectedItem.ToString())
            {
                case "Generic":
                    // Generic =============================================
                    type = 0;
                    break;
                case "ezAARmini":
                    // ezAARmini ===========================================
                    type = 1;
                    break;
                case "ezAFB":
                    // ezAFB ===============================================
                    type = 6;
                    break;
                case "ezARH / ezAAR": 
                    // ezARH / ezAAR =======================================
                    type = 2;
                    break;
                case "ezATH":
                   // ezATH ===============================================
                    type = 3;
                    break;
                case "ezATHmini":
                    // ezATHmini ===========================================
                    type = 4;
                    break;
                case "User specific":
                    // User Specific =======================================
                    type = 5;
                    break;
            }

            bool reverse = cb_Reverse.Checked;

            // Ecriture dans EntryConf de la ref de poignée
            UInt16 temp;
            // Bit 3 marks reverse before the shift left by 4 below moves it to bit 7. Example:
            // ezATH not reversed gives 3 << 4 = 48; reversed gives 11 << 4 = 176.
            if (reverse == true) temp = (UInt16)(0x0008 | type);
            else temp = type;

            econf = _dc.getEntryConf(ezDicoPeriph.e_RoueSTM, 5, 22);
            econf.setValueString((temp << 4).ToString());
            econf = _dc.getEntryConf(ezDicoPeriph.e_RoueSTM, 4, 12);
            econf.setValueString(1.ToString());

            // Mise à jour des EntryConfs de paramétrage de l'Action Transfer.
            EntryConf econf1 = _dc.getEntryConf(ezDicoPeriph.e_RoueSTM, 1, 40);
            EntryConf econf2 = _dc.getEntryConf(ezDicoPeriph.e_RoueSTM, 1, 41);
            EntryConf econf3 = _dc.getEntryConf(ezDicoPeriph.e_RoueSTM, 1, 42);
            EntryConf econf4 = _dc.getEntryConf(ezDicoPeriph.e_RoueSTM, 1, 43);

            int[] actionInt, transfertOutput;

            // Each array holds ten values and is written back as two five-value strings. Format
            // "0" gives plain integers, e.g. "0;4;5;550;799".
            actioConfigCurve_Comp1.getActiotransfert(out actionInt, out transfertOutput);
            string s = actionInt[0].ToString("0");
            for(int i = 1; i < 5; i++) s = s + ";" + actionInt[i].ToString("0");
            econf1.setValueString(s);

            s = actionInt[5].ToString("0");
            for (int i = 6; i < 10; i++) s = s + ";" + actionInt[i].ToString("0");
            econf2.setValueString(s);

            s = transfertOutput[0].ToString("0");
            for (int i = 1; i < 5; i++) s = s + ";" + transfertOutput[i].ToString("0");
            econf3.setValueString(s);

            s = transfertOutput[5].ToString("0");
            for (int i = 6; i < 10; i++) s = s + ";" + transfertOutput[i].ToString("0");
            econf4.setValueString(s);

            ForbidRefreshEvent = false;
            // Returns the owned dictionary itself, so later edits to the widgets followed by
            // another ToDicoConf change the same object.
            return _dc;
        }
        /// <summary>
        /// Fonction pour verifier si les données du formulaire sont valides !
        /// </summary>
        /// <returns></returns>
        public bool isValid()
        {
            // No check is made; every state counts as valid.
            return true;
        }

        /// <summary>
        /// Fonction pour imprimer les données de l'objet
        /// </summary>
        /// <returns></returns>
        public string ToText()
        {
            // Curve values are padded to four digits with format "0000", e.g. 5 gives "0005" and
            // -100 gives "-0100".
            string s = "";
            s = s + " Hand control" + Environment.NewLine;
            s = s + " ************" + Environment.NewLine;
            s = s + "    Control type            : " + cb_HandleRef.Text + Environment.NewLine;
            s = s + "    Reverse checked         : ";
            if (cb_Reverse.Checked)
                s = s + "Yes";
            else
                s = s + "No";
            s = s + Environment.NewLine;
            int[] actionInt, transfertOutput;
            actioConfigCurve_Comp1.getActiotransfert(out actionInt, out transfertOutput);
            s = s + "    Data configuration :" + Environment.NewLine;
            s = s + "    In   : " + actionInt[0].ToString("0000");
            for (int i = 1; i < 10; i++) s = s + ";" + actionInt[i].ToString("0000");
            s = s + Environment.NewLine;
            s = s + "    Out  : " + transfertOutput[0].ToString("0000");
            for (int i = 1; i < 10; i++) s = s + ";" + transfertOutput[i].ToString("0000");
            s = s + Environment.NewLine;
            s = s + Environment.NewLine;
            return s;
        }

        // ==========================================================================
        //
        //   EVENEMENTS
        //
        // ==========================================================================

        /// <summary>
        /// Handler d'event de mise à jour des données depuis l'objet
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        private void ec_OnValueChange(object sender, EventArgs arg)
        {
            // Refreshes from _dc whenever an entry changes from outside; writes made by ToDicoConf
            // are suppressed by the flag.
            if (ForbidRefreshEvent == false) RefreshControl();
        }

        /// <summary>
        /// Builds an embedded resource name from the handle type and reverse flag. Only the
        /// ezARH/ezAAR and ezATH/ezATHmini types have images, and each pair uses the opposite
        /// reverse state for its "Haut" image. All other types clear the picture.
        /// </summary>
        private void MajHandlePicture()
        {
            string pictureName = "";
            switch (cb_HandleRef.Text)
            {
                case "Generic":
                    break;
                case "ezAARmini":
                    break;
                case "ezAFB":
                    break;
                case "ezARH / ezAAR":
                    // ezARH / ezAAR =======================================
                    if (cb_Reverse.Checked == true)
                        pictureName = "Poignée_Haut.JPG";
                    else
                        pictureName = "Poignée_Bas.JPG";
                    break;
                case "ezATH":
                case "ezATHmini":
                    // ezATH ===============================================
                    if (cb_Reverse.Checked == false)
                        pictureName = "Timon_Haut.JPG";
                    else
                        pictureName = "Timon_Bas.JPG";
                    break;
                case "User specific":
                    break;
                default:
                    break;
            }
            // The name must match an embedded resource under the App_ezConfigS160.Images prefix;
            // otherwise no stream is found to load.
            if (pictureName != "")
                pb_HandleImg.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("App_ezConfigS160.Images." + pictureName));
            else
                pb_HandleImg.Image = null;
        }


        /// <summary>
        /// Loads a ten-point preset for the selected type: inputs rise from 0 to 4096, and outputs
        /// are -100, 0 or 100 with signs flipped by reverse. The curve, the OOR boxes and the hint
        /// are enabled only for "User specific", which keeps the current inputs and re-applies the
        /// fixed outputs.
        /// </summary>
        private void MajHandleChart()
        {
            int[] inT = null, outT = null;
            bool enable = false;
            switch (cb_HandleRef.Text)
            {
                case "ezAARmini":
                    inT = new int[] { 0, 4, 5,  550, 1460, 1930, 2990, 3999, 4000, 4096 };
                    if (cb_Reverse.Checked == false)
                        outT = new int[] { -100, -100, -100, -100, 0, 0, 100, 100, 0, 0 };
                    else
                        outT = new int[] { 100, 100, 100, 100, 0, 0, -100, -100, 0, 0 };
                    break;
                case "ezAFB":
                    // Boards of version 2 or more use the first table, older boards the second.
                    if (verPCB >= 2)
                    {
                        inT = new int[] { 0, 425, 426, 835, 836, 1801, 1802, 2230, 2231, 4096 };
                    }
                    else
                    {
                        inT = new int[] { 0, 577, 578, 987, 988, 2286, 2287, 2715, 2716, 4096 };
                    }
                    if (cb_Reverse.Checked == false)
                        outT = new int[] { 0, 0, -100, -100, 0, 0, 100, 100, 0, 0 };
                    else
                        outT = new int[] { 0, 0, 100, 100, 0, 0, -100, -100, 0, 0 };
                    break;
                case "ezARH / ezAAR":
                    // ezARH / ezAAR =======================================
                    inT = new int[] { 0, 139, 140, 550, 1480, 1910, 2820, 3250, 3251, 4096 };
                    if (cb_Reverse.Checked == false)
                        outT = new int[] { 0, 0, -100, -100, 0, 0, 100, 100, 0, 0 };
                    else
                        outT = new int[] { 0, 0, 100, 100, 0, 0, -100, -100, 0, 0 };
                    break;
                case "ezATH":
                    // ezATH ===============================================
                    inT = new int[] { 0, 4, 5,  220, 1280, 1860, 3170, 3999, 4000, 4096 };
                    if (cb_Reverse.Checked == false)
                        outT = new int[] { -100, -100, -100, -100, 0, 0, 100, 100, 0, 0 };
                    else
                        outT = new int[] { 100, 100, 100, 100, 0, 0, -100, -100, 0, 0 };
                    break;
                case "ezATHmini":
                    // ezATHmini ===========================================
                    inT = new int[] { 0, 4, 5, 220, 1310, 2070, 3080, 3999, 4000, 4096 };
                    if (cb_Reverse.Checked == false)
                        outT = new int[] { -100, -100, -100, -100, 0, 0, 100, 100, 0, 0 };
                    else
                        outT = new int[] { 100, 100, 100, 100, 0, 0, -100, -100, 0, 0 };
                    break;
                case "Generic":
                    // Generic =============================================
                    if (verPCB >= 2)
                    {
                        inT = new int[] { 0, 4, 5, 550, 799, 2190, 2820, 3999, 4000, 4096 };
                    }
                    else
                    {
                        inT = new int[] { 0, 4, 5, 550, 1280, 2190, 2820, 3999, 4000, 4096 };
                    }
                    if (cb_Reverse.Checked == false)
                        outT = new int[] { -100, -100, -100, -100, 0, 0, 100, 100, 0, 0 };
                    else
                        outT = new int[] { 100, 100, 100, 100, 0, 0, -100, -100, 0, 0 };
                    break;
                case "User specific":
                    enable = true;
                    // Starts from the displayed curve; points 2, 3, 6 and 7 are forced to full
                    // scale in the direction set by reverse, and the end points follow the OOR
                    // boxes.
                    actioConfigCurve_Comp1.getActiotransfert(out inT, out outT);
                    if (cb_Reverse.Checked == false)
                    {
                        outT[2] = -100;
                        outT[3] = -100;
                        outT[6] = 100;
                        outT[7] = 100;
                    }
                    else
                    {
                        outT[2] = 100;
                        outT[3] = 100;
                        outT[6] = -100;
                        outT[7] = -100;
                    }
                    if (cb_OORMin.Checked == true)
                    {
                        outT[0] = 0;
                        outT[1] = 0;
                    }
                    else
                    {
                        // Without out-of-range, the low end holds point 2's output. Example: not
                        // reversed gives outT[0] = outT[1] = -100.
                        outT[0] = outT[2];
                        outT[1] = outT[2];
                    }
                    if (cb_OORMax.Checked == true)
                    {
                        outT[8] = 0;
                        outT[9] = 0;
                    }
                    else
                    {
                        outT[8] = outT[7];
                        outT[9] = outT[7];
                    }
                    break;
                default:
                    break;
            }
            actioConfigCurve_Comp1.Enabled = enable;
            cb_OORMin.Enabled = enable;
            cb_OORMax.Enabled = enable;
            pictureBox1.Visible = enable;
            label2.Visible = enable;
            // inT stays null only when the text matches no case; the curve is then left unchanged.
            if (inT != null)
            {
                actioConfigCurve_Comp1.setActiotransfert(inT, outT);
                // The first and last outputs decide the boxes. Example: the ezARH/ezAAR preset
                // starts and ends at 0, so both are checked; Generic starts at -100, so min is
                // unchecked. For each preset the rewrite the OOR handlers make matches the values
                // just set.
                if (outT[0] == 0)
                    cb_OORMin.Checked = true;
                else
                    cb_OORMin.Checked = false;
                if (outT[9] == 0)
                    cb_OORMax.Checked = true;
                else
                    cb_OORMax.Checked = false;
            }
        }

        /// <summary>
        /// The same handling runs for the reverse box below, because the picture and the preset
        /// signs depend on both.
        /// </summary>
        private void cb_HandleRef_SelectedIndexChanged(object sender, EventArgs e)
        {
            MajHandlePicture();
            MajHandleChart();
        }
        private void cb_Reverse_CheckedChanged(object sender, EventArgs e)
        {
            MajHandlePicture();
            MajHandleChart();
        }

        private void cb_HandleRef_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Blocks typing so the text is always one of the list items, which the string switches
            // here depend on.
            e.Handled = true;
        }

        /// <summary>
        /// Checked sets the outputs of the last two points to 0; unchecked copies point 7's output.
        /// Example: "User specific" reversed has outT[7] = -100, so points 8 and 9 become -100.
        /// </summary>
        private void cb_OORMax_CheckedChanged(object sender, EventArgs e)
        {
            int[] inT, outT;
            actioConfigCurve_Comp1.getActiotransfert(out inT, out outT);
            if (cb_OORMax.Checked == true)
            {
                outT[8] = 0;
                outT[9] = 0;
            }
            else
            {
                outT[8] = outT[7];
                outT[9] = outT[7];
            }
            actioConfigCurve_Comp1.setActiotransfert(inT, outT);
        }

        /// <summary>
        /// Same rule at the low end: checked sets points 0 and 1 to 0; unchecked copies point 2's
        /// output to both.
        /// </summary>
        private void cb_OORMin_CheckedChanged(object sender, EventArgs e)
        {
            int[] inT, outT;
            actioConfigCurve_Comp1.getActiotransfert(out inT, out outT);
            if (cb_OORMin.Checked == true)
            {
                outT[0] = 0;
                outT[1] = 0;
            }
            else
            {
                outT[0] = outT[2];
                outT[1] = outT[2];
            }
            actioConfigCurve_Comp1.setActiotransfert(inT, outT);
        }
    }
}
