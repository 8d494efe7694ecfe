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

    /// <summary>Clicks a button, first showing the tab it lies on, as a user must.</summary>
    static void Clicca(Control c, string nome)
    {
        Button b = Trova<Button>(c, nome);
        for (Control p = b; p != null; p = p.Parent)
            if (p is TabPage) ((TabControl)p.Parent).SelectedTab = (TabPage)p;
        b.PerformClick();
    }

    static void Menu(Form f, string nome)
    {
        Trova<MenuStrip>(f, "menuStrip1").Items.Find(nome, true)[0].PerformClick();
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
}
