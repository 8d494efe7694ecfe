using System;
using System.Diagnostics;
using System.IO;

/// <summary>Starts the unit stand-in (stubs/Unit) on free loopback ports; disposing ends it.</summary>
public sealed class UnitProcess : IDisposable
{
    readonly Process process;
    public readonly int TcpPort;
    public readonly int CanPort;

    public UnitProcess(string tag, string systemType = "")
    {
        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Unit.exe");
        var psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + tag + " \"" + systemType + "\" 0 0")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
        };
        process = Process.Start(psi);
        string[] line = process.StandardOutput.ReadLine().Split(' ');
        TcpPort = int.Parse(line[1]);
        CanPort = int.Parse(line[2]);
    }

    /// <summary>Connects a unit object over TCP and identifies it, as the main form does.</summary>
    public GalveDex.DDevice Connetti()
    {
        var dev = new GalveDex.DDevice();
        dev.IndirizzoIP = "127.0.0.1";
        dev.Porta = TcpPort;
        dev.TCPconnect();
        return GalveDex.DDevice.CreateActualDDevice(ref dev);
    }

    public void Dispose()
    {
        try { process.Kill(); } catch (InvalidOperationException) { }
        process.Dispose();
    }
}
