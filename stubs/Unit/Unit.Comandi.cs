// Part of the unit stand-in (stubs/Unit), which stands in for the unit (weighing terminal, mixer
// indicator, ECU or hub): the text protocol's commands, dispatched on the command word, each answered
// from the unit's state. To add a command, add its word to a table in CreaComandi and a handler that
// returns the exact reply (lines end in CR LF; "" = silence).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnitStandIn
{
    public partial class Unit
    {
        const string Ok = "OK\r\n", Errore = "ERROR\r\n", Fine = "EOF\r\n";

        static string R(IEnumerable<string> righe) { return string.Concat(righe.Select(r => r + "\r\n")); }
        static string R(params string[] righe) { return R((IEnumerable<string>)righe); }

        static int Int(string s, int def = 0)
        {
            int v;
            return s.Trim() == "" ? 0 : int.TryParse(s.Trim(), out v) ? v : def;
        }

        static double Dbl(string s)
        {
            double v;
            return double.TryParse(s.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : double.NaN;
        }

        static readonly string[] FunzioniIo = { "Not used", "Alarm", "Setpoint 1", "Setpoint 2", "Load done", "Unload", "Siren", "Pump",
            "Valve", "Mixer", "Zero", "Tare", "Print", "Start", "Stop", "Remote key", "Hold" };

        Dictionary<string, Func<string, string>> comandi, sistema, tasti;

        void CreaComandi()
        {
            comandi = new Dictionary<string, Func<string, string>> {
                { "DD", a => Ok }, { "DD.VER", Ver }, { "DD.STAT", Stat }, { "DD.PSW", a => Errore }, { "DD.SPSW", a => Ok },
                { "DD.RPAR", a => RigaPar(TrovaPar(a)) }, { "DD.WPAR", ScriviPar }, { "DD.FPAR", a => Etichette(TrovaPar(a)) },
                { "DD.GPAR", a => Int(a, -1) >= 0 && Int(a, -1) < NomiGruppi.Length ? R(NomiGruppi[Int(a)]) : Fine },
                { "DD.RPIND", LeggiParStruttura }, { "DD.WPIND", ScriviParStruttura }, { "DD.FPIND", EtichetteStruttura },
                { "DD.PLST", a => R(Parametri.Where(p => a.Trim() == "0" || p.Valore != p.ValoreDefault).Select(p => Parametri.IndexOf(p).ToString("d3"))) },
                { "DD.GET", Get }, { "DD.SET", Set }, { "DD.GTIME", a => R(Ora.ToString("dd/MM/yy HH:mm:ss", CultureInfo.InvariantCulture)) },
                { "DD.STIME", SetOra }, { "DD.NAME", Nome }, { "DD.EVNT", Eventi_ }, { "DD.WBOX", Rapporto }, { "DD.RESET", Reset },
                { "DD.SRIP", a => { PuntoRipristino = TuttiIParametri().Select(p => p.Valore).ToList(); return Ok; } },
                { "DD.LIN", Lin }, { "DD.CMD", a => Sotto(tasti, a) }, { "DD.SIO", Sio }, { "DD.SCRCOPY", a => Schermata() },
                { "DD.SYS", a => Sotto(sistema, a) }, { "DD.FILE", ListaFile },
                { "P", a => Int(a) >= 1 && Int(a) <= NumeroCanali ? R(PesoTesto(Int(a) - 1).PadLeft(8)) : Errore },
                { "WT", a => NumeroCanali > 0 ? R(string.Join(";", Enumerable.Range(0, NumeroCanali).Select(PesoTesto))) : Errore },
                { "ZG", a => { Verticale = (int[])Accelerazione.Clone(); return Ok; } }, { "G", Imu },
                { "MMLC", a => R(MasterLog()) }, { "OGGI", Oggi }, { "", a => RigaRapporto() },
            };
            tasti = new Dictionary<string, Func<string, string>> {
                { "T", Tasto }, { "E", Encoder }, { "Z", a => SuCanale(a, c => { ScriviCampo(c, 0, Lordo(c)); Evento(2); }) },
                { "I", a => Ok }, { "y", a => SuCanale(a, c => { ScriviCampo(c, 5, Canali[c].Adc); Evento(4); }) },
                { "Y", a => SuCanale(a, c => { ScriviCampo(c, 1, Canali[c].Adc - Campo(c, 5)); Evento(4); }) },
                { "F", a => SuCanale(a, CalibraDaTabella) },
                { "R", a => SuCanale(a, c => { ScriviCampo(c, 2, Campo(c, 8) * Campo(c, 6) * 3 / Campo(c, 7)); Evento(4); }) },
                { "O", a => Uscita(a, true) }, { "o", a => Uscita(a, false) },
                { "V", a => Virtuale(UsciteVirtuali, a, true) }, { "v", a => Virtuale(UsciteVirtuali, a, false) },
                { "i", a => Int(a) >= 1 && Int(a) <= Ingressi.Count ? R(Ingressi[Int(a) - 1].Attivo ? "1" : "0") : Errore },
                { "j", a => Int(a) >= 1 && Int(a) <= IngressiVirtuali.Length ? R(IngressiVirtuali[Int(a) - 1] ? "1" : "0") : Errore },
            };
            sistema = new Dictionary<string, Func<string, string>> {
                { "STS", StatoDosaggio_ }, { "DO.A", Avvia }, { "DO.M", Avvia }, { "STOP", Ferma }, { "SKIP", Salta },
                { "PAUS", a => { StatoDosaggio = StatoDosaggio == 4 ? 11 : StatoDosaggio == 11 ? 4 : StatoDosaggio; return Ok; } },
                { "SCAR", a => { StatoDosaggio = 9; Registra(5, NumeroCanali > 0 ? Lordo(0) : 0, FormulaInCorso); return Ok; } },
                { "COMP", a => { var t = a.Split(' '); Archivio["COMP"] = "0;" + Int(t[0]) + ";" + Num(Dbl(t.Last())); StatoDosaggio = 1; return Ok; } },
                { "FK.S", CancellaFormula }, { "FX", CancellaFormula },
                { "MIN", a => Serbatoio("MIN", a, "0") }, { "MAX", a => Serbatoio("MAX", a, "10000") }, { "CAP", a => Serbatoio("CAP", a, "0") },
                { "STH", a => Serbatoio("STH", "0" + (a == "" ? "" : "=" + a), "23") },
                { "TBR", a => R(Leggi("TB " + string.Join(" ", a.Split(',').Select(x => Int(x))), "0")) }, { "TBW", ScriviTabella },
                { "TBC", a => { foreach (var k in Archivio.Keys.Where(k => k.StartsWith("TB " + Int(a) + " ")).ToList()) Archivio.Remove(k); return Ok; } },
                { "GFR", a => Registrazioni.Count > 0 ? R(Registrazioni[0]) : Fine },
                { "CFR", a => { if (Registrazioni.Count == 0) return Errore; Registrazioni.RemoveAt(0); return Ok; } },
                { "REP", a => { rapporto = Registrazioni.ToArray(); cursore = 0; return RigaRapporto(); } },
                { "DST", a => { var t = a.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries); DisturboPeso = Dbl(t[0]); DisturboVelocita = Dbl(t[1]); return Ok; } },
                { "IST", a => Stato(Ingressi, a, i => new[] { i.Tipo, i.Attivo ? 1 : 0, i.Analogico, i.Frequenza, i.Impulsi }) },
                { "OST", a => Stato(Uscite, a, o => new[] { o.Flags, o.Pwm, o.Corrente, o.SetPoint, o.Maschera }) },
                { "MST", a => Stato(Motori, a, m => new[] { m.Flags, m.Pwm, m.Corrente, m.SpazioSet, m.SpazioLetto, m.I2t, m.I2tLimite, m.Direzioni }) },
            };
        }

        /// <summary>Splits a request into its command word (letters and dots) and its argument.</summary>
        public static string Parola(string riga, out string arg)
        {
            int i = 0;
            while (i < riga.Length && (char.IsLetter(riga[i]) || riga[i] == '.')) i++;
            arg = riga.Substring(i);
            if (arg.StartsWith("=") || arg.StartsWith(" ")) arg = arg.Substring(1);
            return riga.Substring(0, i);
        }

        /// <summary>Answers one request line (without its CR) with the exact bytes of the reply.</summary>
        public string Esegui(string riga)
        {
            if (comandi == null) CreaComandi();
            return Sotto(comandi, riga);
        }

        string Sotto(Dictionary<string, Func<string, string>> tabella, string riga)
        {
            string arg;
            string p = Parola(riga, out arg);
            Func<string, string> f;
            if (tabella.TryGetValue(p, out f)) return f(arg);
            if (tabella == sistema && (p.EndsWith(".S") || p.EndsWith(".G"))) return Archivia(p, arg);
            return Errore;
        }

        string Ver(string a)
        {
            return R(SwName + " " + Versione, Descrizione, SystemType.PadRight(16).Substring(0, 16) + " " + Logo);
        }

        string Stat(string a)
        {
            int piatti = StrutturaPeso == 0 && NumeroCanali > 0 ? CampiPiatti.Length * PassoCanale : 0;
            switch (a.Trim())
            {
                case "0": return R(Ingressi.Count + ";" + Uscite.Count + ";" + (int)Schermo);
                case "1": return R("1;" + NumeroCanali);
                case "2": return R(Parametri.Skip(piatti).Count(p => p.Valore != p.ValoreDefault) + ";" + Parametri.Take(piatti).Count(p => p.Valore != p.ValoreDefault),
                    SwName.Trim() + " " + Versione);
                case "3": return R(Strutture.Count + ";" + string.Join(",", Strutture.Select(s => s.Nome)), SwName.Trim() + ";" + Versione);
                case "4": return R(Uscite.Concat(Ingressi).Select(io => io.Nome + ":" + io.Funzione + "," + io.Indice + ";" + io.Scheda));
                case "5": return R(Enumerable.Range(0, Uscite.Count + Ingressi.Count + 1).Select(i => i < FunzioniIo.Length ? FunzioniIo[i] : "Function " + i));
                case "6": return R(Uscite.Count + ";" + Ingressi.Count);
                case "7": return NumeroCanali == 0 ? Errore : R(Enumerable.Range(0, Tabelle.GetLength(0)).Select(t =>
                    string.Format(CultureInfo.InvariantCulture, "{0} x {1} kg {2:F3} mV/V", Tabelle[t, 0], Tabelle[t, 1], Tabelle[t, 2])));
                case "8": return R(NumeroCanali + ";" + (Parametri.Count - piatti) + ";" + Parametri.Count + ";" + (Strutture.Count + 1));
                case "9": return Centralina ? R(Uscite.Count + ";" + Ingressi.Count + ";" + Motori.Count)
                    : LimitiMixer != null ? R(string.Join(";", LimitiMixer)) : Errore;
            }
            return Errore;
        }

        #region Parameters
        static string RigaPar(Par p) { return p == null ? Fine : R(p.Riga()); }

        static string Etichette(Par p) { return p == null || p.Etichette == null ? Errore : R(p.Etichette); }

        string ScriviPar(string a)
        {
            int sp = a.IndexOf(' ');
            Par p = sp < 0 ? null : TrovaPar(a.Substring(0, sp));
            if (p == null || !p.Scrivi(a.Substring(sp + 1))) return Errore;
            Evento(5);
            return Ok;
        }

        string LeggiParStruttura(string a)
        {
            int[] n = a.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(x => Int(x, -1)).ToArray();
            return n.Length < 3 ? Errore : RigaPar(TrovaParStruttura(n[0], n[1], n[2]));
        }

        string ScriviParStruttura(string a)
        {
            string[] t = a.Split(new[] { ' ' }, 4);
            Par p = t.Length < 4 ? null : TrovaParStruttura(Int(t[0], -1), Int(t[1], -1), Int(t[2], -1));
            if (p == null || !p.Scrivi(t[3])) return Errore;
            Evento(5);
            return Ok;
        }

        string EtichetteStruttura(string a)
        {
            string[] t = a.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return t.Length < 2 ? Errore : Etichette(TrovaParStruttura(Int(t[0], -1), 0, Int(t[1], -1)));
        }

        public List<string> PuntoRipristino;

        IEnumerable<Par> TuttiIParametri()
        {
            return Parametri.Concat(Strutture.SelectMany(s => s.Istanze.SelectMany(i => i)));
        }

        string Reset(string a)
        {
            switch (a.Trim())
            {
                case "0":
                case "1":
                    Evento(1);
                    Registra(7, 0, 0);
                    return Ok;
                case "9573":
                    List<Par> tutti = TuttiIParametri().ToList();
                    for (int i = 0; i < tutti.Count; i++)
                        tutti[i].Valore = PuntoRipristino != null ? PuntoRipristino[i] : tutti[i].ValoreDefault;
                    Evento(6);
                    return Ok;
            }
            return Errore;
        }
        #endregion

        #region Memory, clock, names, events
        string Get(string a)
        {
            string[] t = a.Split(' ');
            int n = t.Length < 2 ? -1 : Int(t[1], -1);
            bool ee = t[0].StartsWith("EP");
            int ind;
            if (n < 0 || !int.TryParse(ee ? t[0].Substring(2) : t[0], NumberStyles.HexNumber, null, out ind) || (ee && ind + n > EEProm.Length))
                return Errore;
            byte b;
            return R(string.Concat(Enumerable.Range(ind, n).Select(i => (ee ? EEProm[i] : Ram.TryGetValue(i, out b) ? b : 0).ToString("X2"))));
        }

        string Set(string a)
        {
            string[] t = a.Split(' ');
            bool ee = t[0].StartsWith("EP");
            int ind;
            if (t.Length < 2 || t[1].Length % 2 != 0 || !int.TryParse(ee ? t[0].Substring(2) : t[0], NumberStyles.HexNumber, null, out ind)
                || (ee && ind + t[1].Length / 2 > EEProm.Length))
                return Errore;
            for (int i = 0; i < t[1].Length / 2; i++)
            {
                byte b;
                if (!byte.TryParse(t[1].Substring(2 * i, 2), NumberStyles.HexNumber, null, out b)) return Errore;
                if (ee) EEProm[ind + i] = b; else Ram[ind + i] = b;
            }
            if (ee && ind >= 0x480) Evento(3);
            return Ok;
        }

        string SetOra(string a)
        {
            int[] n = a.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(x => Int(x, -1)).ToArray();
            try
            {
                Scarto = new DateTime(2000 + n[2], n[1], n[0], n[3], n[4], n[5]) - DateTime.Now;
            }
            catch (Exception)
            {
                return Errore;
            }
            Evento(7);
            return Ok;
        }

        string Nome(string a)
        {
            int c = a.Length < 2 ? -1 : Int(a.Substring(1, 1), -1);
            if (c < 0 || c >= NumeroCanali) return Errore;
            if (a[0] == 'G') return R(Canali[c].Nome);
            if (a[0] != 'S' || a.Length < 4) return Errore;
            Canali[c].Nome = a.Substring(3).PadRight(18).Substring(0, 18);
            return Ok;
        }

        string Eventi_(string a)
        {
            switch (a.Trim())
            {
                case "0": return R(Eventi);
                case "1": Eventi.Clear(); return Ok;
                case "2": Array.Clear(ContatoriUtente, 0, ContatoriUtente.Length); return Ok;
                case "3": Array.Clear(ContatoriGlobali, 0, ContatoriGlobali.Length); return Ok;
                case "4": return R(Enumerable.Range(1, NomiEventi.Length - 1).Select(i => i + ";" + NomiEventi[i] + ";" + ContatoriUtente[i] + ";" + ContatoriGlobali[i]));
            }
            return Errore;
        }

        string Rapporto(string a)
        {
            var r = new List<string> { SwName.Trim() + " " + Versione, "SN " + Seriale(), "SYSTEM " + SystemType, "DATE " + Ora.ToString("dd/MM/yy HH:mm", CultureInfo.InvariantCulture) };
            r.AddRange(Canali.Select((c, i) => "CH" + (i + 1) + ";" + c.Nome.Trim() + ";" + PesoTesto(i)));
            r.Add("EVENTS " + Eventi.Count);
            return R(r);
        }

        public string Seriale()
        {
            return new string(EEProm.Skip(0x0A).Take(12).TakeWhile(b => b != 0xFF).Select(b => (char)b).ToArray());
        }

        string Lin(string a)
        {
            if (a == "0" || a == "1") return Ok;
            if (!a.StartsWith("2 ")) return Errore;
            string r = Esegui(a.Substring(2));
            int fine = r.IndexOf('\r');
            return R(fine < 0 ? r : r.Substring(0, fine));
        }

        string ListaFile(string a)
        {
            if (a.Trim() == "0")
                return R(Files.Select(f => string.Format("{0};{1:X2};{2:X2};{3:X8};{4:X8};{5:X8};{6}", f.Numero, f.Used, f.Media, f.Start, f.Max, f.Dati.Length, f.Tipo)
                    + (f.Nome != "" ? ";" + f.Nome : "")));
            return a.StartsWith("1 ") && Int(a.Substring(2), -1) >= 0 && Int(a.Substring(2), -1) < Files.Count ? Ok : Errore;
        }
        #endregion

        #region Weights and I/O
        string SuCanale(string a, Action<int> azione)
        {
            int c = Int(a, -1);
            if (c < 0 || c >= NumeroCanali) return Errore;
            try
            {
                azione(c);
            }
            catch (ArgumentException)
            {
                return Errore;
            }
            return Ok;
        }

        void CalibraDaTabella(int c)
        {
            int t = (int)Campo(c, 11) - 1;
            if (t < 0 || t >= Tabelle.GetLength(0)) throw new ArgumentException();
            ScriviCampo(c, 2, Tabelle[t, 0] * Tabelle[t, 1] * 3 / Tabelle[t, 2]);
            Evento(4);
        }

        string Uscita(string a, bool on)
        {
            int n = Int(a, -1);
            if (n < 1 || n > Uscite.Count) return Errore;
            Io o = Uscite[n - 1];
            o.Attivo = on;
            o.Pwm = o.SetPoint = on ? 1000 : 0;
            o.Corrente = on ? 850 : 0;
            o.Flags = on ? 0x08 : 0;
            return Ok;
        }

        static string Virtuale(bool[] v, string a, bool on)
        {
            int n = Int(a, -1);
            if (n < 1 || n > v.Length) return Errore;
            v[n - 1] = on;
            return Ok;
        }

        string Sio(string a)
        {
            string[] t = a.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            Io io = t.Length < 3 ? null : Uscite.Concat(Ingressi).FirstOrDefault(x => x.Nome == t[0]);
            if (io == null || Int(t[1], -1) < 0 || Int(t[1], -1) > Uscite.Count + Ingressi.Count) return Errore;
            io.Funzione = Int(t[1]);
            io.Indice = Int(t[2]);
            return Ok;
        }

        static string Stato<T>(List<T> lista, string a, Func<T, int[]> campi)
        {
            int n = Int(a, -1);
            return n < 1 || n > lista.Count ? Errore : R(string.Join(";", campi(lista[n - 1]).Select(v => v.ToString("X"))));
        }

        string Imu(string a)
        {
            Func<int, int, double> angolo = (x, z) => Math.Atan2(x, z) * 180 / Math.PI;
            switch (a.Length > 0 ? a[0] : ' ')
            {
                case '1': return R(string.Join("\t", Accelerazione));
                case '2': return R(string.Join("\t", new[] { 0, 1 }.Select(i => (angolo(Accelerazione[i], Accelerazione[2]) - angolo(Verticale[i], Verticale[2])).ToString("F1", CultureInfo.InvariantCulture))));
                case '3': return R(Math.Sqrt(Accelerazione.Sum(x => x * x)).ToString("F0", CultureInfo.InvariantCulture));
                case '5': return Int(a.Substring(1), -1) >= 0 && Int(a.Substring(1), -1) < NumeroCanali ? R(Canali[Int(a.Substring(1))].Adc.ToString()) : Errore;
                case '6': return R("IMU\t1.00\t" + string.Join(",", Verticale) + "\tOK");
            }
            return Errore;
        }
        #endregion

        #region DD.SYS: recipes, dosing, tank, tables, records
        public int StatoDosaggio, FormulaInCorso, Operazione;
        public double InizioDose, DisturboPeso = double.NaN, DisturboVelocita;
        string[] rapporto = new string[0];
        int cursore;

        string RigaRapporto()
        {
            return cursore < rapporto.Length ? R(rapporto[cursore++]) : Fine;
        }

        /// <summary>The generic stores XX.S / XX.G: formula, load, unload, component and box data.</summary>
        string Archivia(string p, string a)
        {
            string fam = p.Substring(0, p.Length - 2);
            int chiavi = fam == "FC" || fam == "FS" || fam == "FO" ? 2 : 1;
            string[] t = a.Split(new[] { ' ' }, chiavi + 1);
            if (t.Length < chiavi) return Errore;
            string chiave = fam + " " + string.Join(" ", t.Take(chiavi).Select(x => Int(x)));
            if (p.EndsWith(".G"))
            {
                string def = fam == "FN" ? "FORMULA " + t[0] : fam == "CN" ? "COMPONENT " + t[0] : fam == "SN" ? "BOX " + t[0]
                    : fam == "FD" ? "0;1;0;0" : fam == "FO" || fam == "CI" ? "0;0;0" : fam == "FC" || fam == "FS" || fam == "CM" || fam == "CW" ? "0;1" : "0";
                return R(Leggi(chiave, def));
            }
            if (t.Length <= chiavi || t[chiavi].Trim() == "") return Errore;
            Archivio[chiave] = fam == "FN" || fam == "CN" || fam == "SN" ? t[chiavi] : string.Join(";", t[chiavi].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            return Ok;
        }

        string CancellaFormula(string a)
        {
            string n = Int(a).ToString();
            foreach (string k in Archivio.Keys.Where(k => k[0] == 'F' && k.Split(' ')[1] == n).ToList()) Archivio.Remove(k);
            return Ok;
        }

        double Dosato { get { return StatoDosaggio != 0 && NumeroCanali > 0 ? Lordo(0) - InizioDose : 0; } }

        string[] OperazioneCorrente()
        {
            return Leggi("FO " + FormulaInCorso + " " + Operazione, Leggi("COMP", "0;0;0")).Split(';');
        }

        int ProssimaOperazione(int dopo)
        {
            string prefisso = "FO " + FormulaInCorso + " ";
            return Archivio.Keys.Where(k => k.StartsWith(prefisso)).Select(k => int.Parse(k.Substring(prefisso.Length))).Where(o => o > dopo).DefaultIfEmpty(-1).Min();
        }

        string StatoDosaggio_(string a)
        {
            string[] op = OperazioneCorrente();
            switch (a.Trim())
            {
                case "1": return R(StatoDosaggio + ";0;" + Dosato.ToString("F1", CultureInfo.InvariantCulture));
                case "2": return R(LimitiMixer != null ? LimitiMixer[1] + ";" + LimitiMixer[4] + ";" + LimitiMixer[0] : "20;4;30");
                case "3": return R(FormulaInCorso + ";" + op[1] + ";" + op[2]);
                case "4": return R(Leggi("CN " + Int(op[1]), "COMPONENT " + op[1]));
                case "5": return R(Leggi("FN " + FormulaInCorso, "FORMULA " + FormulaInCorso));
            }
            return Errore;
        }

        string Avvia(string a)
        {
            FormulaInCorso = Int(a);
            Operazione = Math.Max(ProssimaOperazione(0), 0);
            InizioDose = NumeroCanali > 0 ? Lordo(0) : 0;
            StatoDosaggio = 4;
            Registra(1, 0, FormulaInCorso);
            return Ok;
        }

        string Ferma(string a)
        {
            if (StatoDosaggio != 0) Registra(8, Dosato, FormulaInCorso);
            StatoDosaggio = 0;
            return Ok;
        }

        string Salta(string a)
        {
            if (StatoDosaggio == 0) return Errore;
            Registra(3, Dosato, Int(OperazioneCorrente()[1]));
            int prossima = ProssimaOperazione(Operazione);
            if (prossima < 0)
            {
                StatoDosaggio = 6;
                return Ok;
            }
            Operazione = prossima;
            InizioDose = NumeroCanali > 0 ? Lordo(0) : 0;
            Registra(2, 0, Int(OperazioneCorrente()[1]));
            return Ok;
        }

        /// <summary>Tank limits MIN/MAX/CAP of channel n (from 1) and the storing hour: "n" reads, "n=value" writes.</summary>
        string Serbatoio(string p, string a, string def)
        {
            string[] t = a.Split('=');
            int n = Int(t[0], -1);
            if (n < 0 || (p != "STH" && (n < 1 || n > NumeroCanali))) return Errore;
            string chiave = p + " " + n;
            if (t.Length == 1) return R(Leggi(chiave, def));
            double v = Dbl(t[1]);
            if (double.IsNaN(v)) return Errore;
            Archivio[chiave] = Num(v);
            return Ok;
        }

        string ScriviTabella(string a)
        {
            string[] t = a.Split(',');
            short v;
            if (t.Length < 3 || !short.TryParse(t[2].Trim(), out v)) return Errore;
            Archivio["TB " + Int(t[0]) + " " + Int(t[1])] = v.ToString();
            return Ok;
        }

        string Oggi(string a)
        {
            int n = Int(a, -1);
            return n < 1 || n > NumeroCanali ? Errore : R(PesoTesto(n - 1) + ";" + Leggi("OGGI " + n, "0;0"));
        }

        string MasterLog()
        {
            Func<string, string> par = n => Parametri.Where(p => p.Nome == n).Select(p => p.Valore).DefaultIfEmpty("0").First();
            double peso = !double.IsNaN(DisturboPeso) ? DisturboPeso : NumeroCanali > 0 ? Peso(0) : 0;
            return string.Join(";", (int)(DateTime.Now - Accensione).TotalSeconds, Num(DisturboVelocita), Num(peso), 0, par("Flow factor"),
                0, par("Belt speed"), 0, 0, 0, 0, 0, 0, 0, 0, 0, StatoDosaggio != 0 ? 1 : 0);
        }
        #endregion
    }
}
