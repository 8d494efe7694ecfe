using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GalveDex;
using Xunit;

/// <summary>The main form: connect, the unit's screens in tabs and their jobs, the menus.</summary>
public class FormMainTests
{
    /// <summary>The main form connected over TCP to the unit stand-in.</summary>
    static FormMain Connetti(UnitProcess u)
    {
        FormMain f = new FormMain();
        f.Show();
        Trova<TextBox>(f, "textBoxIP").Text = "127.0.0.1";
        Trova<NumericUpDown>(f, "numericUpDownPorta").Value = u.TcpPort;
        Clicca(f, "buttonConnetti");
        return f;
    }

    static T Trova<T>(Control c, string nome) where T : Control
    {
        return (T)c.Controls.Find(nome, true).First(x => x is T);
    }

    static string[] Schede(Form f)
    {
        return Trova<TabControl>(f, "tabControlSchermi").TabPages.Cast<TabPage>().Select(t => t.Controls[0].Name).ToArray();
    }

    /// <summary>Shows the tabs a control lies on, as a user must before using it.</summary>
    static T Mostra<T>(T c) where T : Control
    {
        var pagine = new Stack<TabPage>();
        for (Control p = c; p != null; p = p.Parent)
            if (p is TabPage) pagine.Push((TabPage)p);
        foreach (TabPage p in pagine) ((TabControl)p.Parent).SelectedTab = p;
        return c;
    }

    static void Clicca(Control c, string nome)
    {
        Mostra(Trova<Button>(c, nome)).PerformClick();
    }

    static void Menu(Form f, string nome)
    {
        f.MainMenuStrip.Items.Find(nome, true)[0].PerformClick();
    }

    /// <summary>Pumps messages until done() or 15 s.</summary>
    static void Attendi(Func<bool> done)
    {
        for (var sw = Stopwatch.StartNew(); !done() && sw.ElapsedMilliseconds < 15000; System.Threading.Thread.Sleep(10))
            Application.DoEvents();
        Assert.True(done());
    }

    static IEnumerable<Control> Tutti(Control c)
    {
        foreach (Control x in c.Controls)
        {
            yield return x;
            foreach (Control y in Tutti(x)) yield return y;
        }
    }

    /// <summary>
    /// Answers the modal dialogs a job opens, as a user would: a file dialog gets the next path
    /// typed in and Save/Open, the password dialog the next text and OK, a message box its first
    /// button (OK, Yes).
    /// </summary>
    sealed class Utente : IDisposable
    {
        readonly Timer timer = new Timer { Interval = 100 };
        readonly Queue<string> risposte;
        public int Messaggi;

        public Utente(params string[] risposte)
        {
            this.risposte = new Queue<string>(risposte);
            timer.Tick += Rispondi;
            timer.Start();
        }

        void Rispondi(object sender, EventArgs e)
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(x => x.Modal && x.Visible).ToArray())
            {
                List<Control> c = Tutti(f).ToList();
                ComboBox nomeFile = c.OfType<ComboBox>().FirstOrDefault(x => x.DropDownStyle == ComboBoxStyle.DropDown);
                Button b;
                if (nomeFile != null)
                {
                    nomeFile.Text = risposte.Dequeue();
                    b = c.OfType<Button>().First(x => x.Text == "Save" || x.Text == "Open");
                }
                else if (f is FormPassword)
                {
                    Trova<TextBox>(f, "textBoxPassword").Text = risposte.Dequeue();
                    b = Trova<Button>(f, "buttonOk");
                }
                else
                {
                    Messaggi++;
                    b = c.OfType<Button>().First();
                }
                f.BeginInvoke(new MethodInvoker(b.PerformClick));
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }

    [Fact]
    public void WboxShowsItsScreensOverTcp()
    {
        using (var u = new UnitProcess("WBOX"))
        using (FormMain f = Connetti(u))
        {
            Assert.Contains("SN WBOX00001234", Trova<Label>(f, "labelInfo").Text);
            Assert.Equal(new[] { "UserControlTermWbox", "UserControlConfigPeso", "UserControlLogPeso" }, Schede(f));
        }
    }

    static int Neri(System.Drawing.Image img)
    {
        var b = (System.Drawing.Bitmap)img;
        int n = 0;
        for (int x = 0; x < b.Width; x++)
            for (int y = 0; y < b.Height; y++)
                if (b.GetPixel(x, y).GetBrightness() < 0.5) n++;
        return n;
    }

    static string FileTemp(string ext)
    {
        return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ext);
    }

    [Fact]
    public void TermWboxAcquiresAndSavesTheScreen()
    {
        string file = FileTemp(".bmp");
        using (var u = new UnitProcess("WBOX"))
        using (FormMain f = Connetti(u))
        using (new Utente(file))
        {
            Clicca(f, "buttonWBAcquire");
            Assert.True(Neri(Trova<PictureBox>(f, "pictureBox2").Image) > 0);
            Clicca(f, "buttonWBSave");
        }
        using (var bmp = new System.Drawing.Bitmap(file)) Assert.Equal(240, bmp.Width);
        File.Delete(file);
    }

    [Fact]
    public void TermWboxKeysEncoderAndOff()
    {
        using (var u = new UnitProcess("WBOX"))
        using (FormMain f = Connetti(u))
        using (var utente = new Utente())
        {
            PictureBox pic = Trova<PictureBox>(f, "pictureBox2");
            Clicca(f, "buttonWBAcquire");
            int peso = Neri(pic.Image);
            Clicca(f, "buttonWBMenu");
            int pagina1 = Neri(pic.Image);
            Assert.NotEqual(peso, pagina1);
            Clicca(f, "buttonWBEncPiu");
            Assert.NotEqual(pagina1, Neri(pic.Image));
            Clicca(f, "buttonWBOff");
            Clicca(f, "buttonWBAcquire");
            Assert.Equal(1, utente.Messaggi);
            Assert.Equal(0, Neri(pic.Image));
        }
    }

    [Fact]
    public void TermSmartAcquiresKeysCopiesAndSaves()
    {
        string file = FileTemp(".bmp");
        using (var u = new UnitProcess("SMRT"))
        using (FormMain f = Connetti(u))
        using (var utente = new Utente(file))
        {
            Display16Segmenti cifra = Trova<Display16Segmenti>(f, "display16Segmenti1");
            Clicca(f, "button5");
            int peso = cifra.Segments;
            Assert.NotEqual(0, peso);
            Clicca(f, "btnUp");
            Assert.NotEqual(peso, cifra.Segments);
            Clicca(f, "buttonCopyBmp");
            Assert.Equal(1, utente.Messaggi);
            Clicca(f, "button4");
        }
        Assert.True(File.Exists(file));
        File.Delete(file);
    }

    [Fact]
    public void TermNextAcquiresAndSaves()
    {
        string file = FileTemp(".bmp");
        using (var u = new UnitProcess("NEXT"))
        using (FormMain f = Connetti(u))
        using (new Utente(file))
        {
            Assert.Equal(new[] { "UserControlTermNext", "UserControlConfigPeso", "UserControlLogPeso", "UserControlFeederMixer" }, Schede(f));
            Clicca(f, "button5");
            Assert.NotEqual(0, Trova<Display16Segmenti>(f, "display16Segmenti6").Segments);
            Assert.True(Neri(Trova<PictureBox>(f, "pictureBox1").Image) > 0);
            Clicca(f, "button4");
        }
        Assert.True(File.Exists(file));
        File.Delete(file);
    }

    [Fact]
    public void TermIconAcquiresKeysSavesAndSwitchesOff()
    {
        string file = FileTemp(".bmp");
        using (var u = new UnitProcess("ICON"))
        using (FormMain f = Connetti(u))
        using (var utente = new Utente(file))
        {
            Assert.Equal(new[] { "UserControlTermIcon", "UserControlFeederMixer" }, Schede(f));
            PictureBox pic = Trova<PictureBox>(f, "pictureBox1");
            Clicca(f, "btnCatturaVideo");
            int peso = Neri(pic.Image);
            Clicca(f, "btnIconT3");
            Assert.NotEqual(peso, Neri(pic.Image));
            Clicca(f, "btnSalvaVideo");
            Clicca(f, "btnOff");
            Clicca(f, "btnCatturaVideo");
            Assert.Equal(1, utente.Messaggi);
            Assert.Equal(0, Neri(pic.Image));
        }
        using (var bmp = new System.Drawing.Bitmap(file)) Assert.Equal(240, bmp.Height);
        File.Delete(file);
    }

    [Fact]
    public void PasswordMenuShowsInstallerPartsAndIconTakesABitmap()
    {
        string file = FileTemp(".bmp");
        using (var b = new System.Drawing.Bitmap(64, 240))
        {
            using (var g = System.Drawing.Graphics.FromImage(b))
            {
                g.Clear(System.Drawing.Color.White);
                g.FillRectangle(System.Drawing.Brushes.Black, 0, 0, 32, 10);
            }
            b.Save(file, System.Drawing.Imaging.ImageFormat.Bmp);
        }
        using (var u = new UnitProcess("ICON"))
        using (FormMain f = Connetti(u))
        using (new Utente("25010", file))
        {
            Assert.False(Trova<Button>(f, "btnSendScreen").Visible);
            Menu(f, "passwordToolStripMenuItem");
            Clicca(f, "buttonLoadBmpIcon");
            Clicca(f, "btnSendScreen");
            Clicca(f, "btnCatturaVideo");
            Assert.Equal(320, Neri(Trova<PictureBox>(f, "pictureBox1").Image));
        }
        File.Delete(file);
    }

    static string InfoPeso(Form f)
    {
        return Trova<Label>(f, "labInfoPeso").Text;
    }

    [Fact]
    public void ConfigPesoWritesAndReadsTheChannelName()
    {
        using (var u = new UnitProcess("WBOX"))
        using (FormMain f = Connetti(u))
        using (var utente = new Utente())
        {
            TextBox nome = Trova<TextBox>(f, "textBoxNomeImpianto");
            Assert.Equal("Channel 1", nome.Text);
            nome.Text = "Silo nord";
            Clicca(f, "btnScriviNomeImpianto");
            nome.Text = "";
            Clicca(f, "btnLeggiNomeImpianto");
            Assert.Equal("Silo nord", nome.Text);
            Assert.Equal(1, utente.Messaggi);
        }
    }

    [Fact]
    public void ConfigPesoZeroesTheWeight()
    {
        using (var u = new UnitProcess("WBOX"))
        using (FormMain f = Connetti(u))
        using (new Utente())
        {
            Assert.StartsWith("Tare = 0\r", InfoPeso(f));
            Clicca(f, "btnAzzera");
            Assert.StartsWith("Tare = 125.5\r", InfoPeso(f));
        }
    }

    [Fact]
    public void ConfigPesoSetsTheTareFromAKnownGross()
    {
        using (var u = new UnitProcess("WBOX"))
        using (FormMain f = Connetti(u))
        using (new Utente())
        {
            Trova<TextBox>(f, "textBox1").Text = "100";
            Clicca(f, "btnScriviTara");
            Assert.StartsWith("Tare = 25.5\r", InfoPeso(f));
        }
    }

    [Fact]
    public void ConfigPesoCalibratesFromTheTable()
    {
        using (var u = new UnitProcess("WBOX"))
        using (FormMain f = Connetti(u))
        using (new Utente())
        {
            Trova<ListBox>(f, "listBox1").SelectedIndex = 1;
            Clicca(f, "btnImpostaCalLista");
            Assert.Contains("Cal.User (3.0 mV/V) = 1500\r", InfoPeso(f));
        }
    }

    [Fact]
    public void ConfigPesoCalibratesFromCellData()
    {
        using (var u = new UnitProcess("WBOX"))
        using (FormMain f = Connetti(u))
        using (new Utente())
        {
            Trova<TextBox>(f, "textBoxNumCelle").Text = "2";
            Trova<TextBox>(f, "textBoxPortata").Text = "500";
            Clicca(f, "buttonImpostaCal");
            Assert.Contains("Cal.User (3.0 mV/V) = 1500\r", InfoPeso(f));
        }
    }

    [Fact]
    public void ConfigPesoCalibratesWithAMasterWeight()
    {
        using (var u = new UnitProcess("WBOX"))
        using (FormMain f = Connetti(u))
        using (new Utente())
        {
            Mostra(Trova<TabPage>(f, "tabPageCampione"));
            Assert.Equal("125.5 Kg", Trova<Label>(f, "labelPesoAttuale").Text);
            Trova<TextBox>(f, "textBoxPesoCampione").Text = "251";
            Clicca(f, "btnScriviPesoCampione");
            Assert.Contains("Cal.User (3.0 mV/V) = 12000\r", InfoPeso(f));
        }
    }

    [Fact]
    public void ConfigPesoCalibratesTheConverterAtSupervisorLevel()
    {
        using (var u = new UnitProcess("WBOX"))
        using (FormMain f = Connetti(u))
        using (var utente = new Utente("12001"))
        {
            Menu(f, "passwordToolStripMenuItem");
            Clicca(f, "btnSysCal30");
            Clicca(f, "btnSysCalZero");
            Assert.Equal(4, utente.Messaggi);
            Mostra(Trova<TabPage>(f, "tabPageCampione"));
            Assert.Equal("0 Kg", Trova<Label>(f, "labelPesoAttuale").Text);
        }
    }
}
