/*
 * Each test opens a UnitProcess with a unit kind and sometimes a model string, gets its connection
 * from Connetti(), and drives one unit class over it. Some tests build the class themselves and
 * attach it with Su. Others take the instance the connection exposes, such as Icon.Spreader or
 * GetFeederMixer. Most tests write values and then read them back, or issue commands and then
 * check status and records. Tests that involve workers, waits or disconnection bound every wait to
 * five seconds, so a stalled unit fails the test instead of hanging it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalveDex;
using GalveDex.Classes;
using Xunit;

/// <summary>The public calls of the unit classes (PRO, PROTerminal, TANK, Spry, Baler, Spreader, FeederMixer, Five/Icon waits).</summary>
public class UnitClassesApiTests
{
    /// <summary>Puts a unit class on the connection, as CreateActualDDevice does.</summary>
    static T Su<T>(UnitProcess u, T d) where T : DDevice
    {
        // Only the communication settings move onto the new object. The same instance is returned,
        // so callers can keep configuring it or compare two instances on one connection.
        DDevice.CopyCommunicationSettings(d, u.Connetti());
        return d;
    }

    static PRO Pro(UnitProcess u)
    {
        PRO pro = Su(u, new PRO());
        // Init runs after the settings copy. IsManuale and the other PRO calls are checked only
        // after it.
        pro.Init();
        return pro;
    }

    [Fact]
    public void ProFormulasComponentsAndOutletsReadBack()
    {
        using (var u = new UnitProcess("WBOX", "Pro Manual"))
        {
            PRO pro = Pro(u);
            // The "Pro Manual" model given to UnitProcess is what the test expects to make
            // IsManuale true.
            Assert.True(pro.IsManuale);
            var f = new PRO.Formula { Numero = 3, Nome = "MIX", Razioni = 5, TempoMiscelazione = 30, IdFormula = 1234 };
            f.ListaCarichi.Add(new PRO.Carico { Numero = 2, NumeroC = 7, Valore = 12.5f });
            Assert.True(pro.ScriviDatiFormula(f));
            var letta = new PRO.Formula();
            pro.LeggiDatiFormula(3, ref letta);
            // The load written with Numero 2 comes back at ListaCarichi index 1, so the read-back
            // list runs from load 1 upward.
            Assert.Equal(new object[] { "MIX", 5, 30, 1234, 12.5f }, new object[] { letta.Nome, letta.Razioni, letta.TempoMiscelazione, letta.IdFormula, letta.ListaCarichi[1].Valore });
            Assert.True(pro.EliminaFormula(3));
            // The formula slot can still be read after EliminaFormula. Only its load value is
            // expected to be zero, so deletion clears values rather than making the read fail.
            pro.LeggiDatiFormula(3, ref letta);
            Assert.Equal(0f, letta.ListaCarichi[1].Valore);

            var c = new PRO.Componente { Numero = 5, Nome = "CORN", Tolleranza = 3, Lento = 2.5f, Volo = 0.5f, TOn = 10, TOff = 20, TempoMancanza = 30, TempoVolo = 4, UsaTappo = 1, Gruppo = 2, IdComponente = 57 };
            Assert.True(pro.ScriviDatiComponente(c));
            var cl = new PRO.Componente();
            Assert.True(pro.LeggiDatiComponente(5, ref cl));
            Assert.Equal(new object[] { "CORN", 3, 2.5f, 0.5f, 10, 20, 30, 4, 1, 2, 57 }, new object[] { cl.Nome, cl.Tolleranza, cl.Lento, cl.Volo, cl.TOn, cl.TOff, cl.TempoMancanza, cl.TempoVolo, cl.UsaTappo, cl.Gruppo, cl.IdComponente });
            // Component and outlet names can also be written and read by number alone, without a
            // full Componente record.
            Assert.True(pro.ScriviNomeComponente(6, "OATS"));
            Assert.Equal("OATS", pro.LeggiNomeComponente(6));
            Assert.True(pro.ScriviNomeScarico(2, "BAY 2"));
            Assert.Equal("BAY 2", pro.LeggiNomeScarico(2));
        }
    }

    [Fact]
    public void ProBatchCommandsChangeStatusAndLeaveRecords()
    {
        using (var u = new UnitProcess("WBOX", "Pro Manual"))
        {
            PRO pro = Pro(u);
            var s = new PRO.StatusPro();
            // A formula must be stored before StartFormula can run it. The name read later through
            // LeggiNomeFormulaInExe comes from this write.
            Assert.True(pro.ScriviDatiFormula(new PRO.Formula { Numero = 4, Nome = "CALVES" }));
            Assert.True(pro.StartFormula(4));
            Assert.True(pro.LeggiStatus(ref s));
            Assert.Equal(PRO.StatusPro.StatiPro.DOSA_IN_CORSO, s.Stato);
            Assert.Equal(4, s.NumFormula);
            Assert.Equal("CALVES", pro.LeggiNomeFormulaInExe());
            Assert.True(pro.PausaFormula());
            pro.LeggiStatus(ref s);
            Assert.Equal(PRO.StatusPro.StatiPro.PAUSA_DOSAGGIO, s.Stato);
            // The second pause only has to succeed. The state it leaves is not checked before the
            // skip and the unload.
            Assert.True(pro.PausaFormula());
            Assert.True(pro.SkipComponente());
            Assert.True(pro.ScaricaTramoggia());
            pro.LeggiStatus(ref s);
            Assert.Equal(PRO.StatusPro.StatiPro.SCARICO, s.Stato);
            Assert.True(pro.StopFormula());
            pro.LeggiStatus(ref s);
            Assert.Equal(PRO.StatusPro.StatiPro.IDLE, s.Stato);

            var r = new PRO.RecordPro();
            // The oldest record is the power-on entry. It has to be removed with
            // CancellaPrimoRecord before the batch records become visible.
            Assert.True(pro.LeggiPrimoRecord(ref r));
            Assert.Equal((int)PRO.RecordPro.TipiRecord.REC_POWER_ON, r.TipoRecord);
            Assert.True(pro.CancellaPrimoRecord());
            Assert.True(pro.LeggiListaRecord());
            var tipi = pro.ListaRecord.Cast<PRO.RecordPro>().Select(x => (PRO.RecordPro.TipiRecord)x.TipoRecord).ToArray();
            // The batch leaves exactly four records in this order: start, end of component, start
            // of unload, end of batch.
            Assert.Equal(new[] { PRO.RecordPro.TipiRecord.REC_START_BATCH, PRO.RecordPro.TipiRecord.REC_END_COMP, PRO.RecordPro.TipiRecord.REC_START_UNLOAD, PRO.RecordPro.TipiRecord.REC_END_BATCH }, tipi);
            // Peek returns the first record, the batch start, and its DatoAccessorio carries the
            // formula number 4.
            Assert.Equal(4, ((PRO.RecordPro)pro.ListaRecord.Peek()).DatoAccessorio);
            // After LeggiListaRecord has taken the records into ListaRecord, none remain to read
            // one at a time.
            Assert.False(pro.LeggiPrimoRecord(ref r));
        }
    }

    [Fact]
    public void ProPollingWorkerStartsAndStopsABatch()
    {
        using (var u = new UnitProcess("WBOX", "Pro Manual"))
        {
            PRO pro = Pro(u);
            var stati = new BlockingCollection<PRO.StatusPro.StatiPro>();
            var scaricati = new SemaphoreSlim(0);
            // Every control update pushes the current state, so the test can wait for a given
            // state in order. Every database update releases the semaphore once.
            pro.aggiornaControlli += o => stati.Add(pro.GetStatus().Stato);
            pro.aggiornaDataBase += o => scaricati.Release();
            pro.ThreadStart();
            // The worker must finish one database update before the formula is set up. This proves
            // it is running before ThreadStartFormula is called.
            Assert.True(scaricati.Wait(5000));
            pro.formulaPro.Numero = 2;
            pro.formulaPro.Nome = "HEIFERS";
            pro.formulaPro.ListaCarichi.Add(new PRO.Carico { Numero = 1, NumeroC = 3, Valore = 40 });
            pro.ThreadStartFormula(2);
            PRO.StatusPro.StatiPro st;
            // States are drained until DOSA_IN_CORSO arrives. If five seconds pass with no update,
            // TryTake leaves st at its default and the next assert fails.
            while (stati.TryTake(out st, 5000) && st != PRO.StatusPro.StatiPro.DOSA_IN_CORSO) { }
            Assert.Equal(PRO.StatusPro.StatiPro.DOSA_IN_CORSO, st);
            Assert.Equal("HEIFERS", pro.NomeFormulaExe);
            pro.ThreadStopDosaggio();
            // Stopping the dose has to trigger another database update. Its records are checked
            // only after ThreadKill has stopped the worker.
            Assert.True(scaricati.Wait(5000));
            pro.ThreadKill();
            var r = pro.ListaRecord.Cast<PRO.RecordPro>().Last();
            Assert.Equal((int)PRO.RecordPro.TipiRecord.REC_END_BATCH, r.TipoRecord);
            // The last record ends the batch, and its DatoAccessorio is the formula number 2
            // passed to ThreadStartFormula.
            Assert.Equal(2, r.DatoAccessorio);
        }
    }

    [Fact]
    public void ProTerminalDosesAComponentToTheEnd()
    {
        using (var u = new UnitProcess("WBOX"))
        {
            PROTerminal t = Su(u, new PROTerminal());
            var stato = PROTerminal.StatiTerminal.IDLE;
            int dosaggio = 0;
            double peso = 0;
            Assert.True(t.ScriviDatiComponente(1, 50, 5, 2.5, 1, "CORN"));
            t.LeggiStatus(ref stato, ref dosaggio, ref peso);
            // Writing component data alone moves the terminal from IDLE to ATTESA_START.
            // StartFormula then moves it on to dosing.
            Assert.Equal(PROTerminal.StatiTerminal.ATTESA_START, stato);
            Assert.True(t.StartFormula(1, "MIX", false));
            // AttendiStatus returns true once the terminal reports the requested state. The skip
            // then drives the terminal to DOSA_FINE.
            Assert.True(t.AttendiStatus(PROTerminal.StatiTerminal.DOSA_IN_CORSO, ref peso));
            Assert.True(t.SkipComponente());
            Assert.True(t.AttendiStatus(PROTerminal.StatiTerminal.DOSA_FINE, ref peso));
            Assert.True(t.StopFormula());
            t.LeggiStatus(ref stato, ref dosaggio, ref peso);
            Assert.Equal(PROTerminal.StatiTerminal.IDLE, stato);
        }
    }

    [Fact]
    public void TankLimitsTodayAndRecords()
    {
        using (var u = new UnitProcess("WBOX", "Tank 2"))
        {
            TANK tank = Su(u, new TANK());
            tank.Init();
            Assert.Equal(2, tank.NumCanali);
            // consumo and carico start at 1 so that the zeros asserted later prove LeggiDatiOggi
            // wrote them.
            double min = 0, max = 0, cap = 0, peso = 0, consumo = 1, carico = 1;
            int ora = 0;
            Assert.True(tank.ScriviMinimo(1, 150) && tank.ScriviMassimo(1, 9000) && tank.ScriviPortata(1, 12000) && tank.ScriviOrarioMemorizzazione(6));
            Assert.True(tank.LeggiMinimo(1, ref min) && tank.LeggiMassimo(1, ref max) && tank.LeggiPortata(1, ref cap) && tank.LeggiOrarioMemorizzazione(ref ora));
            // OrarioMemorizzazione is an int and is widened to double only so that all four values
            // fit in one comparison.
            Assert.Equal(new double[] { 150, 9000, 12000, 6 }, new double[] { min, max, cap, ora });
            Assert.True(tank.LeggiDatiOggi(1, ref peso, ref consumo, ref carico));
            Assert.Equal(new double[] { 1125.5, 0, 0 }, new[] { peso, consumo, carico });
            var lista = new List<TANK.RecordTank>();
            Assert.True(tank.LeggiPrimoRecord(lista));
            // The expected weight and silo are read from the second entry that LeggiPrimoRecord
            // added to the list.
            Assert.Equal(1125.5, lista[1].Peso);
            Assert.Equal(2, lista[1].IdSilo);
            Assert.True(tank.CancellaPrimoRecord());
            // Once the single stored record is cancelled, LeggiPrimoRecord returns false.
            Assert.False(tank.LeggiPrimoRecord(lista));
        }
        using (var u = new UnitProcess("WBOX", "Tank"))
        {
            TANK tank = Su(u, new TANK());
            tank.Init();
            // The plain "Tank" model reports one channel, where "Tank 2" reported two.
            Assert.Equal(1, tank.NumCanali);
        }
    }

    [Fact]
    public void SpryTableWrittenReadsBack()
    {
        using (var u = new UnitProcess("WBOX"))
        {
            // Two instances share one connection. letto can only match spry if the table really
            // travelled through the unit and not through object state.
            Spry spry = Su(u, new Spry()), letto = Su(u, new Spry());
            // All 50 points of table 3 are filled with distinct values, so an offset or truncation
            // would show in the comparison.
            for (int i = 0; i < 50; i++)
            {
                spry.TabelleSpry[3].PuntiV[i] = 10 * i;
                spry.TabelleSpry[3].PuntiH[i] = 1000 - i;
            }
            Assert.True(spry.ScriviProdotto(3));
            Assert.True(letto.LeggiProdotto(3));
            Assert.Equal(spry.TabelleSpry[3].PuntiV, letto.TabelleSpry[3].PuntiV);
            Assert.Equal(spry.TabelleSpry[3].PuntiH, letto.TabelleSpry[3].PuntiH);
        }
    }

    [Fact]
    public void BalerProductsRecordsAndDisturbance()
    {
        using (var u = new UnitProcess("ICON"))
        {
            Baler b = Su(u, new Baler());
            // An ICON unit lists 40 product names and 50 job names.
            Assert.Equal(40, b.LeggiListaNomiProdotti().Length);
            Assert.Equal(50, b.LeggiListaNomiJob().Length);
            b.LeggiProdotto(2);
            b.Prodotti[2].Parametri[0].ValoreStringa = "STRAW";
            Assert.True(b.ScriviProdotto(2));
            // Product index 2 is listed as number 03, padded to two digits, followed by the name
            // taken from Parametri[0].
            Assert.Equal("03 - STRAW", b.LeggiListaNomiProdotti()[2]);
            Baler daFile = Su(u, new Baler());
            string file = Path.GetTempFileName();
            // Each semicolon-separated line becomes one record, so two lines give two records.
            File.WriteAllText(file, "03/03/24-10:37:30;2;5;812.5;1.25;640\r\n03/03/24-10:38:00;2;6;0;0;0\r\n");
            daFile.AprifileRecord(file);
            daFile.LeggiListaRecord();
            File.Delete(file);
            Assert.Equal(2, daFile.ListaRecord.Count);
            b.LeggiListaRecord();
            // The first record read from the unit is the one typed REC_ERR_LEG. After that read,
            // LeggiPrimoRecord finds nothing more.
            Assert.Equal((int)Baler.RecordIcon.TipiRecord.REC_ERR_LEG, ((Baler.RecordIcon)b.ListaRecord.Dequeue()).TipoRecord);
            var r = new Baler.RecordIcon();
            Assert.False(b.LeggiPrimoRecord(ref r));
            // The reply may carry padding, so it is trimmed before being compared with "OK".
            Assert.Equal("OK", b.ScriviDisturbo(2.5, 4).Trim());
            b.TCPdisconnect();
            // After TCPdisconnect, reading records must still return within five seconds rather
            // than block.
            Assert.True(Task.Run(() => b.LeggiListaRecord()).Wait(5000));
        }
    }

    [Fact]
    public void SpreaderJobsProductCurvesAndExport()
    {
        using (var u = new UnitProcess("ICON", "Muck spreader"))
        {
            // The spreader used here is the instance the Icon connection exposes for the "Muck
            // spreader" model, not one attached with Su.
            Spreader s = ((Icon)u.Connetti()).Spreader;
            Assert.Equal(50, s.LeggiListaNomiJob().Length);
            s.LeggiJob(2);
            s.GetJob(2).Nome = "FIELD";
            s.GetJob(2).Dose = 15000;
            Assert.True(s.ScriviJob(2));
            Assert.Equal(40, s.LeggiListaNomiProdotti().Length);
            s.LeggiProdotto(1);
            // The five points satisfy X = 2.5·Y, which gives the X values 0, 250, 500, 750 and
            // 1000 that are checked in the PRP line.
            for (int i = 0; i < 5; i++)
            {
                s.GetProduct(1).SetY(i, 100 * i);
                s.GetProduct(1).SetX(i, 250 * i);
            }
            Assert.True(s.ScriviProdotto(1));

            Assert.Equal("02 - FIELD", s.LeggiListaNomiJob()[1]);
            s.LeggiListaNomiProdotti();
            s.LeggiJob(2);
            s.LeggiProdotto(1);
            // The bundle has to contain the written job and curve values. The job number is padded
            // to two digits, the dose to six and the curve X values to five.
            string bundle = s.BundleJobAndProductsToString(true, true);
            Assert.Contains("JOB;02;015000;008000;01;1000;FIELD", bundle);
            Assert.Contains("PRD;01;800000;0001;", bundle);
            Assert.Contains("PRP;01;120;00000;00250;00500;00750;01000;00000", bundle);
            // On the line X = 2.5·Y, 150 maps to 375.
            Assert.Equal(375, s.GetProduct(1).ConversioneAttuatori(150));
        }
    }

    [Fact]
    public void SpreaderRecordsMasterLogAndParameters()
    {
        using (var u = new UnitProcess("ICON", "Muck spreader"))
        {
            Spreader s = ((Icon)u.Connetti()).Spreader;
            s.LeggiListaRecord();
            // The unit holds one record of its own. The file record read next is queued after it,
            // which is why the first Dequeue discards an entry.
            Assert.Single(s.ListaRecord);
            var r = new Spreader.RecordIcon();
            Assert.False(s.LeggiPrimoRecord(ref r));
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "03/03/24-10:37:30;2;5;812.5;1.25;640\r\n");
            s.LeggiListaRecordFile(file);
            File.Delete(file);
            s.ListaRecord.Dequeue();
            r = (Spreader.RecordIcon)s.ListaRecord.Dequeue();
            // The expected values come from the second, third, fourth and sixth fields of the
            // line, in that order. The fifth field is not checked.
            Assert.Equal(new object[] { new DateTime(2024, 3, 3, 10, 37, 30), 2, 5, 812.5f, 640 }, new object[] { r.DataOra, r.TipoRecord, r.DatoAccessorio, r.Valore, r.Valore3 });

            Assert.Equal("OK", s.ScriviDisturbo(12.5, 3.2).Trim());
            // The weight and speed written with ScriviDisturbo come back through the master log
            // read and decoded right after.
            Spreader.MasterLog log = s.DecodeMasterLog(s.LeggiMasterLog());
            Assert.Equal(new[] { 12.5, 3.2 }, new[] { log.Peso, log.VelocitaAvanzamento });
            Assert.StartsWith("PAR\t064\tSpread width\t8", s.LeggiParMuck());
            // A Spreader that was never attached to a connection must still return from
            // LeggiListaRecord within five seconds.
            Assert.True(Task.Run(() => new Spreader().LeggiListaRecord()).Wait(5000));
        }
    }

    [Fact]
    public void FeederMixerFormulaNamesAndReport()
    {
        using (var u = new UnitProcess("FIVE"))
        {
            FeederMixer fm = u.Connetti().GetFeederMixer();
            // Formula_Read_Dimensions runs before any formula write or read, and it must succeed.
            Assert.True(fm.Formula_Read_Dimensions());
            var f = new FeederMixer.Formula { Numero = 3, Nome = "COWS", Razioni = 12, TempoMiscelazione = 8 };
            f.ListaCarichi.Add(new FeederMixer.Carico { Numero = 1, IndiceNome = 4, Valore = 25.5f });
            f.ListaScarichi.Add(new FeederMixer.Scarico { Numero = 1, IndiceNome = 2, Valore = 60 });
            Assert.True(fm.Formula_Write_All(f));
            string nome = "";
            int animali = 0, tmix = 0;
            var c = new FeederMixer.Carico();
            var sc = new FeederMixer.Scarico();
            fm.Formula_Read_Data(3, ref nome, ref animali, ref tmix);
            Assert.True(fm.Formula_Read_Load(3, 1, ref c));
            fm.Formula_Read_Unload(3, 1, ref sc);
            // The load keeps component index 4 and value 25.5, and the unload keeps box index 2
            // and value 60. The formula also keeps its name, animal count and mix time.
            Assert.Equal(new object[] { "COWS", 12, 8, 4, 25.5f, 2, 60 }, new object[] { nome, animali, tmix, c.IndiceNome, c.Valore, sc.IndiceNome, sc.Valore });
            Assert.True(fm.Formula_Reset(3));
            fm.Formula_Read_Load(3, 1, ref c);
            // After Formula_Reset, the first load of formula 3 reads back with IndiceNome 0.
            Assert.Equal(0, c.IndiceNome);
            fm.GetDDevice().InviaRicevi("DD.SYS=FC.S 03 01 04\r", 1);
            fm.GetDDevice().InviaRicevi("DD.SYS=FS.S 03 01 02\r", 1);
            // After the two raw commands are sent through the device, reading the load and the
            // unload of formula 3 at position 1 both return false.
            Assert.False(fm.Formula_Read_Load(3, 1, ref c));
            Assert.False(fm.Formula_Read_Unload(3, 1, ref sc));

            Assert.True(fm.Component_Write_Name(2, "SILAGE") && fm.Box_Write_Name(7, "PEN 7"));
            Assert.Equal(new[] { "SILAGE", "PEN 7" }, new[] { fm.Component_Read_Name(2), fm.Box_Read_Name(7) });
            string file = Path.GetTempFileName();
            Assert.True(fm.WorkReport_Read(file));
            // The report file must start with a two-digit date and time followed by ";7;".
            Assert.Matches(@"^\d\d/\d\d/\d\d \d\d:\d\d;7;", File.ReadAllText(file));
            File.Delete(file);
        }
    }

    /// <summary>A batch started at the unit: the wait sees it running, then ended by a skip; an abort ends only the wait under way.</summary>
    static void AttesaEdInterruzione(DDevice dev, Func<StatiTerminal, bool> attendi)
    {
        // The raw command starts the batch at the unit itself, so the wait has to detect the start
        // without a StartFormula call.
        dev.InviaRicevi("DD.SYS=DO.A 01\r", 1);
        Assert.True(attendi(StatiTerminal.DOSA_IN_CORSO));
        Assert.True(dev.GetFeederMixer().Component_Skip());
        Assert.True(attendi(StatiTerminal.DOSA_FINE));
        Assert.True(dev.GetFeederMixer().Formula_Stop());
        // The wait for ATTESA_START runs on another task, and the 300 ms sleep lets it start
        // before TerminaOperazione aborts it.
        Task<bool> attesa = Task.Run(() => attendi(StatiTerminal.ATTESA_START));
        Thread.Sleep(300);
        dev.TerminaOperazione();
        Assert.False(attesa.Result);
        // The next wait returns true, which shows that the abort ended only the wait that was
        // under way.
        Assert.True(attendi(StatiTerminal.IDLE));
    }

    [Fact]
    public void NextMadeByTheDesignerReadsTheCalibrationOfTheConnectedOne()
    {
        using (var u = new UnitProcess("NEXT"))
        {
            Func<Next, string> calibrazione = n =>
            {
                int celle, decimali;
                double capacita, sensibilita;
                n.LeggiCalibrazioneDaParametri(1, out celle, out decimali, out capacita, out sensibilita);
                // All four calibration outputs of channel 1 are joined into one string, so a
                // single assert compares them all.
                return celle + " " + decimali + " " + capacita + " " + sensibilita;
            };
            // An instance built with a designer Container and attached with Su must report the
            // same calibration as the instance that Connetti returns.
            Assert.Equal(calibrazione((Next)u.Connetti()), calibrazione(Su(u, new Next(new System.ComponentModel.Container()))));
        }
    }

    [Fact]
    public void FiveAndIconStatusWaitsEndOnStateAndOnAbort()
    {
        using (var u = new UnitProcess("FIVE"))
        {
            var five = (Five)u.Connetti();
            // The same helper runs against Five and Icon, each through its own
            // ProTerminalAttendiStatus. The weight output is discarded.
            AttesaEdInterruzione(five, s => { double p = 0; return five.ProTerminalAttendiStatus(s, ref p); });
        }
        using (var u = new UnitProcess("ICON"))
        {
            var icon = (Icon)u.Connetti();
            AttesaEdInterruzione(icon, s => { double p = 0; return icon.ProTerminalAttendiStatus(s, ref p); });
        }
    }
}
