/*
 * Reads and writes device configuration entries over a serial port, using request frames built by
 * ezRequestBuilder. Each entry is located by the peripheral, index, sub-index and byte length of
 * its EntryDesc. A get or set request is sent up to maxNumberOfRetry times until DecodeAck accepts
 * the response. The useSession field is shared state: it picks the frame format for every request
 * and the offset of the payload in a response. SearchCommType and SearchCommTypeBox overwrite it
 * after probing the device, so they set the mode for every later call. The static helpers find
 * candidate ports through WMI and build ports at 57600 baud, 8N1, with no handshake.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using braroRia.ezDico;
using System.IO.Ports;
using System.Windows.Forms;
using braroRia.ezComm;
using braroRia.Lib.Communication.ezSerialPort;
using System.Management;

namespace braroRia.ezComm
{
    //Interface de la Boite de Commande
    public class ezBox
    {
        /// <summary>
        /// Description dictionary used by getConfig when no other one is passed, and by the version
        /// lookups in the SearchCommType methods.
        /// </summary>
        private DicoDesc _dicoDesc;
        /// <summary>
        /// Passed to every request builder and to DecodeAck. It also moves the payload start in a
        /// response from 4 bytes to 8.
        /// </summary>
        public bool useSession;
        /// <summary>
        /// Number of sends per get or set, 3 by default. With 0 the retry loops never run, so gets
        /// return null and acked sets return false.
        /// </summary>
        public short maxNumberOfRetry;

        /// <summary>
        /// Filled by SearchCommType and SearchCommTypeBox from entry 8/12. It is set to 0 when that
        /// read or the int parse fails.
        /// </summary>
        public int indiceSoft;
        /// <summary>
        /// Filled only by SearchCommTypeBox from entry 8/24, with 0 on failure.
        /// </summary>
        public int ssindiceSoft;

        //constructeur
        public ezBox(DicoDesc dico, bool useSession = false)
        {
            _dicoDesc = dico;
            this.useSession = useSession;
            maxNumberOfRetry = 3;
        }

        #region get Config
        /// <summary>
        /// Reads every described entry one by one and collects the ones that answered. An entry
        /// that gets no valid ack after all retries is simply left out, so the result can hold
        /// fewer entries than the description.
        /// </summary>
        public DicoConf getConfig(SerialPort sp, DicoDesc dicoToRead = null)
        {
            //Initalisation du Dictionnaire de Conf a vide
            DicoConf dc = new DicoConf();
            List<EntryDesc> ListLocal;
            // A null argument falls back to the dictionary given to the constructor.
            if (dicoToRead == null)
            {
                ListLocal = _dicoDesc.entries;
            }
            else
            {
                ListLocal = dicoToRead.entries;
            }

            //pour chaque EntryDesc
            for (int i = 0; i < ListLocal.Count(); i++)
            {
                EntryDesc ed = ListLocal.ElementAt(i);

                //on requete son Id pour avoir une Entry a jour en RAM
                EntryConf ec = getEntryConfig(ed, sp);
                // A null here means no valid ack came after all tries, or sp was null.
                if (ec != null)
                {
                    //on identifie cette Entry comme valeur lue depuis RAM
                    ec.valueStatut = EntryConf.ValueStatusType.Ram;
                    //on ajoute l'Entry au Dicochonaire de Conf
                    dc.addEntryConf(ec);
                }
            }

            //on retourne le Dico de Conf rempli avec les valeur lues sur la Roue
            return dc;
        }

        /// <summary>
        /// Refreshes the values of an existing DicoConf in place, entry by entry, instead of
        /// building a new one. A null dico returns at once and nothing is sent.
        /// </summary>
        public void MajConfig(SerialPort sp, DicoConf dico)
        {
            if (dico == null)
            {
                return;
            }
            List<EntryConf> ListLocal = dico._entries;

            //pour chaque EntryConf
            for (int i = 0; i < ListLocal.Count(); i++)
            {
                EntryConf ec = ListLocal.ElementAt(i);

                // An entry that fails is not removed: MajEntryConfig blanks it and marks it
                // Inconnu.
                MajEntryConfig(ec, sp);
            }
        }

        /// <summary>
        /// Returns a new EntryConf holding the bytes the device sent back. It returns null when ed
        /// or sp is null or no try is acknowledged. The caller sets valueStatut.
        /// </summary>
        public EntryConf getEntryConfig(EntryDesc ed, SerialPort sp)
        {
            //check des parametres d'entrée
            if (ed == null || sp == null)
            {
                return null;
            }

            // The request is built once and resent unchanged on each try.
            ezRequestTrame request = ezRequestBuilder.BuildGetRequest(ed._idxPeriph, (short)ed._idx, ed._ssIdx, ed._length, useSession);
            EntryConf ec = new EntryConf(ed);

            //Lance la requete autant de fois que demandee
            bool ackReceived = false;
            for (int i = 0; ackReceived == false && i < maxNumberOfRetry; i++)
            {
                //récuperation de la réponse
                ezRequestTrame response = ezRequestBuilder.manageGetRequest(sp, request);

                //Verification de la validite de la reponse
                if (ezRequestBuilder.DecodeAck(request, response, useSession))
                {
                    //validation de la reponse
                    int ackStartAdd;
                    // The payload starts after 8 bytes of response data with a session and after 4
                    // without. For example, a 4-byte entry with a session takes data[8] to
                    // data[11].
                    if (useSession)
                    {
                        ackStartAdd = 8;
                    }
                    else
                    {
                        ackStartAdd = 4;
                    }

                    // Exactly ed._length bytes are copied, so the response must carry at least
                    // offset + length bytes.
                    byte[] newData = new byte[ed._length];
                    for (int j = 0; j < ed._length; j++)
                    {
                        newData[j] = response.data[ackStartAdd + j];
                    }
                    ec.setValueByteTab(newData);
                    ackReceived = true;

                    return ec;
                }
            }

            return null;
        }

        /// <summary>
        /// Same read as getEntryConfig, but it updates ec in place. On success the value is marked
        /// Ram. After all tries fail, the value becomes "" and is marked Inconnu.
        /// </summary>
        public void MajEntryConfig(EntryConf ec, SerialPort sp)
        {

            // Returns with ec left unchanged, so its status is neither Ram nor Inconnu from this
            // call.
            if (ec == null || sp == null)
            {
                return;
            }

            // A get request is built here: this method reads the device value into ec and does not
            // write ec to the device.
            ezRequestTrame request = ezRequestBuilder.BuildGetRequest(ec.eDesc._idxPeriph, (short)ec.eDesc._idx, ec.eDesc._ssIdx, ec.eDesc._length, useSession);

            //Lance la requete autant de fois que demandee
            bool ackReceived = false;
            for (int i = 0; ackReceived == false && i < maxNumberOfRetry; i++)
            {
                //récuperation de la réponse
                ezRequestTrame response = ezRequestBuilder.manageGetRequest(sp, request);

                //Verification de la validite de la reponse
                if (ezRequestBuilder.DecodeAck(request, response, useSession))
                {
                    //validation de la reponse
                    int ackStartAdd;
                    if (useSession)
                    {
                        ackStartAdd = 8;
                    }
                    else
                    {
                        ackStartAdd = 4;
                    }

                    byte[] newData = new byte[ec.eDesc._length];
                    for (int j = 0; j < ec.eDesc._length; j++)
                    {
                        newData[j] = response.data[ackStartAdd + j];
                    }
                    ec.setValueByteTab(newData);
                    ec.valueStatut = EntryConf.ValueStatusType.Ram;
                    ackReceived = true;
                    return;
                }

            }

            // Reached only when every try failed, so a stale value from an earlier read is not
            // left marked as current.
            ec.setValueString("");
            ec.valueStatut = EntryConf.ValueStatusType.Inconnu;
        }
        #endregion

        #region set Config
        /// <summary>
        /// Writes every entry with ack, in list order. It returns how many were acknowledged. A
        /// failed entry does not stop the loop, so compare the result with conf._entries.Count to
        /// detect a partial write.
        /// </summary>
        public short setConfig(SerialPort sp, DicoConf conf)
        {
            short succesCnt = 0;
            List<EntryConf> ListLocal = conf._entries;

            //pour chaque EntryConf
            for (int i = 0; i < ListLocal.Count(); i++)
            {
                EntryConf ec = ListLocal.ElementAt(i);
 
                //on ecrit cette Entry en RAM avec ACK
                if (setEntryConfig(ec, sp, true) == true)
                {
                    succesCnt++;
                }
            }

            //on retourne la reussite de l'ecriture
            return succesCnt;
        }

        /// <summary>
        /// With ackNeeded false the request comes from BuildSetLostRequest: it is sent once and
        /// reported sent, since no ack comes back.
        /// </summary>
        public bool setEntryConfig(EntryConf ec, SerialPort sp, bool ackNeeded)
        {
            ezRequestTrame request;
            // With an ack, the set request is retried until DecodeAck accepts a response.
            if (ackNeeded == true)
            {
                request = ezRequestBuilder.BuildSetRequest(ec.eDesc._idxPeriph, (short)ec.eDesc._idx, ec.eDesc._ssIdx, ec.eDesc._length, ec.getValueByteTab(), useSession);
            }
            else
            {
                // This request gets no acknowledgement, so it is sent exactly once and the result
                // is true whatever the device did.
                request = ezRequestBuilder.BuildSetLostRequest(ec.eDesc._idxPeriph, (short)ec.eDesc._idx, ec.eDesc._ssIdx, ec.eDesc._length, ec.getValueByteTab(), useSession);
                ezRequestBuilder.manageSetRequest(sp, request);
                return true;
            }

            //boucle d'essais configurés
            bool ackReceived = false;
            // Stops at the first valid ack. With 3 retries and an ack on the second send, the
            // request goes out twice.
            for (int i = 0; ackReceived == false && i < maxNumberOfRetry; i++)
            {
                //récuperation de la réponse
                ezRequestTrame response = ezRequestBuilder.manageSetRequest(sp, request);

                //Verification de la validite de la reponse
                if (ezRequestBuilder.DecodeAck(request, response, useSession))
                {
                    ackReceived = true;
                }
            }

            // False only when none of the maxNumberOfRetry sends was acknowledged.
            return ackReceived;
        }

        /// <summary>
        /// Writes only the entries of confNew whose string value differs from the matching entry in
        /// confActual, or that have no match there. It returns the count acknowledged. Entries that
        /// exist only in confActual are ignored, and values are compared as strings, not as bytes.
        /// </summary>
        public short setConfigChangeOnly(SerialPort sp, DicoConf confActual,DicoConf confNew)
        {
            short succesCnt = 0;

            //pour chaque EntryConf
            EntryConf ecActual;
            foreach (EntryConf ecNew in confNew._entries)
            {
                ecActual = confActual.getEntryConf(ecNew.eDesc._idxPeriph, ecNew.eDesc._idx, ecNew.eDesc._ssIdx);
                //on ecrit seulement si la valeur de la nouvel entry est diff de la valeur actuelle ou pas de valeur actuelle
                if (ecActual == null || ecActual.getValueString() != ecNew.getValueString())
                {
                    //on ecrit cette Entry en RAM avec ACK
                    if (setEntryConfig(ecNew, sp, true) == true)
                    {
                        succesCnt++;
                    }
                }
            }

            //on retourne la reussite de l'ecriture
            return succesCnt;
        }
        #endregion

        /// <summary>
        /// Sends the save-user-flash command to e_CmdMSP without checking any response. It then
        /// blocks the calling thread for 500 ms.
        /// </summary>
        public void saveUserFlash(SerialPort sp)
        {
            //requete de sauvegarde des configurations actuelles en flash
            ezRequestTrame request = ezRequestBuilder.BuildSaveUserFlash(ezDicoPeriph.e_CmdMSP, useSession);
            ezRequestBuilder.manageSetRequest(sp, request);
            System.Threading.Thread.Sleep(500);
        }
        /// <summary>
        /// Two steps, each followed by a blocking wait. First it writes 8 zero bytes to e_CmdMSP
        /// index 254 sub-index 1 and waits 300 ms. Then it sends the save-user-flash command and
        /// waits 500 ms. No response is checked.
        /// </summary>
        public void saveUserFlash_E_Box(SerialPort sp)
        {

            ezRequestTrame request;
            byte[] patch = new byte[8] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

            request = ezRequestBuilder.BuildSetRequest(ezDicoPeriph.e_CmdMSP, 254, 1, 8, patch, useSession);
            ezRequestBuilder.manageSetRequest(sp, request);
            System.Threading.Thread.Sleep(300);

            //requete de sauvegarde des configurations actuelles en flash
            request = ezRequestBuilder.BuildSaveUserFlash(ezDicoPeriph.e_CmdMSP, useSession);
            ezRequestBuilder.manageSetRequest(sp, request);
            System.Threading.Thread.Sleep(500);
        }
        /// <summary>
        /// Same first step as saveUserFlash_E_Box, but sent to peripheral dp. The save is then a
        /// one-byte write of 1 to index 255 sub-index 1 of dp, not BuildSaveUserFlash.
        /// </summary>
        public void saveUserFlash_E_periph(SerialPort sp,ezDicoPeriph dp)
        {

            ezRequestTrame request;
            byte[] patch = new byte[8] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

            request = ezRequestBuilder.BuildSetRequest(dp, 254, 1, 8, patch, useSession);
            ezRequestBuilder.manageSetRequest(sp, request);
            System.Threading.Thread.Sleep(300);
            
            byte[] paramSave = new byte[1];
            paramSave[0] = 1;
            request = ezRequestBuilder.BuildSetRequest(dp, 255, 1, 1, paramSave, useSession);
            ezRequestBuilder.manageSetRequest(sp, request);
            System.Threading.Thread.Sleep(500);
        }

        /// <summary>
        /// Sends the save-default-flash command to e_CmdMSP, ignores the response and waits 500 ms.
        /// </summary>
        public void saveDefaultFlash(SerialPort sp)
        {
            //requete de sauvegarde des configurations actuelles en flash
            ezRequestTrame request = ezRequestBuilder.BuildSaveDefaultFlash(ezDicoPeriph.e_CmdMSP, useSession);
            ezRequestBuilder.manageSetRequest(sp, request);
            System.Threading.Thread.Sleep(500);
        }

        /// <summary>
        /// Sends the reboot command to e_CmdMSP, ignores the response and waits 500 ms.
        /// </summary>
        public void reboot(SerialPort sp)
        {
            ezRequestTrame request;
            //requete de reboot
            request = ezRequestBuilder.BuildRebootCmd(ezDicoPeriph.e_CmdMSP, useSession);
            ezRequestBuilder.manageSetRequest(sp, request);
            System.Threading.Thread.Sleep(500);
        }

        /// <summary>
        /// Finds the frame mode the device answers to by reading the 8-byte u64 entry at e_CmdMSP
        /// 5/8, first without a session and then with one. useSession ends up false if the first
        /// read worked and true otherwise, even when both failed. It returns the entry's string
        /// value, or empty if both reads failed.
        /// </summary>
        public string SearchCommType(SerialPort sp)
        {
            EntryDesc ed = new EntryDesc(ezDicoPeriph.e_CmdMSP, 5, 8, 8, EntryType.t_u64, 8);
            string result = string.Empty;

            // Written to the field, not a local, so the probe and every later request use this
            // mode.
            useSession = false;
            EntryConf deviceId = getEntryConfig(ed, sp);
            if (deviceId != null)
            {
                result = deviceId.getValueString();
            }
            else
            {
                useSession = true;
                deviceId = getEntryConfig(ed, sp);
                if (deviceId != null)
                {
                    result = deviceId.getValueString();
                }
            }
            // With an empty result, indiceSoft keeps its previous value.
            if (result != string.Empty)
            {
                // If the dictionary has no 8/12 entry, ed is null, getEntryConfig returns null and
                // indiceSoft becomes 0.
                ed = _dicoDesc.getEntryDesc(ezDicoPeriph.e_CmdMSP, 8, 12);
                deviceId = getEntryConfig(ed, sp);
                if (deviceId == null || !int.TryParse(deviceId.getValueString(), out indiceSoft))
                {
                    indiceSoft = 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Same two-mode probe as SearchCommType, but it reads entry 5/5 of e_CmdBox. On success it
        /// reads both version entries from e_CmdMSP: 8/12 into indiceSoft and 8/24 into
        /// ssindiceSoft, each 0 on failure.
        /// </summary>
        public string SearchCommTypeBox(SerialPort sp)
        {
            EntryDesc ed = new EntryDesc(ezDicoPeriph.e_CmdBox, 5, 5, 8, EntryType.t_u64, 8);
            string result = string.Empty;

            useSession = false;
            EntryConf deviceId = getEntryConfig(ed, sp);
            if (deviceId != null)
            {
                result = deviceId.getValueString();
            }
            else
            {
                useSession = true;
                deviceId = getEntryConfig(ed, sp);
                if (deviceId != null)
                {
                    result = deviceId.getValueString();
                }
            }
            if (result != string.Empty)
            {
                ed = _dicoDesc.getEntryDesc(ezDicoPeriph.e_CmdMSP, 8, 12);  //indice version soft
                deviceId = getEntryConfig(ed, sp);
                if (deviceId == null || !int.TryParse(deviceId.getValueString(), out indiceSoft))
                {
                    indiceSoft = 0;
                }

                ed = _dicoDesc.getEntryDesc(ezDicoPeriph.e_CmdMSP, 8, 24);    //indice version sous-soft
                deviceId = getEntryConfig(ed, sp);
                if (deviceId == null || !int.TryParse(deviceId.getValueString(), out ssindiceSoft))
                {
                    ssindiceSoft = 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Queries Win32_SerialPort through WMI and keeps the DeviceID (the port name) of each port
        /// whose Description equals the fixed string below. The returned count equals
        /// portNameList.Count. The list is empty when nothing matches.
        /// </summary>
        public static int SearchUsbBoxPort(out List<string> portNameList)
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * from WIN32_SerialPort"))
            using (ManagementObjectCollection queryObjs = searcher.Get())
            {
                portNameList = new List<string>();
                string devName;
                foreach (ManagementObject queryObj in queryObjs)
                {
                    devName = (string)queryObj.GetPropertyValue("Description");

                    if (devName == "STMicroelectronics Virtual COM Port")
                    {
                        portNameList.Add((string)queryObj.GetPropertyValue("DeviceID"));
                    }
                    // Each WMI object is disposed as soon as it has been checked.
                    queryObj.Dispose();
                }
            }

            return portNameList.Count;
        }

        /// <summary>
        /// Creates a port that is configured but not opened, at 57600 baud, no parity, one stop
        /// bit, 8 data bits and no handshake. Any exception during creation or configuration yields
        /// null, so callers must check for null before opening.
        /// </summary>
        public static SerialPort initPort(string portName)
        {
            try
            {
                SerialPort sp = new SerialPort(portName);

                if (sp.IsOpen)
                {
                    sp.Close();
                }

                sp.BaudRate = 57600;
                sp.Parity = Parity.None;
                sp.StopBits = StopBits.One;
                sp.DataBits = 8;
                sp.Handshake = Handshake.None;
                return sp;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same settings as initPort, applied to a SafeSerialPort whose name is set through
        /// PortName. It returns null if any step throws.
        /// </summary>
        public static SafeSerialPort SafeInitPort(string portName)
        {
            try
            {
                SafeSerialPort sp = new SafeSerialPort();
                sp.PortName = portName;

                if (sp.IsOpen)
                {
                    sp.Close();
                }

                sp.BaudRate = 57600;
                sp.Parity = Parity.None;
                sp.StopBits = StopBits.One;
                sp.DataBits = 8;
                sp.Handshake = Handshake.None;
                return sp;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
