using System.Resources;
using System.Windows.Forms;
using GalveDex;
using Xunit;

// WinForms under Mono (libgdiplus, pango) is not safe from several test threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The unit's screens and the slips mended in GalveDex.</summary>
public class GalveDexTests
{
    static readonly ResourceManager rm = new ResourceManager("GalveDex.GalveDex_Strings", typeof(DDevice).Assembly);

    /// <summary>Shows the screen in a window, as the main form's tabs do, and pumps messages for ms.</summary>
    static Form Mostra(Control c)
    {
        Form f = new Form();
        f.Controls.Add(c);
        f.Show();
        FormMainTests.SulThreadDelTest(f);
        Application.DoEvents();
        Assert.True(c.Created);
        return f;
    }

    static T Trova<T>(Control c, string nome) where T : Control
    {
        return (T)c.Controls.Find(nome, true)[0];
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

    // ---- slips ----

    [Fact]
    public void EcuQueryAnsweredWithErrorGivesNoPanel()
    {
        using (var u = new UnitProcess("WBOX"))
        {
            XBlock ecu = new XBlock();
            DDevice.CopyCommunicationSettings(ecu, u.Connetti());
            Assert.Null(ecu.CreaControllo());
        }
    }

    [Fact]
    public void DeviceCharactersAbove127SurviveTheStream()
    {
        using (var u = new UnitProcess("WBOX"))
        {
            DDevice dev = u.Connetti();
            string nome = dev.fontConverter.UnicodeToDigidevice("Łódź Ąć", 0);
            Assert.True(dev.ScriviNomeImpianto(1, nome));
            Assert.Equal("Łódź Ąć", dev.fontConverter.DigideviceToUnicode(dev.LeggiNomeImpianto(1), 0));
        }
    }
}
