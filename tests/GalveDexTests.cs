using System;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using GalveDex;
using Xunit;
using ZedGraph;

// WinForms under Mono (libgdiplus, pango) is not safe from several test threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The unit's screens and the slips mended in 002_GalveDex.</summary>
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

    /// <summary>Pumps messages until the condition holds, for at most 20 s.</summary>
    static void Attendi(Func<bool> condizione)
    {
        DateTime fine = DateTime.Now.AddSeconds(20);
        while (!condizione() && DateTime.Now < fine) Application.DoEvents();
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
    public void SmartKeyGoesToTheUnitAndTheDisplayFollows()
    {
        using (var u = new UnitProcess("SMRT"))
        {
            Smart smart = (Smart)u.Connetti();
            using (Form f = Mostra(new UserControlTermSmart(rm, smart)))
            {
                Trova<Button>(f, "btnUp").PerformClick();
                Smart.SmartDisplay d = new Smart.SmartDisplay();
                smart.ScreenSnapshot(ref d);
                Assert.Equal("20-20-50-31", d.Testo);   // "  P1": the key turned the page
                Assert.Equal(d.Segmenti[3], Trova<Display16Segmenti>(f, "display16Segmenti4").Segments);
            }
        }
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
    public void MasterWeightPageShowsTheWeightNow()
    {
        using (var u = new UnitProcess("WBOX"))
        {
            DPesa pesa = (DPesa)u.Connetti();
            UserControlConfigPeso c = new UserControlConfigPeso(rm, pesa);
            using (Form f = Mostra(c))
            {
                c.RefreshFocus();
                TabControl tab = Trova<TabControl>(f, "tabControl2");
                tab.SelectedTab = tab.TabPages["tabPageCampione"];
                double peso = 0;
                pesa.LeggiPesoTotale(0, ref peso);
                Assert.Equal(peso + " Kg", Trova<System.Windows.Forms.Label>(f, "labelPesoAttuale").Text);
            }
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

    [Fact]
    public void MuckScreenGetsTheIconsSpreader()
    {
        using (var u = new UnitProcess("ICON", "Muck Spreader"))
        {
            Icon icon = (Icon)u.Connetti();
            Assert.True(icon.Spreader.isMuck);
            using (Mostra(new UserControlMuck(rm, icon.Spreader))) { }
        }
    }

    [Fact]
    public void LogPlotsEveryChannel()
    {
        using (var u = new UnitProcess("WBOX"))
        {
            DPesa pesa = (DPesa)u.Connetti();
            pesa.NumeroChPeso = 2;
            UserControlLogPeso log = new UserControlLogPeso(rm, pesa);
            using (Form f = Mostra(log))
            {
                MenuStrip menu = log.Controls.OfType<MenuStrip>().First();
                CurveList curve = log.Controls.OfType<ZedGraphControl>().First().GraphPane.CurveList;
                menu.Items[0].PerformClick();
                Attendi(() => curve[0].Points.Count > 1);
                menu.Items[1].PerformClick();
                Assert.All(curve, c => Assert.True(c.Points.Count > 0));
            }
        }
    }

    [Fact]
    public void DebugIOPollsThePickedItems()
    {
        using (var u = new UnitProcess("XBLK"))
        {
            DEcu ecu = (DEcu)u.Connetti();
            UserControlDebugIO c = (UserControlDebugIO)ecu.CreaControllo();
            using (Form f = Mostra(c))
            {
                CheckedListBox lista = Trova<CheckedListBox>(f, "checkedListBoxIO");
                Assert.Equal(ecu.ListIOBase.Count, lista.Items.Count);
                DEcu.Motor mot = ecu.ListMotor[0];
                mot.I2T_Limit = -1;
                lista.SetItemChecked(lista.Items.IndexOf(mot), true);
                Assert.Same(mot.control, Trova<FlowLayoutPanel>(f, "flowLayoutPanelIO").Controls[0]);
                Attendi(() => mot.I2T_Limit != -1);
                Assert.NotEqual(-1, mot.I2T_Limit);
            }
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

    [Fact]
    public void AbortEndsOnlyTheWaitThatRuns()
    {
        using (var u = new UnitProcess("FIVE"))
        {
            Five five = (Five)u.Connetti();
            double peso = 0;
            five.TerminaOperazione();
            Assert.True(five.ProTerminalAttendiStatus(StatiTerminal.IDLE, ref peso));
        }
    }

    [Fact]
    public void ImuRowsHoldTheirOwnCommandsReply()
    {
        using (var u = new UnitProcess("WM1"))
        {
            WeightModule wm = (WeightModule)u.Connetti();
            UserControlIMU imu = new UserControlIMU(rm, wm);
            using (Form f = Mostra(imu))
            {
                ListView lista = imu.Controls.OfType<ListView>().First();
                string[] risposte = new[] { "G6", "G50", "G3", "G2", "G1" }.Select(c => wm.InviaRicevi(c + "\r", 1).Trim()).ToArray();
                Trova<Button>(f, "buttonStartIMU").PerformClick();
                Attendi(() => Enumerable.Range(1, 4).All(i => lista.Items[i].Text == risposte[i]));
                Trova<Button>(f, "buttonStopIMU").PerformClick();
                Assert.Equal(risposte.Skip(1), lista.Items.Cast<ListViewItem>().Skip(1).Select(r => r.Text));
            }
        }
    }
}
