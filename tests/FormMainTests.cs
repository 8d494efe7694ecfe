/*
 * Runs FormMain in-process as a user would, against a UnitProcess of various unit types, over TCP
 * or, in the last two tests, over a PCAN loopback. Controls are found by name anywhere in the
 * tree, their tabs are selected before they are clicked, menu items are found recursively, and
 * waits pump messages until a condition holds. Utente answers modal dialogs from a timer with
 * queued file paths and passwords, and counts the message boxes. Apri installs Contesto so that
 * awaits inside the screens resume on the test thread until the form is disposed, and then the
 * previous context is restored. Each test asserts screens, labels, grids or files after each step.
 */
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
    /// <summary>
    /// The static constructor runs before the first test instance is made, so every FormPassword
    /// check below compares against these two values.
    /// </summary>
    static FormMainTests()
    {
        // The fixed passwords an installation sets in GalveDex.exe.config (the test host reads the test's own config)
        var s = (System.Configuration.ApplicationSettingsBase)typeof(DDevice).Assembly.GetType("GalveDex.Properties.Settings").GetProperty("Default").GetValue(null);
        s["PasswordInstallatore"] = 4321;
        s["PasswordSupervisor"] = 8765;
    }

    /// <summary>The main form connected over TCP to the unit stand-in.</summary>
    static FormMain Connetti(UnitProcess u)
    {
        FormMain f = Apri();
        // The address and port are typed in and the connect button clicked, as a user would; Apri
        // has already installed Contesto, so the connect's awaits resume on this thread.
        Trova<TextBox>(f, "textBoxIP").Text = "127.0.0.1";
        Trova<NumericUpDown>(f, "numericUpDownPorta").Value = u.TcpPort;
        Clicca(f, "buttonConnetti");
        return f;
    }

    /// <summary>
    /// The main form, shown; awaits in its screens resume on this thread, as under Application.Run
    /// (Mono's WindowsFormsSynchronizationContext, which each new control installs, posts to the
    /// thread that first made one).
    /// </summary>
    static FormMain Apri()
    {
        FormMain f = new FormMain();
        f.Show();
        SulThreadDelTest(f);
        return f;
    }

    /// <summary>Awaits in the form's screens resume on this thread until the form is disposed.</summary>
    internal static void SulThreadDelTest(Form f)
    {
        // The current context is kept so that the Disposed handler can put it back.
        var prima = System.Threading.SynchronizationContext.Current;
        // With AutoInstall off, controls made later do not replace Contesto with a new
        // WindowsFormsSynchronizationContext.
        WindowsFormsSynchronizationContext.AutoInstall = false;
        System.Threading.SynchronizationContext.SetSynchronizationContext(new Contesto(f));
        // On disposal both settings are restored, so the next test starts as this one did.
        f.Disposed += delegate
        {
            WindowsFormsSynchronizationContext.AutoInstall = true;
            System.Threading.SynchronizationContext.SetSynchronizationContext(prima);
        };
    }

    /// <summary>
    /// Only Post is overridden: it forwards each continuation to form.BeginInvoke, so it runs
    /// whenever the test pumps messages through DoEvents or a modal loop. Send keeps the base
    /// behaviour of running the callback at once.
    /// </summary>
    sealed class Contesto : System.Threading.SynchronizationContext
    {
        readonly Control form;

        public Contesto(Control form)
        {
            this.form = form;
        }

        public override void Post(System.Threading.SendOrPostCallback d, object state)
        {
            form.BeginInvoke(d, state);
        }
    }

    static T Trova<T>(Control c, string nome) where T : Control
    {
        // The search covers all descendants, and First throws when no control of type T has that
        // name, so a missing control fails the test.
        return (T)c.Controls.Find(nome, true).First(x => x is T);
    }

    static string[] Schede(Form f)
    {
        // Takes the Name of the first control on each tab page, the screen user control, giving
        // the screens in tab order.
        return Trova<TabControl>(f, "tabControlSchermi").TabPages.Cast<TabPage>().Select(t => t.Controls[0].Name).ToArray();
    }

    /// <summary>Shows the tabs a control lies on, as a user must before using it.</summary>
    static T Mostra<T>(T c) where T : Control
    {
        // The walk runs from the control up to the form, pushing each TabPage, and a Stack
        // enumerates the last pushed first. Outer tabs are therefore selected before the inner
        // ones they contain.
        var pagine = new Stack<TabPage>();
        for (Control p = c; p != null; p = p.Parent)
            if (p is TabPage) pagine.Push((TabPage)p);
        foreach (TabPage p in pagine) ((TabControl)p.Parent).SelectedTab = p;
        return c;
    }

    static void Clicca(Control c, string nome)
    {
        // PerformClick raises Click only when the button can be selected, so its tabs are shown
        // first.
        Mostra(Trova<Button>(c, nome)).PerformClick();
    }

    static void Menu(Form f, string nome)
    {
        Voce(f.MainMenuStrip.Items, nome).PerformClick();
    }

    static ToolStripItem Voce(ToolStripItemCollection voci, string nome)
    {
        foreach (ToolStripItem v in voci)
        {
            // The search is depth first through drop-down items. A name that is not found gives
            // null, and PerformClick on it throws, failing the test.
            ToolStripItem t = v.Name == nome ? v : v is ToolStripMenuItem ? Voce(((ToolStripMenuItem)v).DropDownItems, nome) : null;
            if (t != null) return t;
        }
        return null;
    }

    /// <summary>Pumps messages until done() or 15 s.</summary>
    static void Attendi(Func<bool> done)
    {
        // Pumps and sleeps 10 ms until done() holds or 15000 ms pass; the final assert fails on a
        // timeout.
        for (var sw = Stopwatch.StartNew(); !done() && sw.ElapsedMilliseconds < 15000; System.Threading.Thread.Sleep(10))
            Application.DoEvents();
        Assert.True(done());
    }

    static IEnumerable<Control> Tutti(Control c)
    {
        foreach (Control x in c.Controls)
        {
            // Each control is yielded before its descendants.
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
        /// <summary>
        /// The timer ticks only while messages are pumped, by a modal dialog's loop or by DoEvents.
        /// </summary>
        readonly Timer timer = new Timer { Interval = 100 };
        /// <summary>
        /// Answers are used in order, one for each file or password dialog; message boxes use none.
        /// With the queue empty, Dequeue throws inside the tick.
        /// </summary>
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
            // ToArray takes a snapshot, because the clicks queued below close forms.
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(x => x.Modal && x.Visible).ToArray())
            {
                List<Control> c = Tutti(f).ToList();
                // A file dialog is recognized by its editable file-name combo box.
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
                    // Tests assert this count to check how many message boxes a job showed.
                    Messaggi++;
                    b = c.OfType<Button>().First();
                }
                // The click is queued so that Rispondi returns before the dialog closes.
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
            // A WBOX gets exactly these three screens, in this order.
            Assert.Equal(new[] { "UserControlTermWbox", "UserControlConfigPeso", "UserControlLogPeso" }, Schede(f));
        }
    }

    static int Neri(System.Drawing.Image img)
    {
        // The image must be a Bitmap; pixels with brightness below 0.5 count as dark, so 0 means a
        // blank image.
        var b = (System.Drawing.Bitmap)img;
        int n = 0;
        for (int x = 0; x < b.Width; x++)
            for (int y = 0; y < b.Height; y++)
                if (b.GetPixel(x, y).GetBrightness() < 0.5) n++;
        return n;
    }

    /// <summary>The dark pixels within zona of c painted with only clip invalidated, one char per pixel.</summary>
    static string Dipinto(Control c, System.Drawing.Rectangle clip, System.Drawing.Rectangle zona)
    {
        using (var b = new System.Drawing.Bitmap(c.Width, c.Height))
        {
            using (var g = System.Drawing.Graphics.FromImage(b))
            {
                g.SetClip(clip);
                // OnPaint is called through reflection on the virtual method, so c's own override
                // runs, painting into the bitmap with only clip set.
                typeof(Control).GetMethod("OnPaint", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(c, new object[] { new PaintEventArgs(g, clip) });
            }
            var sb = new System.Text.StringBuilder();
            // Scans zona row by row, writing '#' for each dark pixel and '.' for each light one,
            // so two results are equal only if the same pixels are dark.
            for (int y = zona.Top; y < zona.Bottom; y++)
                for (int x = zona.Left; x < zona.Right; x++)
                    sb.Append(b.GetPixel(x, y).GetBrightness() < 0.5 ? '#' : '.');
            return sb.ToString();
        }
    }

    static string FileTemp(string ext)
    {
        // Unlike Path.GetTempFileName, this creates no file; it only gives an unused path.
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
            // Acquire draws the unit's screen; Save opens a file dialog that Utente answers with
            // file.
            Clicca(f, "buttonWBAcquire");
            Assert.True(Neri(Trova<PictureBox>(f, "pictureBox2").Image) > 0);
            Clicca(f, "buttonWBSave");
        }
        // After the using block the saved file starts with "BM", the BMP signature, and is 240
        // pixels wide.
        Assert.Equal("BM", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(file), 0, 2));
        using (var bmp = new System.Drawing.Bitmap(file)) Assert.Equal(240, bmp.Width);
        File.Delete(file);
    }

    [Fact]
    public void TermWboxKeysEncoderAndOff()
    {
        // Utente gets no answers here, so any file or password dialog would make its tick throw.
        using (var u = new UnitProcess("WBOX"))
        using (FormMain f = Connetti(u))
        using (var utente = new Utente())
        {
            PictureBox pic = Trova<PictureBox>(f, "pictureBox2");
            Clicca(f, "buttonWBAcquire");
            int peso = Neri(pic.Image);
            Clicca(f, "buttonWBMenu");
            int pagina1 = Neri(pic.Image);
            // Menu and encoder keys are checked only by a change in the count of dark pixels.
            Assert.NotEqual(peso, pagina1);
            Clicca(f, "buttonWBEncPiu");
            Assert.NotEqual(pagina1, Neri(pic.Image));
            Clicca(f, "buttonWBOff");
            Clicca(f, "buttonWBAcquire");
            Assert.Equal(1, utente.Messaggi);
            // After Off, acquiring shows exactly one message box and leaves an image with no dark
            // pixels.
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
            // Segments of the first digit changes when the Up key is pressed.
            int peso = cifra.Segments;
            Assert.NotEqual(0, peso);
            Clicca(f, "btnUp");
            Assert.NotEqual(peso, cifra.Segments);
            Clicca(f, "buttonCopyBmp");
            // Copying the bitmap shows one message box; the save from button4 then uses the queued
            // path.
            Assert.Equal(1, utente.Messaggi);
            Clicca(f, "button4");
        }
        Assert.Equal("BM", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(file), 0, 2));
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
            // A NEXT adds a feeder mixer screen to the three weighing ones.
            Assert.Equal(new[] { "UserControlTermNext", "UserControlConfigPeso", "UserControlLogPeso", "UserControlFeederMixer" }, Schede(f));
            Clicca(f, "button5");
            Display16Segmenti cifra = Trova<Display16Segmenti>(f, "display16Segmenti6");
            Assert.NotEqual(0, cifra.Segments);
            // A repaint of the right half draws the same pixels there as a whole repaint.
            Panel pannello = Trova<Panel>(cifra, "panel_a");
            // The right half starts at Width / 2 and takes what is left, so an odd width such as
            // 15 gives x = 7 and width 8.
            var destra = new System.Drawing.Rectangle(pannello.Width / 2, 0, pannello.Width - pannello.Width / 2, pannello.Height);
            // Compares a whole repaint with a repaint where only the right half is invalidated,
            // both read over the right half.
            Assert.Equal(Dipinto(pannello, pannello.ClientRectangle, destra), Dipinto(pannello, destra, destra));
            cifra.Character = '8';
            // Setting Character updates Segments directly, without any call to the unit.
            Assert.Equal(0x3FF, cifra.Segments);
            Assert.True(Neri(Trova<PictureBox>(f, "pictureBox1").Image) > 0);
            Clicca(f, "button4");
        }
        Assert.Equal("BM", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(file), 0, 2));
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
            // An ICON has its terminal and feeder mixer screens only.
            Assert.Equal(new[] { "UserControlTermIcon", "UserControlFeederMixer" }, Schede(f));
            PictureBox pic = Trova<PictureBox>(f, "pictureBox1");
            Clicca(f, "btnSalvaVideo");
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
        // With only one path queued, the bitmap saved from the two btnSalvaVideo clicks is 240
        // pixels tall.
        using (var bmp = new System.Drawing.Bitmap(file)) Assert.Equal(240, bmp.Height);
        File.Delete(file);
    }

    [Fact]
    public void PasswordMenuShowsInstallerPartsAndIconTakesABitmap()
    {
        string file = FileTemp(".bmp");
        // The bitmap is white with a black block of 32 x 10, which is 320 dark pixels, the count
        // the captured screen shows after it is sent.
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
        using (new Utente("25010", "4321", file))
        {
            // The first password menu uses "25010", which is not the installer password set above,
            // and btnSendScreen stays hidden. The second uses "4321", the installer password, and
            // shows it.
            Menu(f, "passwordToolStripMenuItem");
            Assert.False(Trova<Button>(f, "btnSendScreen").Visible);
            Menu(f, "passwordToolStripMenuItem");
            // Loading the bitmap takes the third queued answer, the file path.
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
            // The name field shows "Channel 1" after connecting, then round-trips through write
            // and read. Exactly one message box appears along the way.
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
            // Zeroing takes the 125.5 shown as the current weight as the tare.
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
            // A known gross of 100 against the current 125.5 gives a tare of 125.5 - 100 = 25.5.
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
            // Table entry 1 gives a user calibration of 1500 at 3.0 mV/V, the same value as the
            // cell data below.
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
            // The cell data of 2 cells at 500 each gives 2 x 500 = 1500, the same as table entry
            // 1.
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
            // A master weight of 251 against the 125.5 Kg shown gives a user calibration of 12000.
            Assert.Contains("Cal.User (3.0 mV/V) = 12000\r", InfoPeso(f));
        }
    }

    [Fact]
    public void ConfigPesoCalibratesTheConverterAtSupervisorLevel()
    {
        using (var u = new UnitProcess("WBOX"))
        using (FormMain f = Connetti(u))
        using (var utente = new Utente("8765"))
        {
            // The supervisor password 8765 unlocks the system calibration buttons; the two
            // calibrations show 4 message boxes between them.
            Menu(f, "passwordToolStripMenuItem");
            Clicca(f, "btnSysCal30");
            Clicca(f, "btnSysCalZero");
            Assert.Equal(4, utente.Messaggi);
            Mostra(Trova<TabPage>(f, "tabPageCampione"));
            Assert.Equal("0 Kg", Trova<Label>(f, "labelPesoAttuale").Text);
            // A master weight against a weight of zero writes nothing.
            string info = InfoPeso(f);
            Trova<TextBox>(f, "textBoxPesoCampione").Text = "251";
            Clicca(f, "btnScriviPesoCampione");
            // The label stays as it was, showing that nothing was written against the 0 Kg weight.
            Assert.Equal(info, InfoPeso(f));
        }
    }

    static void MenuLog(Control log, string nome)
    {
        // The log screen's tab is shown before its own menu strip is used.
        Mostra(log);
        Voce(Trova<MenuStrip>(log, "menuStrip1").Items, nome).PerformClick();
    }

    [Fact]
    public void LogPesoLogsEveryChannelThenExportsAndClears()
    {
        // file gets the first export and vuoto gets the export made after the data is cleared.
        string file = FileTemp(".txt"), vuoto = FileTemp(".txt");
        bool distrutto = false;
        using (var u = new UnitProcess("WBOX"))
        using (FormMain f = Connetti(u))
        using (new Utente(file, vuoto))
        {
            var log = Trova<UserControlLogPeso>(f, "UserControlLogPeso");
            // Shows that the log control's handle was destroyed once the form closed.
            log.HandleDestroyed += delegate { distrutto = true; };
            MenuLog(log, "startToolStripMenuItem");
            // The fourth labelPeso belongs to the last channel; reaching 3125.5 means all four
            // channels have been logged.
            Label box3 = log.Controls.Find("labelPeso", true)[3] as Label;
            Attendi(() => box3.Text == "3125.5");
            MenuLog(log, "stopToolStripMenuItem");
            // The options group is enabled again once logging has stopped.
            Attendi(() => Trova<GroupBox>(log, "groupBoxOpzioniLog").Enabled);
            Assert.All(log.Controls.OfType<ZedGraph.ZedGraphControl>().Single().GraphPane.CurveList, c => Assert.True(c.Points.Count > 0));
            MenuLog(log, "exportDataToolStripMenuItem");
            MenuLog(log, "cancellaDatiToolStripMenuItem");
            MenuLog(log, "exportDataToolStripMenuItem");
        }
        Assert.True(distrutto);
        string[] righe = File.ReadAllLines(file);
        Assert.NotEmpty(righe);
        // Each exported line ends with the four channel weights separated by ';'.
        Assert.All(righe, r => Assert.EndsWith(";125.5;1125.5;2125.5;3125.5", r));
        Assert.Empty(File.ReadAllLines(vuoto));
        File.Delete(file);
        File.Delete(vuoto);
    }

    [Fact]
    public void LogPesoLoadsAGraphFromALogFile()
    {
        string file = FileTemp(".log"), guasto = FileTemp(".log");
        // Each line holds a number, a type and a payload. Only LOG lines are plotted: a
        // hexadecimal time, then one value per pane.
        File.WriteAllLines(file, new[] { "01:LOG:0000;10.5;20", "02:LOG:01F4;11;21", "03:ERR:x", "04:LOG:03E8;12;22" });
        // The second line's time 1F4G holds a G and is not hexadecimal.
        File.WriteAllLines(guasto, new[] { "01:LOG:0000;10.5;20", "02:LOG:1F4G;11;21" });
        using (var u = new UnitProcess("WBOX"))
        using (FormMain f = Connetti(u))
        using (var utente = new Utente(file, guasto))
        {
            MenuLog(Trova<UserControlLogPeso>(f, "UserControlLogPeso"), "loadGraphToolStripMenuItem");
            using (Form grafico = Application.OpenForms.OfType<FormGraph>().Single())
            {
                Clicca(grafico, "buttonOpen");
                var panes = Trova<ZedGraph.ZedGraphControl>(grafico, "zGraph1").MasterPane.PaneList;
                Assert.Equal(2, panes.Count);
                // The ERR line is skipped, so Points[2] is the third LOG line: 03E8 is 1000 in
                // hexadecimal and plots at X 1.0, with its second value 22 in the second pane.
                Assert.Equal(1.0, panes[1].CurveList[0].Points[2].X);
                Assert.Equal(22, panes[1].CurveList[0].Points[2].Y);
                // A time that is not hexadecimal is reported.
                Clicca(grafico, "buttonOpen");
                Assert.Equal(1, utente.Messaggi);
            }
        }
        File.Delete(file);
        File.Delete(guasto);
    }

    [Fact]
    public void ImuPollsTheTiltSensorAndSetsTheVertical()
    {
        using (var u = new UnitProcess("WM1"))
        using (FormMain f = Connetti(u))
        {
            Assert.Equal(new[] { "UserControlConfigPeso", "UserControlLogPeso", "UserControlIMU", "UserControlFeederMixer" }, Schede(f));
            var imu = Trova<UserControlIMU>(f, "UserControlIMU");
            ListView righe = Trova<ListView>(imu, "listView1");
            Clicca(imu, "buttonStartIMU");
            // Waits until polling has filled rows 4 and 1 with the values the unit returns.
            Attendi(() => righe.Items[4].Text == "12\t-35\t998" && righe.Items[1].Text == "6275");
            // While it polls, the messages are handled at once, not held by its pauses.
            long occupato = 0;
            // Adds up the time spent inside DoEvents over 2 seconds; the polling must keep that
            // total under 1 second.
            for (var sw = Stopwatch.StartNew(); sw.ElapsedMilliseconds < 2000; System.Threading.Thread.Sleep(10))
            {
                var t = Stopwatch.StartNew();
                Application.DoEvents();
                occupato += t.ElapsedMilliseconds;
            }
            Assert.True(occupato < 1000, occupato + " ms");
            Assert.StartsWith("IMU", righe.Items[0].Text);
            Assert.Equal("0.7\t-2.0", righe.Items[3].Text);
            Clicca(imu, "buttonVerticalSettings");
            // Setting the vertical brings both angles in row 3 to 0.0.
            Attendi(() => righe.Items[3].Text == "0.0\t0.0");
            Clicca(imu, "buttonStopIMU");
        }
    }

    /// <summary>Runs azione from the message loop once pronto() holds (a job whose click runs its own loop).</summary>
    static Timer Quando(Func<bool> pronto, Action azione)
    {
        // The click's own loop keeps PerformClick from returning, so the timer runs azione from
        // inside that loop once pronto() holds.
        var t = new Timer { Interval = 100 };
        t.Tick += delegate
        {
            if (!pronto()) return;
            t.Stop();
            azione();
        };
        t.Start();
        return t;
    }

    [Fact]
    public void MuckLogsTheSpreaderWorkToItsDefaultFolderUntilDisconnect()
    {
        // A unique name lets the log file be found by pattern in MyDocuments.
        string prova = Guid.NewGuid().ToString("N");
        using (var u = new UnitProcess("ICON", "Muck spreader"))
        using (FormMain f = Connetti(u))
        {
            Assert.Equal(new[] { "UserControlTermIcon", "UserControlFeederMixer", "UserControlMuck" }, Schede(f));
            var muck = Trova<UserControlMuck>(f, "UserControlMuck");
            // The "/" typed in textBox1 appears as "_" in the file name searched for below.
            Trova<TextBox>(muck, "textBox1").Text = prova + "/1";
            Clicca(muck, "buttonAggiorna");
            // A weight beyond Int32 in the first line read does not stop the logging.
            DDevice altro = new DDevice { IndirizzoIP = "127.0.0.1", Porta = u.TcpPort };
            altro.TCPconnect();
            Assert.Contains("OK", altro.InviaRicevi("DD.SYS=DST 3000000000 0\r", 1));
            altro.TCPdisconnect();
            Label ok = Trova<Label>(muck, "labelOk");
            ok.Text = "";
            // labelOk is cleared first, so once it holds more than one character the timer clicks
            // disconnect, and that ends the logging buttonStart began.
            using (Quando(() => ok.Text.Length > 1, () => Clicca(f, "buttonDisconnetti")))
                Clicca(muck, "buttonStart");
            Assert.Empty(Schede(f));
        }
        // Single requires exactly one file to match the pattern.
        string file = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "* Muck " + prova + "_1.txt").Single();
        string[] righe = File.ReadAllLines(file);
        File.Delete(file);
        Assert.Equal("PAR\t064\tSpread width\t8\tm", righe[0]);
        // At least three data lines of 17 fields separated by ';' must have been logged.
        Assert.True(righe.Count(r => r.Split(';').Length == 17) >= 3);
    }

    [Fact]
    public void FeederMixerWritesAndReadsAFormulaWithItsLoadsAndUnloads()
    {
        using (var u = new UnitProcess("NEXT"))
        using (FormMain f = Connetti(u))
        {
            var mixer = Trova<UserControlFeederMixer>(f, "UserControlFeederMixer");
            Clicca(mixer, "buttonAggiornaFormule");
            DataGridView carichi = Trova<DataGridView>(mixer, "dataGridViewCarico"), scarichi = Trova<DataGridView>(mixer, "dataGridViewScarico");
            // The load grid has 20 rows.
            Assert.Equal(20, carichi.Rows.Count);
            Trova<TextBox>(mixer, "textBoxNomeFormula").Text = "UNIFEED";
            Trova<NumericUpDown>(mixer, "numericUpDownAnimali").Value = 30;
            Trova<NumericUpDown>(mixer, "numericUpDownTMix").Value = 12.5m;
            carichi.Rows[0].Cells[1].Value = 2;
            carichi.Rows[0].Cells[2].Value = 40.5f;
            carichi.Rows[1].Cells[2].Value = 123.4f;
            scarichi.Rows[0].Cells[1].Value = 3;
            scarichi.Rows[0].Cells[2].Value = 50;
            Clicca(mixer, "buttonInviaRicetta");
            NumericUpDown formula = Trova<NumericUpDown>(mixer, "numericUpDownFormula");
            // Switching to formula 2 and back reloads formula 1 from the unit, so the values
            // checked below are the ones written.
            formula.Value = 2;
            Assert.Equal("FORMULA 02", Trova<TextBox>(mixer, "textBoxNomeFormula").Text);
            formula.Value = 1;
            Assert.Equal("UNIFEED", Trova<TextBox>(mixer, "textBoxNomeFormula").Text);
            Assert.Equal(30, Trova<NumericUpDown>(mixer, "numericUpDownAnimali").Value);
            Assert.Equal(12.5m, Trova<NumericUpDown>(mixer, "numericUpDownTMix").Value);
            Assert.Equal(2, carichi.Rows[0].Cells[1].Value);
            // The cell values keep their float type through the write and read.
            Assert.Equal(new object[] { 40.5f, 123.4f }, new[] { carichi.Rows[0].Cells[2].Value, carichi.Rows[1].Cells[2].Value });
            Assert.Equal(3, scarichi.Rows[0].Cells[1].Value);
            Assert.Equal(50, scarichi.Rows[0].Cells[2].Value);
        }
    }

    [Fact]
    public void FeederMixerWritesComponentAndBoxNames()
    {
        using (var u = new UnitProcess("FIVE"))
        using (FormMain f = Connetti(u))
        {
            Assert.Equal(new[] { "UserControlConfigPeso", "UserControlLogPeso", "UserControlFeederMixer" }, Schede(f));
            var mixer = Trova<UserControlFeederMixer>(f, "UserControlFeederMixer");
            Clicca(mixer, "buttonAggiornaFormule");
            DataGridView compo = Trova<DataGridView>(mixer, "dataGridViewCompo"), box = Trova<DataGridView>(mixer, "dataGridViewBox");
            Assert.Equal("COMPONENT 01", compo.Rows[0].Cells[1].Value);
            compo.Rows[0].Cells[1].Value = "MAIS";
            box.Rows[1].Cells[1].Value = "STALLA 2";
            Clicca(mixer, "buttonScriviNomiCompo");
            Clicca(mixer, "buttonScriviNomiBox");
            // Clearing empties the grid; reading the formulas again brings back the names written
            // to the unit.
            Clicca(mixer, "btnCancellaCompo");
            Assert.Equal("", compo.Rows[0].Cells[1].Value);
            Clicca(mixer, "buttonAggiornaFormule");
            Assert.Equal("MAIS", compo.Rows[0].Cells[1].Value);
            Assert.Equal("STALLA 2", box.Rows[1].Cells[1].Value);
        }
    }

    [Fact]
    public void FeederMixerDefaultNamesSavedToFileAtInstallerLevel()
    {
        string componenti = FileTemp(".txt"), box = FileTemp(".txt");
        using (var u = new UnitProcess("WMB"))
        using (FormMain f = Connetti(u))
        using (new Utente("4321", componenti, box))
        {
            Menu(f, "passwordToolStripMenuItem");
            var mixer = Trova<UserControlFeederMixer>(f, "UserControlFeederMixer");
            Clicca(mixer, "buttonAggiornaFormule");
            Clicca(mixer, "btnDefCompo");
            Clicca(mixer, "buttonSalvaNomiC");
            Clicca(mixer, "btnDefBox");
            Clicca(mixer, "buttonSalvaNomiB");
            // Saving runs with a FormProgressBar open; the files are complete once no progress
            // form is open.
            Attendi(() => !Application.OpenForms.OfType<FormProgressBar>().Any());
        }
        // Each component line is the two-digit number, ';' and the name padded with spaces.
        Assert.Equal("01;COMP-1         ", File.ReadAllLines(componenti)[0]);
        Assert.Equal(40, File.ReadAllLines(box).Length);
        File.Delete(componenti);
        File.Delete(box);
    }

    [Fact]
    public void EcuPollsThePickedInputsOutputsAndMotors()
    {
        using (var u = new UnitProcess("CTVL"))
        using (FormMain f = Connetti(u))
        {
            Assert.Equal(new[] { "UserControlDebugIO" }, Schede(f));
            CheckedListBox lista = Trova<CheckedListBox>(f, "checkedListBoxIO");
            // The list has 18 entries; entry 2 is a DEcu.Input and entry 16 a DEcu.Motor.
            Assert.Equal(18, lista.Items.Count);
            var ingresso = (DEcu.Input)lista.Items[2];
            var motore = (DEcu.Motor)lista.Items[16];
            lista.SetItemChecked(2, true);
            lista.SetItemChecked(16, true);
            // Each checked entry adds one panel, so two here.
            Assert.Equal(2, Trova<FlowLayoutPanel>(f, "flowLayoutPanelIO").Controls.Count);
            Attendi(() => ingresso.ValFrequenza == 120 && motore.I2T_Limit == 5000);
            Assert.Equal(474, ingresso.ValAnalogico);
            Assert.True(motore.IsPositionOk);
            // Entry 0 is not checked and is not polled, so it stays at 0.
            Assert.Equal(0, ((DEcu.Input)lista.Items[0]).ValAnalogico);
        }
    }

    [Fact]
    public void VariableMonitorReadsPollsWritesAndSavesTheWatchList()
    {
        string map = FileTemp(".map"), xml = FileTemp(".xml");
        // Each map line has an address followed by "(ABS)", then from column 35 the symbol;
        // "contatore" is at 001234.
        File.WriteAllLines(map, new[] { "   001234(ABS)".PadRight(35) + "contatore", "   001300(ABS)".PadRight(35) + "_interno", "   F80000(ABS)".PadRight(35) + "versione" });
        // The watch list names its variable only by symbol and type; the saved list below shows it
        // resolved to address 001234 from the map.
        var lista = new List<MonitorDebugger.Variabile> { new MonitorDebugger.Variabile { Simbolo = "contatore", Tipo = MonitorDebugger.Variabile.TypeVar.Int } };
        using (var w = new StreamWriter(xml)) new System.Xml.Serialization.XmlSerializer(lista.GetType()).Serialize(w, lista);
        using (var u = new UnitProcess("WBOX"))
        using (FormMain f = Connetti(u))
        using (new Utente(map, xml))
        {
            DDevice altro = new DDevice { IndirizzoIP = "127.0.0.1", Porta = u.TcpPort };
            altro.TCPconnect();
            // Bytes 34 12 read as the Int 0x1234 = 4660, so values are little-endian; likewise
            // "0100" reads as 1 and 1000 is written as E803.
            altro.Set("3412", "001234");
            // Opening the monitor takes the map path first and then the watch-list path.
            Menu(f, "apriMonitorToolStripMenuItem");
            var riga = (UserControlVarDbg)Trova<FlowLayoutPanel>(f, "flowLayoutPanelMonitor").Controls.Cast<Control>().Single();
            TextBox valore = Trova<TextBox>(riga, "textBox1");
            Assert.Equal("4660", valore.Text);
            altro.Set("0100", "001234");
            Attendi(() => valore.Text == "1");
            valore.Text = "1000";
            riga.Write();
            Assert.Equal("E803", altro.Get("001234", 2));
            riga.var.Tipo = MonitorDebugger.Variabile.TypeVar.String;
            valore.Text = "AB";
            riga.Write();
            // The string "AB" is written as 41 42 followed by zeros over 15 bytes, that is 30 hex
            // characters.
            Assert.Equal("4142".PadRight(30, '0'), altro.Get("001234", 15));
            // Saving the list uses the same queued path as the watch list, so the file checked
            // below is the saved one.
            Menu(f, "salvaListaToolStripMenuItem");
            altro.TCPdisconnect();
        }
        Assert.Contains("<IndirizzoStr>001234</IndirizzoStr>", File.ReadAllText(xml));
        File.Delete(map);
        File.Delete(xml);
    }

    [Fact]
    public void FirmwareUpdateSendsTheFileByXModem()
    {
        string file = FileTemp(".bin");
        // The firmware file is 3000 bytes counting 0 to 255 over and over.
        File.WriteAllBytes(file, Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray());
        using (var u = new UnitProcess("SMRT"))
        using (FormMain f = Connetti(u))
        using (new Utente(file))
        {
            Menu(f, "firmwareToolStripMenuItem");
            DDevice altro = new DDevice { IndirizzoIP = "127.0.0.1", Porta = u.TcpPort };
            altro.TCPconnect();
            // A separate connection reads the unit's event list, which must then hold a Firmware
            // entry.
            Assert.Contains("8;Firmware;1;1", altro.InviaRicevi("DD.EVNT=4\r", 9));
            altro.TCPdisconnect();
        }
        File.Delete(file);
    }

    [Fact]
    public void WboxOverIsobusIsPickedIdentifiedAndShowsItsScreenBesideTheAnalyser()
    {
        using (var u = new UnitProcess("WBOX"))
        {
            // The port list offers a PCAN entry that connects through a TCP loopback to the unit's
            // CAN port.
            Environment.SetEnvironmentVariable("PCAN_LOOPBACK", "127.0.0.1:" + u.CanPort);
            using (FormMain f = Apri())
            {
                ComboBox porte = Trova<ComboBox>(f, "comboBoxPorta");
                porte.SelectedItem = porte.Items.Cast<string>().Single(p => p.Contains("PCAN"));
                Func<Button> seleziona = () => Application.OpenForms.OfType<CalvoVia.FormAvanzateCan>().SelectMany(Tutti).OfType<Button>().FirstOrDefault(b => b.Name == "buttonSeleziona");
                // Connecting opens FormAvanzateCan and waits for a pick; the timer clicks
                // buttonSeleziona once it appears.
                using (Quando(() => seleziona() != null, () => seleziona().PerformClick()))
                    Clicca(f, "buttonConnetti");
                Assert.Contains("SN WBOX00001234", Trova<Label>(f, "labelInfo").Text);
                Assert.Equal(new[] { "UserControlTermWbox", "UserControlConfigPeso", "UserControlLogPeso" }, Schede(f));
                PictureBox schermo = Trova<PictureBox>(f, "pictureBox2");
                Clicca(f, "buttonWBAcquire");
                Assert.True(Neri(schermo.Image) > 0);
                // The analyser menu shows the connection's own analyser; closed, the unit still answers.
                Menu(f, "isobusToolStripMenuItem");
                // The menu shows the analyser already opened for this connection, the only visible
                // one.
                Form analisi = Application.OpenForms.OfType<CalvoVia.FormAvanzateCan>().Single(a => a.Visible);
                Attendi(() => Tutti(analisi).OfType<CalvoVia.UC_ControlFunction>().Any() && Trova<TextBox>(analisi, "textBoxTraccia").Lines.Length > 2);
                analisi.Close();
                // The image is cleared so that dark pixels after the next acquire come from a
                // fresh read.
                schermo.Image = null;
                Clicca(f, "buttonWBAcquire");
                Assert.True(Neri(schermo.Image) > 0);
                Clicca(f, "buttonDisconnetti");
                Assert.Empty(Schede(f));
            }
            // Disposes every form still open, including the hidden analyser, before the
            // environment variable is cleared.
            foreach (Form a in Application.OpenForms.Cast<Form>().ToArray()) a.Dispose();
            Environment.SetEnvironmentVariable("PCAN_LOOPBACK", null);
        }
    }

    [Fact]
    public void IsobusAnalyserMenuShowsTheTrafficAndTheUnits()
    {
        // The analyser menu is used here without connecting first.
        using (var u = new UnitProcess("WM1"))
        using (FormMain f = new FormMain())
        {
            Environment.SetEnvironmentVariable("PCAN_LOOPBACK", "127.0.0.1:" + u.CanPort);
            f.Show();
            Menu(f, "isobusToolStripMenuItem");
            using (var analisi = Application.OpenForms.OfType<CalvoVia.FormAvanzateCan>().Single())
            {
                // Waits until at least one unit appears and the trace holds more than two lines.
                Attendi(() => Tutti(analisi).OfType<CalvoVia.UC_ControlFunction>().Any() && Trova<TextBox>(analisi, "textBoxTraccia").Lines.Length > 2);
                Assert.True(Trova<Button>(analisi, "buttonStop").Visible);
                analisi.Close();
            }
            Environment.SetEnvironmentVariable("PCAN_LOOPBACK", null);
        }
    }
}
