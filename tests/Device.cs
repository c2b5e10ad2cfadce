using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using braroRia.ezComm;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The device stand-in, started by stubs/start-device.sh on its own port (or, with answer false,
// a pseudo-terminal pair with nothing behind it), and announced in its own EZ_SERIAL_PORTS file.
public sealed class Device : IDisposable
{
    public static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);
    public readonly string Port;
    readonly Process process;

    public Device(bool session = false, bool answer = true)
    {
        string dir = Path.Combine(Path.GetTempPath(), "ezT" + Guid.NewGuid().ToString("N").Substring(0, 8));
        Directory.CreateDirectory(dir);
        Port = Path.Combine(dir, "tty");
        Environment.SetEnvironmentVariable("EZ_SERIAL_PORTS", Path.Combine(dir, "ports"));
        ProcessStartInfo psi = answer
            ? new ProcessStartInfo("bash", Path.Combine(Root, "stubs", "start-device.sh") + " " + Port + (session ? " --session" : ""))
            : new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + Port + " pty,raw,echo=0,link=" + Port + ".dev");
        psi.UseShellExecute = false;
        psi.RedirectStandardOutput = true;
        process = Process.Start(psi);
        if (answer)
            Assert.Equal("ready", process.StandardOutput.ReadLine());
        else
            for (int i = 0; i < 50 && !File.Exists(Port); i++) Thread.Sleep(100);
    }

    static string FindRoot(string dir)
    {
        return File.Exists(Path.Combine(dir, "ezConfigS160.sln")) ? dir : FindRoot(Path.GetDirectoryName(dir.TrimEnd('/')));
    }

    public SerialPort Open()
    {
        SerialPort sp = ezBox.initPort(Port);
        sp.Open();
        return sp;
    }

    // the device's flash file (or another file beside it): key "periph idx ssIdx" to value in hex
    public Dictionary<string, string> Flash(string suffix = ".flash")
    {
        return File.ReadAllLines(Port + suffix).Where(l => !l.StartsWith("#")).ToDictionary(l => l.Substring(0, l.LastIndexOf(' ')), l => l.Substring(l.LastIndexOf(' ') + 1));
    }

    public void Dispose()
    {
        Process.Start("kill", process.Id.ToString()).WaitForExit();
        process.WaitForExit(3000);
        Directory.Delete(Path.GetDirectoryName(Port), true);
    }
}

// The panels' own controls, found by name as the designer names them
public static class Ui
{
    public static T Find<T>(Control parent, string name) where T : Control
    {
        return (T)parent.Controls.Find(name, true)[0];
    }

    public static void Raise(Control control, string method, EventArgs e)
    {
        typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
    }
}
