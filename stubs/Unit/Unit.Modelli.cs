// Part of the unit stand-in (stubs/Unit), which stands in for the unit (weighing terminal, mixer
// indicator, ECU or hub): its parameters and structures (names, units, limits, ENUM labels) and
// the models they are built from.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnitStandIn
{
    /// <summary>One parameter: the line DD.RPAR / DD.RPIND answers, and the value DD.WPAR / DD.WPIND change.</summary>
    public class Par
    {
        public string Nome, Unita, ID = "", Valore, ValoreDefault;
        public double Min, Max, Step;
        public int Gruppo, Ch;
        public string[] Etichette;

        public Par Copia(int ch)
        {
            var p = (Par)MemberwiseClone();
            p.Ch = ch;
            return p;
        }

        public bool IsTesto { get { return Unita == "Text" || Unita == "Date"; } }

        public double Numero { get { return IsTesto ? 0 : double.Parse(Valore, CultureInfo.InvariantCulture); } }

        /// <summary>Name;Unit;Value;Min;Max;Default;Step;Group;Ch;ID</summary>
        public string Riga()
        {
            return string.Join(";", Nome, Unita, Valore, Unit.Num(Min), Unit.Num(Max),
                IsTesto ? "0" : ValoreDefault, Unit.Num(Step), Gruppo, Ch, ID);
        }

        /// <summary>Takes the value if it is within the limits (text: Max characters, no ';').</summary>
        public bool Scrivi(string v)
        {
            if (IsTesto)
            {
                if (v.IndexOf(';') >= 0 || (Unita == "Text" && v.Length > Max)) return false;
                Valore = v;
                return true;
            }
            double d;
            if (!double.TryParse(v.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) || d < Min || d > Max)
                return false;
            Valore = Formato(d);
            return true;
        }

        public string Formato(double d)
        {
            int dec = Step > 0 && Step < 1 ? (int)Math.Ceiling(-Math.Log10(Step) - 1e-9) : 0;
            return d.ToString("F" + dec, CultureInfo.InvariantCulture);
        }

        public static Par N(string nome, string unita, double min, double max, double def, double step, int gruppo, string id = "")
        {
            var p = new Par { Nome = nome, Unita = unita, Min = min, Max = max, Step = step, Gruppo = gruppo, ID = id };
            p.Valore = p.ValoreDefault = p.Formato(def);
            return p;
        }

        public static Par E(string nome, int gruppo, int def, string id, params string[] etichette)
        {
            var p = N(nome, "ENUM", 0, etichette.Length - 1, def, 1, gruppo, id);
            p.Etichette = etichette;
            return p;
        }

        public static Par T(string nome, string unita, int lunghezza, string def, int gruppo, string id = "")
        {
            return new Par { Nome = nome, Unita = unita, Min = 0, Max = lunghezza, Step = 1, Gruppo = gruppo, ID = id, Valore = def, ValoreDefault = def };
        }
    }

    /// <summary>A structure: instances (from 0) of the same list of parameters.</summary>
    public class Struttura
    {
        public string Nome;
        public List<Par[]> Istanze = new List<Par[]>();

        public Struttura(string nome, int istanze, Par[] modello)
        {
            Nome = nome;
            for (int i = 0; i < istanze; i++)
                Istanze.Add(modello.Select(p => p.Copia(0)).ToArray());
        }
    }

    public partial class Unit
    {
        public static readonly string[] NomiGruppi = { "Weighing", "Display", "System", "Mixer", "Spreader", "Control" };

        /// <summary>
        /// The weight channel's fields, in the order of the weight structure (WBox wide, Next, WBlock):
        /// zero/tare 0, Cal30 1, calibration 2, converter zero 5, capacity 6, sensitivity 7, cells 8,
        /// table 11, decimals 14, unit 15.
        /// </summary>
        static Par[] ModelloPeso()
        {
            return new[] {
                Par.N("Zero", "kg", -99999, 99999, 0, 0.1, 0),
                Par.N("Cal 3.0 mV/V", "pt", 1, 9999999, 300000, 1, 0),
                Par.N("Calibration", "kg", 1, 999999, 6000, 0.1, 0),
                Par.N("Dead load", "kg", 0, 99999, 0, 0.1, 0),
                Par.E("Enabled", 0, 1, "", "Off", "On"),
                Par.N("Converter zero", "pt", -9999999, 9999999, 0, 1, 0),
                Par.N("Cell capacity", "kg", 1, 99999, 1000, 1, 0),
                Par.N("Cell sensitivity", "mV/V", 0.5, 4, 2, 0.001, 0),
                Par.N("Cells", "", 1, 8, 4, 1, 0),
                Par.N("Auto-zero time", "s", 0, 60, 5, 1, 0),
                Par.N("Overload", "%", 100, 150, 110, 1, 0),
                Par.N("Calibration table", "", 0, 50, 0, 1, 0),
                Par.N("Division", "", 1, 50, 1, 1, 0),
                Par.E("Filter", 0, 1, "", "Slow", "Medium", "Fast"),
                Par.N("Decimals", "", 0, 3, 1, 1, 0),
                Par.E("Unit", 0, 0, "", "kg", "lb"),
                Par.N("Auto-zero range", "%", 0, 20, 2, 1, 0),
            };
        }

        /// <summary>Flat layout: field f of channel c is parameter f * step + c; these are the weight-structure indexes of the fields.</summary>
        static readonly int[] CampiPiatti = { 12, 13, 11, 14, 15, 8, 6, 7, 16, 9 };

        /// <summary>Calibration tables (DD.STAT=7, DD.CMD=F): cells, cell capacity, sensitivity.</summary>
        public static readonly double[,] Tabelle = {
            { 1, 500, 2 }, { 1, 1000, 2 }, { 2, 1000, 2 }, { 3, 1000, 2 },
            { 4, 1000, 2 }, { 4, 2000, 2 }, { 4, 2500, 3 }, { 6, 5000, 3 } };

        static Par[] Generali()
        {
            return new[] {
                Par.E("Language", 2, 1, "LANG", "Italiano", "English", "Deutsch", "Francais", "Espanol"),
                Par.N("Backlight", "%", 0, 100, 80, 1, 1, "BKLT"),
                Par.N("Auto power off", "min", 0, 120, 30, 1, 2, "APOF"),
                Par.E("Buzzer", 2, 1, "BUZZ", "Off", "On"),
                Par.T("Plant name", "Text", 15, "", 2, "PNAM"),
                Par.T("Installation date", "Date", 8, "01/01/24", 2, "IDAT"),
                Par.N("Daily report time", "HH:MM", 0, 1439, 1080, 1, 2, "RTIM"),
                Par.N("Address", "", 1, 32, 1, 1, 2, "ADDR"),
                Par.E("Baud rate", 2, 4, "BAUD", "9600", "19200", "38400", "57600", "115200"),
            };
        }

        static Par[] Pesatura()
        {
            return new[] {
                Par.N("Stability filter", "", 0, 9, 3, 1, 0, "STAB"),
                Par.E("Print", 0, 0, "PRNT", "Off", "Manual", "Auto"),
            };
        }

        static Par[] Miscelatore()
        {
            return new[] {
                Par.N("Pre-alarm", "kg", 0, 9999, 50, 1, 3),
                Par.N("Load tolerance", "%", 0, 50, 5, 1, 3),
                Par.N("Mixing time", "min", 0, 99, 5, 1, 3),
                Par.N("Unload alarm", "kg", 0, 9999, 20, 1, 3),
            };
        }

        static Par[] Terminale()
        {
            return new[] {
                Par.N("Contrast", "%", 0, 100, 50, 1, 1),
                Par.N("Display timeout", "s", 0, 600, 60, 1, 1),
                Par.E("Key beep", 1, 1, "", "Off", "On"),
                Par.E("Date format", 1, 0, "", "DD/MM/YY", "MM/DD/YY"),
                Par.E("Clock format", 1, 0, "", "24h", "12h"),
                Par.E("Speed unit", 1, 0, "", "km/h", "mph"),
                Par.N("Radio channel", "", 0, 15, 0, 1, 2),
                Par.E("Remote display", 2, 0, "", "Off", "On"),
                Par.E("GPS", 2, 0, "", "Off", "On"),
            };
        }

        /// <summary>The spreader's parameters, from number 64 on (Spreader.LeggiParMuck).</summary>
        static Par[] Spandiletame()
        {
            return new[] {
                Par.N("Spread width", "m", 1, 30, 8, 0.1, 4),
                Par.N("Target dose", "kg/ha", 0, 99999, 20000, 10, 4),
                Par.N("Belt speed", "m/min", 0, 20, 2.5, 0.1, 4),
                Par.N("Door height", "mm", 0, 2000, 400, 1, 4),
                Par.N("Wheel pulses", "p/m", 1, 999, 12, 1, 4),
                Par.N("Flow factor", "", 0.1, 9.99, 1, 0.01, 4),
                Par.N("Min speed", "km/h", 0, 20, 2, 0.1, 4),
                Par.N("Log interval", "s", 1, 3600, 60, 1, 4),
            };
        }

        static Par[] ParCentralina()
        {
            return new[] {
                Par.N("PWM frequency", "Hz", 50, 2000, 200, 1, 5),
                Par.N("Max current", "mA", 100, 5000, 2500, 10, 5),
                Par.N("Motor ramp", "ms", 0, 5000, 500, 10, 5),
            };
        }

        static Struttura NuovaStruttura(string nome)
        {
            switch (nome)
            {
                case "Job":
                    return new Struttura(nome, 50, new[] {
                        Par.T("Name", "Text", 15, "", 4), Par.N("Width", "m", 1, 30, 8, 0.1, 4),
                        Par.N("Dose", "kg/ha", 0, 99999, 20000, 10, 4), Par.N("Product", "", 1, 40, 1, 1, 4),
                        Par.N("Flow factor", "", 0.1, 9.99, 1, 0.01, 4) });
                case "Product":
                    return new Struttura(nome, 40, new[] {
                        Par.T("Name", "Text", 15, "", 4), Par.N("Specific weight", "kg/m3", 100, 2000, 800, 1, 4),
                        Par.T("Calibration date", "Date", 8, "01/01/24", 4), Par.N("Flow factor", "", 0.1, 9.99, 1, 0.01, 4) });
                case "Customer":
                    return new Struttura(nome, 10, new[] { Par.T("Name", "Text", 15, "", 2), Par.N("Code", "", 0, 99999, 0, 1, 2) });
                case "Operator":
                    return new Struttura(nome, 5, new[] { Par.T("Name", "Text", 15, "", 2), Par.E("Shift", 2, 0, "", "Morning", "Afternoon", "Night") });
                case "Alarm":
                    return new Struttura(nome, 4, new[] { Par.T("Name", "Text", 15, "", 5), Par.E("Enabled", 5, 0, "", "Off", "On"), Par.N("Delay", "s", 0, 600, 5, 1, 5) });
                case "Output":
                    return new Struttura(nome, 4, new[] { Par.T("Name", "Text", 15, "", 5), Par.E("Function", 5, 0, "", "Off", "Alarm", "Load done", "Unload"), Par.N("Delay", "s", 0, 600, 0, 1, 5) });
                case "Plant":
                    return new Struttura(nome, 10, new[] { Par.T("Name", "Text", 15, "", 0), Par.N("Setpoint", "kg", 0, 99999, 1000, 1, 0) });
                default:
                    throw new ArgumentException(nome);
            }
        }

        /// <summary>Builds the parameters and structures of the unit's kind.</summary>
        void CreaParametri(bool terminale, bool spandiletame, string[] strutture)
        {
            if (NumeroCanali > 0 && StrutturaPeso == 0)
            {
                Par[] peso = ModelloPeso();
                foreach (int campo in CampiPiatti)
                    for (int c = 0; c < PassoCanale; c++)
                    {
                        Par p = peso[campo].Copia(c + 1);
                        p.Nome += " ch" + (c + 1);
                        Parametri.Add(p);
                    }
            }
            Parametri.AddRange(Generali());
            if (NumeroCanali > 0) Parametri.AddRange(Pesatura());
            if (LimitiMixer != null) Parametri.AddRange(Miscelatore());
            if (terminale) Parametri.AddRange(Terminale());
            if (spandiletame) Parametri.AddRange(Spandiletame());
            if (Motori.Count > 0) Parametri.AddRange(ParCentralina());
            foreach (string s in strutture)
                Strutture.Add(s == "Weight" ? new Struttura(s, NumeroCanali, ModelloPeso()) : NuovaStruttura(s));
            if (StrutturaPeso != 0) StrutturaPeso = Strutture.Count;
        }

        public Par TrovaPar(string chiave)
        {
            int n;
            if (chiave.Trim() == "") return Parametri.Count > 0 ? Parametri[0] : null;
            if (int.TryParse(chiave.Trim(), out n)) return n >= 0 && n < Parametri.Count ? Parametri[n] : null;
            return Parametri.FirstOrDefault(p => p.ID == chiave.Trim());
        }

        public Par TrovaParStruttura(int s, int istanza, int n)
        {
            if (s < 1 || s > Strutture.Count) return null;
            Struttura st = Strutture[s - 1];
            if (istanza < 0 || istanza >= st.Istanze.Count || n < 0 || n >= st.Istanze[istanza].Length) return null;
            return st.Istanze[istanza][n];
        }

        public void Ripristina()
        {
            foreach (Par p in Parametri) p.Valore = p.ValoreDefault;
            foreach (Struttura s in Strutture)
                foreach (Par[] i in s.Istanze)
                    foreach (Par p in i) p.Valore = p.ValoreDefault;
        }
    }
}
