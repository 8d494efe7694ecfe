/*
 * Drives DDevice's public calls end to end against a UnitProcess of one unit type per test (WBOX,
 * WIDE or EASY), each test connecting through Connetti and checking that what it writes to the
 * unit reads back the same. Most tests write a value through one call and read it back through
 * another, so each depends on both calls together. The Easy tests also press keys, turn the
 * encoder and compare screen snapshots, or move files to and from the unit through modal save
 * dialogs. Each UnitProcess is disposed by its using block, and temporary files are deleted only
 * after that block has closed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GalveDex;
using Xunit;

/// <summary>DDevice's public calls with no screen, Easy's files and screen, against the unit stand-in.</summary>
public class DDeviceApiTests
{
    // WBox parameters: 40 channel fields, then 40 Language (ENUM), 41 Backlight, 44 Plant name (Text).
    [Fact]
    public void SetupRestoresTheSavedSettings()
    {
        using (var u = new UnitProcess("WBOX"))
        {
            DDevice dev = u.Connetti();
            Assert.True(dev.TestPresenza());
            // The order matters: 50 is saved as the restore point before the value changes to 20,
            // so reading 50 after SystemSetup shows that the setup restored the saved value rather
            // than keeping the last write.
            Assert.True(dev.ScriviParametro(41, 50));
            dev.SalvaInRipristinoImpostazioni();
            Assert.True(dev.ScriviParametro(41, 20));
            Assert.True(dev.SystemSetup());
            double v = 0;
            Assert.True(dev.LeggiParametro(41, ref v));
            Assert.Equal(50, v);
        }
    }

    [Fact]
    public void ParametersListWriteReadAndModified()
    {
        using (var u = new UnitProcess("WBOX"))
        {
            DDevice dev = u.Connetti();
            var lista = new List<Parametro>();
            dev.LeggiListaParametri(ref lista);
            // The list index equals the parameter number here: lista[40] is Language and lista[44]
            // is the plant name, matching the numbering in the comment above the class.
            Assert.Equal(51, lista.Count);
            Assert.Equal(6, dev.NomiGruppi.Length);
            Assert.Equal("System", lista[40].NomeGruppo);
            Assert.Equal("English", lista[40].ValoreStringa);

            // This write goes to the unit by number and does not change the lista entry, yet
            // parameter 041 still shows in ListaParametriModificati below.
            Assert.True(dev.ScriviParametro(41, 55));
            double v = 0;
            Assert.True(dev.LeggiParametro(41, ref v));
            Assert.Equal(55, v);
            Parametro nome = lista[44];
            nome.ValoreStringa = "STALLA 2";
            Assert.True(dev.ScriviParametro(nome));
            var letto = new Parametro();
            Assert.True(dev.LeggiParametro(44, ref letto));
            Assert.Equal("STALLA 2", letto.ValoreStringa);
            Parametro ora = lista[46];
            Assert.Equal("18:00", ora.ValoreStringa);
            // ora is only edited locally: Modificato turns true, but 046 is missing from the list
            // below. The list therefore holds only parameters sent to the unit (041 by number, 044
            // as a Parametro), as three-digit numbers.
            ora.ValoreStringa = "07:30";
            Assert.True(ora.Modificato);
            Assert.Equal(new[] { "041", "044" }, dev.ListaParametriModificati().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
        }
    }

    // WIDE structures: 1 Plant (10 x Name, Setpoint), 2 Weight (4 channels).
    [Fact]
    public void StructureWriteReadAndNames()
    {
        using (var u = new UnitProcess("WIDE"))
        {
            DDevice dev = u.Connetti();
            var lista = new List<Parametro>();
            // The return value is the number of fields in structure 1 at index 2: Name and
            // Setpoint, so 2.
            Assert.Equal(2, dev.LeggiListaStruttura(1, 2, ref lista));
            lista[0].ValoreStringa = "SILO 3";
            lista[1].Valore = 1500;
            Assert.Equal(2, dev.ScriviListaStruttura(1, 2, ref lista, true));
            // Numero counts fields from zero: field 1 is the Setpoint that lista[1] held, so 1500
            // comes back.
            var p = new Parametro { Struttura = 1, IndiceStruttura = 2, Numero = 1 };
            Assert.True(dev.LeggiParametroStruttura(ref p));
            Assert.Equal(1500, p.Valore);
            // There is one name per structure index (10 here), written as the one-based index in
            // two digits, " - ", then the name. Index 2 therefore shows as "03 - SILO 3", and an
            // unnamed index shows "( free )".
            List<string> nomi = dev.LeggiListaNomiStruttura(1);
            Assert.Equal(10, nomi.Count);
            Assert.Equal("03 - SILO 3", nomi[2]);
            Assert.Equal("01 - ( free )", nomi[0]);
            Assert.Equal(17, dev.LeggiListaStruttura(2, 0, ref lista));
            Assert.Equal("On", lista[4].ValoreStringa);
        }
    }

    [Fact]
    public void InOutSettingsAndOutputs()
    {
        using (var u = new UnitProcess("WBOX"))
        {
            DDevice dev = u.Connetti();
            var lista = new List<InOut>();
            // The unit lists 8 inputs and outputs, and each InOut carries its name and the text of
            // its current setting.
            Assert.True(dev.LeggiInOutSettings(ref lista));
            Assert.Equal(8, lista.Count);
            InOut o2 = lista[1];
            Assert.Equal("O02", o2.Nome);
            Assert.Equal("Alarm", o2.ValString);
            o2.Valore = 6;
            o2.Indice = 2;
            // Valore and Indice are sent together, and the text form of LeggiInOutSettings then
            // lists the entry as Name:Valore,Indice.
            Assert.True(dev.ScriviInOutSettings(o2));
            Assert.Contains("O02:6,2", dev.LeggiInOutSettings());

            // SettaOut updates the local o2.Stato as well as the unit's output.
            Assert.True(dev.SettaOut(o2, 1));
            Assert.Equal(1, o2.Stato);
            Assert.True(dev.SettaOutV(3, true));
            Assert.Equal(1, dev.LeggiIn(1));
            Assert.Equal(0, dev.LeggiIn(2));
            Assert.Equal(0, dev.LeggiInV(3));
        }
    }

    [Fact]
    public void EventsAndCountersAfterResets()
    {
        using (var u = new UnitProcess("WBOX"))
        {
            DDevice dev = u.Connetti();
            // The list is cleared first so that only the resets below are counted: one software
            // and one hardware reset leave exactly two lines, each ending in "Power on".
            Assert.True(dev.AzzeraListaEventi());
            dev.ResetSw();
            dev.ResetHw();
            string[] eventi = dev.LeggiListaEventi().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(2, eventi.Length);
            Assert.All(eventi, e => Assert.EndsWith("Power on", e));
            Assert.True(dev.AzzeraContatoriEventiUtente());
            Assert.Contains("1;Power on;0;3\r\n", dev.LeggiContatoriEventi());
            Assert.True(dev.AzzeraContatoriEventiGlobali());
        }
    }

    [Fact]
    public void ReportsCarryTheSerialNumber()
    {
        using (var u = new UnitProcess("WBOX"))
        {
            DDevice dev = u.Connetti();
            // The serial number appears in both kinds of report: after "SN " in LeggiReport and
            // after "VIS=" in GeneraReport.
            Assert.Contains("SN WBOX00001234", dev.LeggiReport());
            string r = dev.GeneraReport();
            Assert.Contains("VIS=WBOX00001234", r);
            Assert.Contains("[Parametri]\r\n\r\n000\r\n", r);
            Assert.Contains("Power on", r);
        }
    }

    [Fact]
    public void MemorySetThenGet()
    {
        using (var u = new UnitProcess("WBOX"))
        {
            DDevice dev = u.Connetti();
            // Four bytes of a float are written at 0x100 and read back as a float. An Int16 read
            // at 0x102 equals bytes 2 and 3 of the same float, so addresses count bytes.
            byte[] b = BitConverter.GetBytes(12.5f);
            Assert.True(dev.ScriviEEProm(ref b, 0x100, 4));
            Assert.Equal(12.5f, dev.LeggiEEPromFloat(0x100));
            Assert.Equal(BitConverter.ToInt16(b, 2), dev.LeggiEEPromInt16(0x102));
            // The length given to Get counts bytes, and each byte reads back as two hex
            // characters, so 2 bytes give "A1B2".
            Assert.True(dev.Set("A1B2", "F00010"));
            Assert.Equal("A1B2", dev.Get("F00010", 2));
        }
    }

    [Fact]
    public void ClockSerialNumberAndPlantName()
    {
        using (var u = new UnitProcess("WBOX"))
        {
            DDevice dev = u.Connetti();
            DateTime t = new DateTime(2031, 5, 17, 10, 20, 30);
            Assert.True(dev.ImpostaDataOra(t));
            // The unit's clock keeps running after it is set, so the read may be up to 5 seconds
            // past t.
            Assert.InRange((dev.LeggiDataOra() - t).TotalSeconds, 0, 5);

            dev.ScriviNumeroSeriale("AB1234567890");
            Assert.Equal("AB1234567890", dev.LeggiNumeroSeriale());
            dev.AnnullaNumeroSeriale();
            Assert.Equal("", dev.LeggiNumeroSeriale());

            Assert.True(dev.ScriviNomeImpianto(1, "Silo nord"));
            Assert.Equal("Silo nord", dev.LeggiNomeImpianto(1));
        }
    }

    [Fact]
    public void LinAndDottedTabFraming()
    {
        using (var u = new UnitProcess("WBOX"))
        {
            DDevice dev = u.Connetti();
            // The same dotted-tab request gives the same reply both before and after
            // StartProtocolloPuntoTab. GetIntFBUS returns a reply as a number instead of text.
            dev.Stop_LIN_Scheduler();
            dev.Start_LIN_Scheduler();
            Assert.Equal("5742", dev.InviaDDPuntoTab("DD.GET=EP000A 02"));
            dev.StartProtocolloPuntoTab();
            Assert.Equal("5742", dev.InviaDDPuntoTab("DD.GET=EP000A 02"));
            Assert.Equal(0x57, dev.GetIntFBUS("DD.GET=EP000A 01"));
        }
    }

    // Backlight is WIDE's parameter 1.
    [Fact]
    public void BundleCopiesSettingsToAnotherUnit()
    {
        // These files are removed only after both units are disposed.
        string xml = Path.GetTempFileName(), dat = Path.GetTempFileName();
        // Two separate WIDE units: what is written to the first reaches the second only through
        // the XML bundle.
        using (var u1 = new UnitProcess("WIDE"))
        using (var u2 = new UnitProcess("WIDE"))
        {
            DDevice dev = u1.Connetti();
            Assert.True(dev.ScriviParametro(1, 33));
            var s = new Parametro { Struttura = 1, IndiceStruttura = 4, Numero = 1 };
            s.Valore = 777;
            Assert.True(dev.ScriviParametroStruttura(s));
            Assert.True(dev.ScriviInOutSettings(new InOut { Nome = "I03", Valore = 5, Indice = 1 }));
            var b = new DDevice.Bundle();
            // CaricaDatiBundle fills b from the connected unit. The bundle is then saved both as
            // XML, which the second unit loads, and as a .dat text file, which is checked line by
            // line below.
            dev.CaricaDatiBundle(b);
            b.SaveToXMLFile(xml, dev);
            b.SaveBundleToDat(dat, dev);

            DDevice dev2 = u2.Connetti();
            Assert.True(dev2.InviaDatiBundle(DDevice.Bundle.GetFromXMLFile(xml)));
            double v = 0;
            Assert.True(dev2.LeggiParametro(1, ref v));
            Assert.Equal(33, v);
            Assert.True(dev2.LeggiParametroStruttura(ref s));
            Assert.Equal(777, s.Valore);
            Assert.Contains("I03:5,1", dev2.LeggiInOutSettings());
            string[] righe = File.ReadAllLines(dat);
            Assert.Equal("*DEV;1;Standard        ;Sw052-WIDE", righe[0]);
            // The *PAR line holds the structure, index and field numbers, zero-padded to
            // 01;004;001, followed by the 777 written above.
            Assert.Contains("*PAR;01;004;001;777", righe);
        }
        File.Delete(xml);
        File.Delete(dat);
    }

    [Fact]
    public void EasyKeysEncoderAndScreen()
    {
        using (var u = new UnitProcess("EASY"))
        {
            DDevice dev = u.Connetti();
            // Connetti returns the Easy subclass for an EASY unit, and Tasti and ScreenSnapshot
            // are used through it.
            Assert.IsType<Easy>(dev);
            Bitmap a = null, b = null;
            // The lambda compares every pixel of a 128 x 64 screen, with index i mapped to x = i %
            // 128 and y = i / 128; for example i = 130 is pixel (2, 1).
            Func<Bitmap, Bitmap, bool> uguali = (x, y) => Enumerable.Range(0, 128 * 64).All(i => x.GetPixel(i % 128, i / 128) == y.GetPixel(i % 128, i / 128));
            Assert.True(dev.ScreenSnapshot(ref a));
            Assert.True(dev.PremiTasto((int)Easy.Tasti.OFF));
            Assert.True(dev.ScreenSnapshot(ref b));
            // After OFF every pixel is white, and the second OFF below brings the screen back.
            Assert.True(Enumerable.Range(0, 128 * 64).All(i => b.GetPixel(i % 128, i / 128).ToArgb() == Color.White.ToArgb()));
            Assert.True(dev.PremiTasto((int)Easy.Tasti.OFF));
            Assert.True(dev.CambiaEncoder(1));
            Assert.True(dev.ScreenSnapshot(ref b));
            // One encoder step changes the screen, and the opposite step returns it exactly to
            // snapshot a.
            Assert.False(uguali(a, b));
            Assert.True(dev.CambiaEncoder(-1));
            Assert.True(dev.ScreenSnapshot(ref b));
            Assert.True(uguali(a, b));
        }
    }

    /// <summary>Types the file name into the next save dialog (default REPORT.TXT), accepts it and then the prompt to replace the file, as a user would.</summary>
    static void SalvaCome(string file)
    {
        // The timer ticks on the message loop, so it keeps running while FileUpload's modal dialog
        // is open.
        var t = new Timer { Interval = 200 };
        t.Tick += (o, e) =>
        {
            // The dialog sought is the last visible open form that has an accept button: first the
            // save dialog, then the prompt to replace the file.
            Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.AcceptButton != null && x.Visible);
            if (f == null) return;
            // A combo box still showing REPORT.TXT marks the save dialog that has not yet been
            // answered, so the path is typed in and accepted. A form with combo boxes but no
            // REPORT.TXT has already been answered and is left alone. A form with no combo box is
            // the replace prompt: it is accepted and the timer is disposed.
            ComboBox nome = f.Controls.OfType<ComboBox>().FirstOrDefault(c => c.Text == "REPORT.TXT");
            if (nome != null) nome.Text = file;
            else if (f.Controls.OfType<ComboBox>().Any()) return;
            else t.Dispose();
            // BeginInvoke lets the tick return before the click closes the dialog.
            f.BeginInvoke(new MethodInvoker(f.AcceptButton.PerformClick));
        };
        t.Start();
    }

    [Fact]
    public void EasyFilesDownloadListAndUpload()
    {
        // copia gets a fresh name and is filled with 1000 zero bytes before the upload, so saving
        // to it raises the replace prompt that SalvaCome accepts.
        string origine = Path.GetTempFileName(), copia = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
        // Each byte is i * 7 cut to 8 bits; for example byte 40 is 280, stored as 24.
        byte[] dati = Enumerable.Range(0, 300).Select(i => (byte)(i * 7)).ToArray();
        File.WriteAllBytes(origine, dati);
        using (var u = new UnitProcess("EASY"))
        {
            DDevice dev = u.Connetti();
            var ef = new DDEasyFiles(dev);
            Assert.True(ef.LeggiListaFile());
            Assert.Equal(8, ef.ListaFile.Count);
            ef.ListaFile[2].PercorsoFileOrigine = origine;
            // FileDownload sends the file at PercorsoFileOrigine to entry 2, and after listing
            // again the entry shows its size of 300.
            ef.FileDownload(2);
            Assert.True(ef.LeggiListaFile());
            Assert.Equal(300, ef.ListaFile[2].Size);
            File.WriteAllBytes(copia, new byte[1000]);
            SalvaCome(copia);
            ef.FileUpload(2);
            // The upload replaces the 1000-byte file with exactly the 300 bytes sent.
            Assert.Equal(dati, File.ReadAllBytes(copia));
        }
        File.Delete(origine);
        File.Delete(copia);
    }
}
