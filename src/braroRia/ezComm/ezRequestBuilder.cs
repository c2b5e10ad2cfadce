using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;

namespace braroRia.ezComm
{
    /// <summary>
    /// Protocole de requete :
    /// trame = 0xA5, N, CMD, DATA (N octets), SUM avec SUM = (N + CMD + octets de DATA) &amp; 0xFF.
    /// CMD : 0x01 lecture, 0x02 ecriture avec ack, 0x03 ecriture sans ack, 0x04 sauvegarde flash
    /// utilisateur, 0x05 sauvegarde flash defaut, 0x06 reboot. En session, CMD porte le bit 0x40 et
    /// DATA commence par un compteur de session (UInt32 little-endian), nouveau a chaque requete.
    /// Puis la cle (periph, idx bas, idx haut, ssIdx), suivie de la longueur pour une lecture, des
    /// octets de valeur pour une ecriture, de rien pour sauvegarde et reboot (cle periph, 0, 0, 0).
    /// Reponse : CMD | 0x80, meme entete et cle, puis la valeur pour une lecture ; 0x7F si
    /// l'entree n'existe pas.
    /// </summary>
    public class ezRequestBuilder
    {
        public const byte startByte = 0xA5;
        public const byte cmdRead = 0x01;
        public const byte cmdWrite = 0x02;
        public const byte cmdWriteLost = 0x03;
        public const byte cmdSaveUser = 0x04;
        public const byte cmdSaveDefault = 0x05;
        public const byte cmdReboot = 0x06;
        public const byte sessionFlag = 0x40;
        public const byte ackFlag = 0x80;
        public const byte cmdRefused = 0x7F;

        //attente d'une reponse, en ms
        const int replyTimeout = 200;

        static int sessionCounter = 0;

        static ezRequestTrame build(byte cmd, ezDicoPeriph periph, short idx, byte ssIdx, byte[] rest, bool useSession)
        {
            List<byte> data = new List<byte>();
            if (useSession)
            {
                cmd |= sessionFlag;
                data.AddRange(BitConverter.GetBytes((UInt32)Interlocked.Increment(ref sessionCounter)));
            }
            data.Add((byte)periph);
            data.Add((byte)idx);
            data.Add((byte)(idx >> 8));
            data.Add(ssIdx);
            data.AddRange(rest);
            return new ezRequestTrame(cmd, data.ToArray());
        }

        static byte[] valueBytes(byte length, byte[] value)
        {
            byte[] v = new byte[length];
            Array.Copy(value, v, Math.Min(length, value.Length));
            return v;
        }

        public static ezRequestTrame BuildGetRequest(ezDicoPeriph periph, short idx, byte ssIdx, byte length, bool useSession)
        {
            return build(cmdRead, periph, idx, ssIdx, new byte[] { length }, useSession);
        }

        public static ezRequestTrame BuildSetRequest(ezDicoPeriph periph, short idx, byte ssIdx, byte length, byte[] value, bool useSession)
        {
            return build(cmdWrite, periph, idx, ssIdx, valueBytes(length, value), useSession);
        }

        public static ezRequestTrame BuildSetLostRequest(ezDicoPeriph periph, short idx, byte ssIdx, byte length, byte[] value, bool useSession)
        {
            return build(cmdWriteLost, periph, idx, ssIdx, valueBytes(length, value), useSession);
        }

        public static ezRequestTrame BuildSaveUserFlash(ezDicoPeriph periph, bool useSession)
        {
            return build(cmdSaveUser, periph, 0, 0, new byte[0], useSession);
        }

        public static ezRequestTrame BuildSaveDefaultFlash(ezDicoPeriph periph, bool useSession)
        {
            return build(cmdSaveDefault, periph, 0, 0, new byte[0], useSession);
        }

        public static ezRequestTrame BuildRebootCmd(ezDicoPeriph periph, bool useSession)
        {
            return build(cmdReboot, periph, 0, 0, new byte[0], useSession);
        }

        public static ezRequestTrame manageGetRequest(SerialPort sp, ezRequestTrame request)
        {
            return exchange(sp, request, true);
        }

        //une ecriture sans ack n'attend pas de reponse
        public static ezRequestTrame manageSetRequest(SerialPort sp, ezRequestTrame request)
        {
            return exchange(sp, request, (request.cmd & ~sessionFlag) != cmdWriteLost);
        }

        static ezRequestTrame exchange(SerialPort sp, ezRequestTrame request, bool waitReply)
        {
            if (sp == null || !sp.IsOpen)
            {
                return null;
            }
            try
            {
                sp.DiscardInBuffer();
                byte[] frame = request.toBytes();
                sp.Write(frame, 0, frame.Length);
                return waitReply ? readTrame(sp, replyTimeout) : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        //lit une trame valide, null si aucune dans le temps donne
        public static ezRequestTrame readTrame(SerialPort sp, int timeout)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeout);
            List<byte> buf = new List<byte>();
            byte[] one = new byte[1];

            while (true)
            {
                int left = (int)(end - DateTime.Now).TotalMilliseconds;
                if (left <= 0)
                {
                    return null;
                }
                sp.ReadTimeout = left;
                try
                {
                    if (sp.Read(one, 0, 1) < 1) continue;
                }
                catch (TimeoutException)
                {
                    return null;
                }
                buf.Add(one[0]);
                if (buf[0] != startByte)
                {
                    buf.Clear();
                }
                else if (buf.Count >= 3 && buf.Count == buf[1] + 4)
                {
                    byte[] data = buf.GetRange(3, buf[1]).ToArray();
                    if (ezRequestTrame.checkSum(buf[1], buf[2], data) == buf[buf.Count - 1])
                    {
                        return new ezRequestTrame(buf[2], data);
                    }
                    buf.Clear();
                }
            }
        }

        //vrai pour l'ack de cette requete : meme entete et cle, et la valeur entiere pour une lecture
        public static bool DecodeAck(ezRequestTrame request, ezRequestTrame response, bool useSession)
        {
            int header = useSession ? 8 : 4;
            if (request == null || response == null || response.cmd != (request.cmd | ackFlag))
            {
                return false;
            }
            if (request.data.Length < header || response.data.Length < header)
            {
                return false;
            }
            for (int i = 0; i < header; i++)
            {
                if (response.data[i] != request.data[i]) return false;
            }
            if ((request.cmd & ~sessionFlag) == cmdRead)
            {
                return request.data.Length > header && response.data.Length >= header + request.data[header];
            }
            return true;
        }
    }
}
