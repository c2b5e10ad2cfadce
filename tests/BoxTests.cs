using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using braroRia.ezComm;
using braroRia.ezDico;
using braroRia.Lib.Communication.ezSerialPort;
using Xunit;

// ezBox and ezCommLink against the device stand-in (stubs/ezDevice, sample flash.txt)
public class BoxTests
{
    /// <summary>
    /// Every entry here addresses the wheel board. tab defaults to 1, which means a single value.
    /// </summary>
    static EntryDesc Desc(ushort idx, byte ssIdx, byte length, EntryType type, ushort tab = 1)
    {
        return new EntryDesc(ezDicoPeriph.e_RoueSTM, idx, ssIdx, length, type, tab);
    }

    /// <summary>
    /// The description is always a single e_UInt16, whatever value the test sets.
    /// </summary>
    static EntryConf Conf(ushort idx, byte ssIdx, string value)
    {
        EntryConf ec = new EntryConf(Desc(idx, ssIdx, 1, EntryType.e_UInt16));
        ec.setValueString(value);
        return ec;
    }

    static string Read(ezBox box, SerialPort sp, ushort idx, byte ssIdx)
    {
        return box.getEntryConfig(Desc(idx, ssIdx, 1, EntryType.e_UInt16), sp).getValueString();
    }

    static DicoDesc SoftIndices()
    {
        DicoDesc dd = new DicoDesc();
        dd.entries.Add(new EntryDesc(ezDicoPeriph.e_CmdMSP, 8, 12, 2, EntryType.t_u16));
        dd.entries.Add(new EntryDesc(ezDicoPeriph.e_CmdMSP, 8, 24, 2, EntryType.t_u16));
        return dd;
    }

    [Fact]
    public void GetConfigAndMajConfig()
    {
        using (Device d = new Device())
        using (SerialPort sp = d.Open())
        {
            ezBox box = new ezBox(new DicoDesc());
            DicoDesc dd = new DicoDesc();
            dd.entries.Add(Desc(5, 14, 1, EntryType.e_UInt16));
            dd.entries.Add(Desc(1, 42, 10, EntryType.e_Int16, 5));
            dd.entries.Add(Desc(9, 9, 1, EntryType.e_Byte));
            DicoConf dc = box.getConfig(sp, dd);
            Assert.Equal(2, dc._entries.Count);
            // 5/14 holds 60 in the sample flash. Length 10 with tab 5 reads five signed 16-bit
            // values in one request.
            Assert.Equal("60", dc._entries[0].getValueString());
            Assert.Equal("0;0;-100;-100;0", dc._entries[1].getValueString());
            Assert.Equal(EntryConf.ValueStatusType.Ram, dc._entries[1].valueStatut);

            EntryConf missing = new EntryConf(dd.entries[2]);
            missing.setValueString("7");
            missing.valueStatut = EntryConf.ValueStatusType.Ram;
            dc.addEntryConf(missing);
            dc._entries[0].setValueString("1");
            // MajConfig rereads from the device. 5/14 returns to 60 instead of the local 1, and
            // the refused 9/9 comes back empty and marked Inconnu.
            box.MajConfig(sp, dc);
            Assert.Equal("60", dc._entries[0].getValueString());
            Assert.Equal("", missing.getValueString());
            Assert.Equal(EntryConf.ValueStatusType.Inconnu, missing.valueStatut);
        }
    }

    [Fact]
    public void SetConfigAndChangeOnly()
    {
        using (Device d = new Device())
        using (SerialPort sp = d.Open())
        {
            ezBox box = new ezBox(new DicoDesc());
            DicoConf dc = new DicoConf();
            dc.addEntryConf(Conf(5, 12, "25"));
            dc.addEntryConf(Conf(5, 14, "55"));
            // setConfig returns the number of entries it wrote, here both.
            Assert.Equal(2, box.setConfig(sp, dc));
            Assert.Equal("25", Read(box, sp, 5, 12));

            // 5/12 is the same in both and stays unsent; 5/14 is missing from the actual one
            DicoConf actual = new DicoConf();
            actual.addEntryConf(Conf(5, 12, "26"));
            DicoConf changed = new DicoConf();
            changed.addEntryConf(Conf(5, 12, "26"));
            changed.addEntryConf(Conf(5, 14, "45"));
            // Only 5/14 is counted. 5/12 has the same value in actual and changed, so it is
            // skipped and the device keeps 25, even though the device differs from both.
            Assert.Equal(1, box.setConfigChangeOnly(sp, actual, changed));
            Assert.Equal("25", Read(box, sp, 5, 12));
            Assert.Equal("45", Read(box, sp, 5, 14));

            Assert.True(box.setEntryConfig(Conf(5, 23, "1"), sp, false));
            Assert.Equal("1", Read(box, sp, 5, 23));
        }
    }

    [Fact]
    public void FlashSavesAndReboots()
    {
        using (Device d = new Device(true))
        using (SerialPort sp = d.Open())
        {
            ezBox box = new ezBox(new DicoDesc(), true);
            box.setEntryConfig(Conf(5, 12, "25"), sp, true);
            box.saveUserFlash(sp);
            // The flash file holds hex, so the value 25 appears as 19.
            Assert.Equal("19", d.Flash()["e_RoueSTM 5 12"]);
            box.setEntryConfig(Conf(5, 14, "55"), sp, true);
            box.reboot(sp);
            Assert.Equal("25", Read(box, sp, 5, 12));
            Assert.Equal("60", Read(box, sp, 5, 14));

            box.saveDefaultFlash(sp);
            // The default save writes to the separate .default file, holding the same hex value.
            Assert.Equal("19", d.Flash(".flash.default")["e_RoueSTM 5 12"]);

            box.saveUserFlash_E_Box(sp);
            // This call is expected to leave an eight-byte zero value under e_CmdMSP 254/1 in the
            // saved flash.
            Assert.Equal("0000000000000000", d.Flash()["e_CmdMSP 254 1"]);

            box.setEntryConfig(Conf(5, 39, "1"), sp, true);
            box.saveUserFlash_E_periph(sp, ezDicoPeriph.e_RoueSTM);
            box.reboot(sp);
            // 5/39 survives a reboot only if its value reached the flash file, which the periph
            // save must therefore have done.
            Assert.Equal("1", Read(box, sp, 5, 39));
        }
    }

    [Fact]
    public void SearchCommTypeOnPlainAndSessionDevices()
    {
        foreach (bool session in new[] { false, true })
            using (Device d = new Device(session))
            using (SerialPort sp = d.Open())
            {
                ezBox box = new ezBox(SoftIndices(), !session);
                // The box is built with !session, the opposite of the device's framing.
                // SearchCommType still sets useSession to match the device, and both framings
                // return the same lists.
                Assert.Equal("1;2;3;4;5;6;7;8", box.SearchCommType(sp));
                Assert.Equal(session, box.useSession);
                Assert.Equal(7, box.indiceSoft);

                Assert.Equal("17;18;19;20;21;22;23;24", box.SearchCommTypeBox(sp));
                Assert.Equal(7, box.indiceSoft);
                // The box search leaves indiceSoft at 7 and sets ssindiceSoft to 3.
                Assert.Equal(3, box.ssindiceSoft);
            }
    }

    [Fact]
    public void SearchCommTypeWithNothingOnTheLine()
    {
        using (Device d = new Device(false, false))
        using (SerialPort sp = d.Open())
        {
            ezBox box = new ezBox(SoftIndices());
            box.indiceSoft = 4;
            // With answer false the Device is only a pseudo-terminal pair with nothing behind it.
            // SearchCommType returns an empty string and keeps the indiceSoft set just before.
            Assert.Equal("", box.SearchCommType(sp));
            Assert.Equal(4, box.indiceSoft);
        }
    }

    [Fact]
    public void SearchUsbBoxPortAndInitPort()
    {
        using (Device d = new Device())
        {
            // Adds a second announced port with another description. The count of 1 shows that
            // only the device's port is returned.
            File.AppendAllText(Path.Combine(Path.GetDirectoryName(d.Port), "ports"), "/dev/ttyS0\tCommunications Port\n");
            List<string> ports;
            Assert.Equal(1, ezBox.SearchUsbBoxPort(out ports));
            Assert.Equal(new[] { d.Port }, ports);
            Assert.Equal(1, ezCommLink.SearchUsbBoxPort(out ports));

            foreach (SerialPort sp in new[] { ezBox.initPort(d.Port), ezCommLink.initPort(d.Port), ezBox.SafeInitPort(d.Port) })
            {
                Assert.False(sp.IsOpen);
                Assert.Equal(57600, sp.BaudRate);
                Assert.Equal(8, sp.DataBits);
                Assert.Equal(Parity.None, sp.Parity);
                Assert.Equal(StopBits.One, sp.StopBits);
            }
            Assert.Null(ezBox.SafeInitPort(""));
        }
        System.Environment.SetEnvironmentVariable("EZ_SERIAL_PORTS", "/nonexistent/ports");
        List<string> none;
        Assert.Equal(0, ezBox.SearchUsbBoxPort(out none));
    }

    [Fact]
    public void IsolatedRequestsFromTwoThreads()
    {
        using (Device d = new Device())
        {
            ezCommLink link = new ezCommLink();
            link.ssp = ezBox.SafeInitPort(d.Port);
            ezRequestTrame[] requests = { ezRequestBuilder.BuildGetRequest(ezDicoPeriph.e_RoueSTM, 5, 12, 1, false), ezRequestBuilder.BuildGetRequest(ezDicoPeriph.e_RoueSTM, 5, 14, 1, false) };
            // Two requests run on separate threads through one link. Both get answers, and the
            // link's port is closed once they finish.
            Task<ezRequestTrame>[] tasks = requests.Select(r => Task.Run(() => link.IsolatedRequest(r))).ToArray();
            Task.WaitAll(tasks);
            Assert.True(ezRequestBuilder.DecodeAck(requests[0], tasks[0].Result, false));
            // data[4] is the first byte after the four-byte plain header. 0x3C is 60, the flash
            // value of 5/14.
            Assert.Equal(0x3C, tasks[1].Result.data[4]);
            Assert.False(link.ssp.IsOpen);

            // a wait that times out neither reserves the port nor spoils the later release
            Assert.True(link.ReservePort());
            // While the first reservation is held, a second one from another thread waits 10 ms
            // and fails.
            Assert.False(Task.Run(() => link.ReservePort(10)).Result);
            link.ReleasePort();
            // After the release, a new request can take the port again.
            Assert.NotNull(link.IsolatedRequest(requests[1]));

            // a port that fails to open gives the semaphore back
            link.ssp = ezBox.SafeInitPort(d.Port + "-gone");
            Assert.ThrowsAny<System.IO.IOException>(() => link.ReservePort());
            // The second call throws like the first instead of waiting, which shows the failed
            // open left the reservation free.
            Assert.ThrowsAny<System.IO.IOException>(() => link.ReservePort());
        }
    }
}
