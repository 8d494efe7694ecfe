using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using CalvoVia;
using GalveDex;
using Peak.Can.Basic;
using Xunit;

public class IsobusTests
{
    const byte UnitSA = 0x80;
    readonly List<CanMsg> sent = new List<CanMsg>();
    int dtCount;

    static CanMsg Frame(uint id, params byte[] data)
    {
        var m = new CanMsg();
        m.Id = id;
        Array.Copy(data, m.Data, data.Length);
        return m;
    }

    // A network on which a DD unit (manufacturer 842) has claimed address 0x80.
    IsobusNetwork NetWithUnit(out ControlFunction cf)
    {
        var net = new IsobusNetwork(sent.Add, null);
        net.ParseNewMsg(Frame(0x18EEFF00u | UnitSA, 0x01, 0x00, 0x40, 0x69, 0x00, 0x00, 0x00, 0xA0));
        while (!net.Task()) { }
        cf = net.ControlFunctionList.Single();
        return net;
    }

    // The unit's side of the frames the PC sent: firmware request, ETP sent to the unit (CTS, EoMA)
    // and ETP sent by the unit (DPO and data, each followed by a tick).
    void Peer(IsobusNetwork net, byte[] payload, uint pgn)
    {
        CanMsg[] todo = sent.ToArray();
        sent.Clear();
        byte[] p = { (byte)pgn, (byte)(pgn >> 8), (byte)(pgn >> 16) };
        foreach (CanMsg m in todo)
        {
            uint toPc = (uint)m.SA << 8 | UnitSA;
            if (m.PF == 239 && m.Data[0] == 0xFA) net.ParseNewMsg(Frame(0x18EF0000 | toPc, 0xFB));
            int total = (payload.Length + 6) / 7;
            if ((m.PF == 200 && m.Data[0] == 0x14) || (m.PF == 199 && ++dtCount % 255 == 0 && dtCount < total))
                net.ParseNewMsg(Frame(0x1CC80000 | toPc, 0x15, (byte)Math.Min(255, total - dtCount), (byte)(dtCount + 1), (byte)((dtCount + 1) >> 8), 0, p[0], p[1], p[2]));
            if (m.PF == 199 && dtCount == total)
                net.ParseNewMsg(Frame(0x1CC80000 | toPc, 0x17, (byte)payload.Length, (byte)(payload.Length >> 8), 0, 0, p[0], p[1], p[2]));
            if (m.PF == 200 && m.Data[0] == 0x15)
            {
                int n = m.Data[1], off = (m.Data[2] | m.Data[3] << 8) - 1;
                net.ParseNewMsg(Frame(0x1CC80000 | toPc, 0x16, (byte)n, (byte)off, (byte)(off >> 8), 0, p[0], p[1], p[2]));
                net.Task();
                for (int i = 1; i <= n; i++)
                {
                    var dt = Frame(0x1CC70000 | toPc, (byte)i);
                    for (int k = 0; k < 7 && (off + i - 1) * 7 + k < payload.Length; k++) dt.Data[1 + k] = payload[(off + i - 1) * 7 + k];
                    net.ParseNewMsg(dt);
                    net.Task();
                }
            }
        }
    }

    [Fact]
    public void EtpMessageFromUnitIsReceived()
    {
        ControlFunction cf;
        var net = NetWithUnit(out cf);
        byte[] sw = Enumerable.Repeat((byte)'A', 1800).ToArray();
        net.ParseNewMsg(Frame(0x1CC8F900 | UnitSA, 0x14, 1800 & 0xFF, 1800 >> 8, 0, 0, 0xDA, 0xFE, 0x00));
        for (int t = 0; t < 3000 && cf.EcuSwInfo == null; t++)
        {
            net.Task();
            Peer(net, sw, IsoD.PGN_ECU_SW);
        }
        Assert.Equal(new string('A', 1800), cf.EcuSwInfo);
    }

    [Fact]
    public void SecondFirmwareDownloadShowsProgress()
    {
        ControlFunction cf;
        var net = NetWithUnit(out cf);
        var uc = (UC_ControlFunction)cf.GetControl();
        IntPtr handle = uc.Handle;
        ProgressBar bar = uc.Controls.OfType<ProgressBar>().Single();
        string file = Path.GetTempFileName();
        byte[] image = new byte[3000];
        File.WriteAllBytes(file, image);
        bool midway = false;
        for (int download = 0; download < 2; download++)
        {
            dtCount = 0;
            midway = false;
            cf.FirmwareUpdate(file, 0xFD);
            for (int t = 0, tail = 0; t < 5000 && tail < 20; t++)
            {
                net.Task();
                Peer(net, image, 61184);
                Application.DoEvents();
                midway |= bar.Value > 0 && bar.Value < bar.Maximum;
                if (dtCount == 429) tail++;
            }
        }
        File.Delete(file);
        Assert.True(midway);
    }

    [Fact]
    public void TimeStringShowsTimestampWhenNotPeriod()
    {
        var msg = new TPCANMsgFD { DATA = new byte[64] };
        new MessageStatus(msg, 2000, 0);
        var status = new MessageStatus(msg, 5000, 1);
        Assert.Equal((3.0).ToString("F1"), status.TimeString);
        status.ShowingPeriod = false;
        Assert.Equal((5.0).ToString("F1"), status.TimeString);
    }

    static IEnumerable<T> Find<T>(Control c) where T : Control
    {
        foreach (Control x in c.Controls)
        {
            if (x is T) yield return (T)x;
            foreach (T y in Find<T>(x)) yield return y;
        }
    }

    static void Pump(Func<bool> done)
    {
        for (var sw = Stopwatch.StartNew(); !done() && sw.ElapsedMilliseconds < 15000; System.Threading.Thread.Sleep(10))
            Application.DoEvents();
        Assert.True(done());
    }

    // Connections.Start with the PCAN name, as the program connects: the first list of control
    // functions is rescanned, the unit is picked from the second and identified over the byte stream;
    // its I/O views follow the unit's broadcasts.
    [Fact]
    public void UnitOnIsobusIsPickedAndIdentified()
    {
        using (var unit = new UnitProcess("WBOX"))
        {
            Environment.SetEnvironmentVariable("PCAN_LOOPBACK", "127.0.0.1:" + unit.CanPort);
            var conn = new Connections();
            string pcan = conn.PortListGet().Last();
            FormAvanzateCan form = null;
            FlowLayoutPanel list = null;
            int installs = 0;
            var timer = new Timer { Interval = 20 };
            timer.Tick += (o, e) =>
            {
                if (form != null || (form = Application.OpenForms.OfType<FormAvanzateCan>().FirstOrDefault()) == null) return;
                list = Find<FlowLayoutPanel>(form).Single();
                list.ControlAdded += (o2, e2) => list.BeginInvoke(new MethodInvoker(() =>
                    Find<Button>(++installs == 1 ? (Control)form : list).First(b => b.Text == (installs == 1 ? "Address Claim" : "Select")).PerformClick()));
            };
            Application.DoEvents();
            timer.Start();
            DDevice dev = new DDevice();
            Assert.True(conn.Start(dev, new SerialPort(), pcan));
            timer.Dispose();
            Assert.Equal(2, installs);
            Assert.Single(list.Controls);
            Assert.IsType<WBox>(DDevice.CreateActualDDevice(ref dev));

            var cf = (ControlFunction)form.Tag;
            Pump(() => cf.ddEcu != null && cf.ddEcu.OutList.Count == 4 && cf.ddEcu.WeightMsg != null);
            form.Visible = true;
            Find<Button>(list).First(b => b.Text == "I/O").PerformClick();
            var view = Application.OpenForms.Cast<Form>().SelectMany(f => Find<UserControl_Mw_Out>(f)).First();
            Pump(() => Find<Label>(view).First(l => l.Name == "labelValue1").Text != "Off");
            conn.Stop();
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray()) f.Dispose();
            Environment.SetEnvironmentVariable("PCAN_LOOPBACK", null);
        }
    }
}
