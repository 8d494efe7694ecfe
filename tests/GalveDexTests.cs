using System;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using GalveDex;
using Xunit;
using ZedGraph;

/// <summary>The unit's screens and the slips mended in 002_GalveDex.</summary>
public class GalveDexTests
{
    static readonly ResourceManager rm = new ResourceManager("GalveDex.GalveDex_Strings", typeof(DDevice).Assembly);

    static DDevice Connetti(UnitProcess u)
    {
        DDevice dev = new DDevice();
        dev.IndirizzoIP = "127.0.0.1";
        dev.Porta = u.TcpPort;
        dev.TCPconnect();
        return DDevice.CreateActualDDevice(ref dev);
    }

    /// <summary>Shows the screen in a window, as the main form's tabs do, and pumps messages for ms.</summary>
    static Form Mostra(Control c, int ms = 0)
    {
        Form f = new Form();
        f.Controls.Add(c);
        f.Show();
        DateTime fine = DateTime.Now.AddMilliseconds(ms);
        do Application.DoEvents(); while (DateTime.Now < fine);
        Assert.True(c.Created);
        return f;
    }

    static T Trova<T>(Control c, string nome) where T : Control
    {
        return (T)c.Controls.Find(nome, true)[0];
    }

    [Fact]
    public void TermWboxShows()
    {
        using (Mostra(new UserControlTermWbox(rm, new WBox()))) { }
    }

    [Fact]
    public void TermSmartShows()
    {
        using (Mostra(new UserControlTermSmart(rm, new Smart()))) { }
    }

    [Fact]
    public void TermNextShows()
    {
        using (Mostra(new UserControlTermNext(rm, new Next()))) { }
    }

    [Fact]
    public void TermIconHidesSendBelowInstaller()
    {
        using (Form f1 = Mostra(new UserControlTermIcon(rm, new Icon())))
        using (Form f2 = Mostra(new UserControlTermIcon(rm, new Icon { LivelloDiAccesso = DDevice.LivelliDiAccesso.INSTALLER })))
        {
            Assert.False(Trova<Button>(f1, "btnSendScreen").Visible);
            Assert.True(Trova<Button>(f2, "btnSendScreen").Visible);
        }
    }

    [Fact]
    public void ConfigPesoKeepsSystemCalibrationOnlyForSupervisor()
    {
        using (Form f1 = Mostra(new UserControlConfigPeso(rm, new WBox())))
        using (Form f2 = Mostra(new UserControlConfigPeso(rm, new WBox { LivelloDiAccesso = DDevice.LivelliDiAccesso.SUPERVISOR })))
        {
            Assert.Equal(3, Trova<TabControl>(f1, "tabControl2").TabPages.Count);
            Assert.Equal(4, Trova<TabControl>(f2, "tabControl2").TabPages.Count);
        }
    }

    [Fact]
    public void FeederMixerHidesDefaultsBelowInstaller()
    {
        using (Form f = Mostra(new UserControlFeederMixer(rm, new Next().GetFeederMixer())))
        {
            Assert.False(Trova<Button>(f, "btnDefCompo").Visible);
        }
    }

    [Fact]
    public void ImuShows()
    {
        using (Mostra(new UserControlIMU(rm, new WeightModule()))) { }
    }

    [Fact]
    public void GraphWindowShowsFiveChannelBoxes()
    {
        using (FormGraph f = new FormGraph(rm))
        {
            f.Show();
            Application.DoEvents();
            Assert.Equal(5, f.Controls.Find("flowLayoutPanel1", true)[0].Controls.OfType<UserControlLogPesoBox>().Count());
        }
    }
}
