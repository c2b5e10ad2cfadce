// Stand-in for the wheel system (the control box and the wheel board behind it) on its USB
// virtual serial port. It answers the protocol described at the top of ezRequestBuilder from a
// table of entries keyed by (periph, idx, ssIdx), loaded from a flash file at start and on
// reboot. Usage: ezDevice PORT FLASHFILE [--session]; with --session it answers only session
// frames, without it only plain ones.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using braroRia.ezComm;

namespace ezDevice
{
    class Program
    {
        static Dictionary<string, byte[]> table;
        static string flashFile;
        static bool session;

        static void Main(string[] args)
        {
            flashFile = args[1];
            session = args.Contains("--session");
            Load();

            SerialPort sp = new SerialPort(args[0], 57600, Parity.None, 8, StopBits.One);
            sp.Open();
            Console.WriteLine("ready");
            while (true)
            {
                ezRequestTrame request = ezRequestBuilder.readTrame(sp, 1000);
                if (request != null) Answer(sp, request);
            }
        }

        // flash : une entree par ligne, "periph idx ssIdx octets en hexa"
        static void Load()
        {
            table = new Dictionary<string, byte[]>();
            foreach (string line in File.ReadAllLines(flashFile))
            {
                string[] f = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length != 4 || f[0].StartsWith("#")) continue;
                table[f[0] + " " + f[1] + " " + f[2]] = Enumerable.Range(0, f[3].Length / 2).Select(i => Convert.ToByte(f[3].Substring(2 * i, 2), 16)).ToArray();
            }
        }

        static void Save(string file)
        {
            File.WriteAllLines(file, table.Select(e => e.Key + " " + string.Concat(e.Value.Select(b => b.ToString("X2")))));
        }

        static void Send(SerialPort sp, byte cmd, IEnumerable<byte> data)
        {
            byte[] frame = new ezRequestTrame(cmd, data.ToArray()).toBytes();
            sp.Write(frame, 0, frame.Length);
        }

        static void Answer(SerialPort sp, ezRequestTrame request)
        {
            int header = session ? 8 : 4;
            if (((request.cmd & ezRequestBuilder.sessionFlag) != 0) != session || request.data.Length < header) return;

            byte[] head = request.data.Take(header).ToArray();
            byte[] rest = request.data.Skip(header).ToArray();
            string key = (ezDicoPeriph)head[header - 4] + " " + (head[header - 3] | head[header - 2] << 8) + " " + head[header - 1];
            byte[] reply = new byte[0];

            switch (request.cmd & ~ezRequestBuilder.sessionFlag)
            {
                case ezRequestBuilder.cmdRead:
                    byte[] value;
                    if (rest.Length < 1 || !table.TryGetValue(key, out value))
                    {
                        Send(sp, ezRequestBuilder.cmdRefused, head);
                        return;
                    }
                    reply = new byte[rest[0]];
                    Array.Copy(value, reply, Math.Min(value.Length, reply.Length));
                    break;
                case ezRequestBuilder.cmdWrite:
                case ezRequestBuilder.cmdWriteLost:
                    table[key] = rest;
                    // paramSave : 1 ecrit en 255/1 d'un periph sauve la flash
                    if (key.EndsWith(" 255 1") && rest.Length > 0 && rest[0] == 1) Save(flashFile);
                    if ((request.cmd & ~ezRequestBuilder.sessionFlag) == ezRequestBuilder.cmdWriteLost) return;
                    break;
                case ezRequestBuilder.cmdSaveUser:
                    Save(flashFile);
                    break;
                case ezRequestBuilder.cmdSaveDefault:
                    Save(flashFile + ".default");
                    break;
                case ezRequestBuilder.cmdReboot:
                    Send(sp, (byte)(request.cmd | ezRequestBuilder.ackFlag), head);
                    Load();
                    return;
                default:
                    return;
            }
            Send(sp, (byte)(request.cmd | ezRequestBuilder.ackFlag), head.Concat(reply));
        }
    }
}
