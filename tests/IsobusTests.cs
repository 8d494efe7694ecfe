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
    // functions is rescanned and the unit is picked from the second; its I/O views follow the unit's
    // broadcasts, and two firmware downloads by ETP each show their progress from zero.
    [Fact]
    public void UnitOnIsobusIsPickedAfterARescanShowsItsIOAndTakesFirmwareTwice()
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

            var cf = (ControlFunction)form.Tag;
            Pump(() => cf.ddEcu != null && cf.ddEcu.OutList.Count == 4 && cf.ddEcu.WeightMsg != null);
            form.Visible = true;
            Find<Button>(list).First(b => b.Text == "I/O").PerformClick();
            var view = Application.OpenForms.Cast<Form>().SelectMany(f => Find<UserControl_Mw_Out>(f)).First();
            Pump(() => Find<Label>(view).First(l => l.Name == "labelValue1").Text != "Off");

            ProgressBar bar = Find<ProgressBar>(list).Single();
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, new byte[5000]);
            for (int download = 0; download < 2; download++)
            {
                bool midway = false;
                lock (cf.networkInfo) cf.FirmwareUpdate(file, 0xFD);
                Pump(() => (midway |= bar.Value > 0 && bar.Value < bar.Maximum) && bar.Value == 0);
            }
            File.Delete(file);
            conn.Stop();
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray()) f.Dispose();
            Environment.SetEnvironmentVariable("PCAN_LOOPBACK", null);
        }
    }
}
