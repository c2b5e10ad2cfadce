/*
 * Reads one dictionary entry through an ezCommLink, always with session framing, so the payload
 * starts at offset 8. Each of up to three tries reserves the port, sends, and releases it through
 * IsolatedRequest. The caller must set link.ssp before reading.
 */
using braroRia.ezDico;
using System.IO.Ports;
using System.Windows.Forms;
using braroRia.Lib.Communication.ezSerialPort;

namespace braroRia.ezComm
{
    class ezPeriph
    {
        public ezCommLink link;
        public DicoConf dicoConf;

        public ezPeriph()
        {
            link = new ezCommLink();
        }

        public EntryConf getEntryConfig(EntryDesc ed)
        {
            // Fixed to true, so every request here uses session frames whatever mode the device
            // uses.
            bool useSession = true;
            //check des parametres d'entrée
            if (ed == null )
            {
                return null;
            }

            ezRequestTrame request = ezRequestBuilder.BuildGetRequest(ed._idxPeriph, (short)ed._idx, ed._ssIdx, ed._length, useSession);
            EntryConf ec = new EntryConf(ed);

            //Lance la requete autant de fois que demandee
            bool ackReceived = false;
            // The try count is fixed at 3 here, not taken from a retry setting.
            for (int i = 0; ackReceived == false && i < 3; i++)
            {
                // If the port could not be reserved within 200 ms, this is null and is passed to
                // DecodeAck as is.
                ezRequestTrame response = link.IsolatedRequest(request);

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

                    // Copies ed._length bytes starting at offset 8 of the response data.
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
    }
}
