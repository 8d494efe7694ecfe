// Part of the unit stand-in (stubs/Unit), which stands in for the unit (weighing terminal, mixer
// indicator, ECU or hub): the unit's plain state, set up for the type tag given on the command line.
// Every session (TCP, ISOBUS) changes it; lock the Unit object when touching it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnitStandIn
{
    /// <summary>A weight channel: the converter reading (points) of what lies on it, and its name.</summary>
    public class Canale
    {
        public int Adc;
        public string Nome;
    }

    /// <summary>An input or output: its setting (DD.STAT=4, DD.SIO) and its live state (DD.CMD, DD.SYS=IST/OST).</summary>
    public class Io
    {
        public string Nome;
        public int Funzione, Indice, Scheda = 1;
        public bool Attivo;
        public int Tipo, Analogico, Frequenza, Impulsi;          // inputs
        public int Flags, Pwm, Corrente, SetPoint, Maschera;     // outputs
    }

    public class Motore
    {
        public int Flags = 0x08, Pwm, Corrente, SpazioSet, SpazioLetto, I2t, I2tLimite = 5000, Direzioni;
    }

    /// <summary>A file slot of DD.FILE=0, filled by DD.DWLOAD and read by DD.UPLOAD.</summary>
    public class FileSlot
    {
        public int Numero, Used, Media = 4, Start, Max = 0x40000, Tipo;
        public string Nome = "";
        public byte[] Dati = new byte[0];
    }

    public enum Schermi { Nessuno, WBox, Smart, Next, Icon, Easy }
    public enum Registri { Pro, Tank, Icon }

    public partial class Unit
    {
        public readonly string Tag;
        public readonly string SystemType;
        public string SwName, Versione = "02.15.003", Descrizione, Logo = "DD";

        public int NumeroCanali;
        /// <summary>0: tare and calibration in EEPROM, channel fields in the flat parameters; else the weight structure's number.</summary>
        public int StrutturaPeso;
        public int PassoCanale;
        public readonly List<Canale> Canali = new List<Canale>();
        public readonly List<Par> Parametri = new List<Par>();
        public readonly List<Struttura> Strutture = new List<Struttura>();

        public readonly byte[] EEProm = Enumerable.Repeat((byte)0xFF, 4096).ToArray();
        public readonly Dictionary<int, byte> Ram = new Dictionary<int, byte>();

        public readonly List<Io> Uscite = new List<Io>();
        public readonly List<Io> Ingressi = new List<Io>();
        public readonly List<Motore> Motori = new List<Motore>();
        public readonly bool[] UsciteVirtuali = new bool[32];
        public readonly bool[] IngressiVirtuali = new bool[32];
        public bool Centralina;

        /// <summary>formulas, components, loads, boxes, unloads; null when the unit is no mixer.</summary>
        public int[] LimitiMixer;
        /// <summary>DD.SYS stores: formula, component, box names and data, tables, tank limits.</summary>
        public readonly Dictionary<string, string> Archivio = new Dictionary<string, string>();
        public readonly List<string> Registrazioni = new List<string>();
        public Registri Registro;
        public readonly List<FileSlot> Files = new List<FileSlot>();
        public byte[] Firmware;

        public readonly List<string> Eventi = new List<string>();
        public readonly int[] ContatoriUtente = new int[NomiEventi.Length], ContatoriGlobali = new int[NomiEventi.Length];
        public static readonly string[] NomiEventi = { "", "Power on", "Zero", "Tare", "Calibration", "Parameter", "Setup", "Clock", "Firmware", "File" };

        public TimeSpan Scarto;
        public DateTime Ora { get { return DateTime.Now + Scarto; } }
        public readonly DateTime Accensione = DateTime.Now;

        /// <summary>Tilt sensor (weight modules): accelerations in mg and the vertical reference.</summary>
        public int[] Accelerazione = { 12, -35, 998 };
        public int[] Verticale = { 0, 0, 1000 };

        public Unit(string tag, string systemType)
        {
            Tag = tag;
            SystemType = systemType == "" ? "Standard" : systemType;
            bool terminale = false, spandiletame = false;
            string[] strutture = new string[0];
            int uscite = 0, ingressi = 0, motori = 0;
            string sw = "Sw000";
            switch (tag)
            {
                case "WBOX": sw = "Sw050"; Descrizione = "Weighing terminal"; NumeroCanali = 4; Schermo = Schermi.WBox; uscite = ingressi = 4; TastoOff = 3; break;
                case "WIDE": sw = "Sw052"; Descrizione = "Weighing terminal wide"; NumeroCanali = 4; StrutturaPeso = 1; Schermo = Schermi.WBox;
                    uscite = ingressi = 4; TastoOff = 3; strutture = new[] { "Plant", "Weight" }; break;
                case "SMRT": sw = "Sw040"; Descrizione = "Weight indicator"; NumeroCanali = 1; Schermo = Schermi.Smart; uscite = ingressi = 2; break;
                case "FIVE": sw = "Sw045"; Descrizione = "Mixer indicator"; NumeroCanali = 1; uscite = ingressi = 2; LimitiMixer = new[] { 50, 40, 20, 40, 20 }; break;
                case "NEXT": sw = "Sw070"; Descrizione = "Mixer indicator"; NumeroCanali = 2; StrutturaPeso = 1; Schermo = Schermi.Next; uscite = ingressi = 4;
                    LimitiMixer = new[] { 50, 40, 20, 40, 20 };
                    strutture = new[] { "Operator", "Customer", "Alarm", "Output", "Plant", "Product", "Job", "Weight" }; break;
                case "WM1": sw = "Sw061"; Descrizione = "Weight module"; NumeroCanali = 4; uscite = ingressi = 2; LimitiMixer = new[] { 50, 40, 20, 40, 20 }; break;
                case "WMB": sw = "Sw067"; Descrizione = "Weight block"; NumeroCanali = 4; StrutturaPeso = 1; uscite = ingressi = 2;
                    LimitiMixer = new[] { 50, 40, 20, 40, 20 }; strutture = new[] { "Alarm", "Output", "Weight" }; break;
                case "ICON": sw = "Sw080"; Descrizione = "Mixer and spreader terminal"; NumeroCanali = 4; Schermo = Schermi.Icon; uscite = ingressi = 4; TastoOff = 16;
                    LimitiMixer = new[] { 50, 40, 20, 40, 20 }; terminale = spandiletame = true;
                    strutture = new[] { "Job", "Customer", "Product" }; Registro = Registri.Icon; break;
                case "CTVL": sw = "Sw030"; Descrizione = "Control valve ECU"; uscite = 8; ingressi = 8; motori = 2; break;
                case "Sprd": sw = "Sw035"; Descrizione = "Spreader ECU"; uscite = 6; ingressi = 6; motori = 2; break;
                case "BBLK": sw = "Sw038"; Descrizione = "BigBlock ECU"; uscite = 12; ingressi = 12; motori = 4; break;
                case "XBLK": sw = "Sw039"; Descrizione = "XBlock ECU"; uscite = 8; ingressi = 8; motori = 2; break;
                case "Q485": sw = "Sw020"; Descrizione = "RS485 hub"; uscite = 16; break;
                case "H485": sw = "Sw021"; Descrizione = "RS485 hub"; uscite = 4; break;
                case "EASY": sw = "Sw090"; Descrizione = "EasyTronic"; Schermo = Schermi.Easy; uscite = ingressi = 8; TastoOff = 8; break;
                case "28x6": sw = "Sw091"; Descrizione = "EasyTronic 28x6"; Versione = "01.02.003"; Schermo = Schermi.Easy; uscite = ingressi = 8; TastoOff = 8; break;
                default: Descrizione = "Unit"; break;
            }
            SwName = (sw + "-" + tag).PadRight(10).Substring(0, 10);
            Centralina = motori > 0;
            if (SystemType.StartsWith("Tank")) Registro = Registri.Tank;
            PassoCanale = NumeroCanali == 1 ? 1 : 4;
            for (int i = 0; i < uscite; i++) Uscite.Add(new Io { Nome = string.Format("O{0:d2}", i + 1), Funzione = i % 4 });
            for (int i = 0; i < ingressi; i++)
                Ingressi.Add(new Io { Nome = string.Format("I{0:d2}", i + 1), Funzione = i % 4, Attivo = i % 2 == 0, Tipo = Centralina ? i % 3 : 0,
                    Analogico = 400 + 37 * i, Frequenza = i % 3 == 2 ? 120 : 0 });
            for (int i = 0; i < motori; i++) Motori.Add(new Motore());
            CreaParametri(terminale, spandiletame, strutture);

            string serie = (tag.PadRight(4, '0') + "00001234").Substring(0, 12);
            for (int i = 0; i < 12; i++) EEProm[0x0A + i] = (byte)serie[i];
            for (int c = 0; c < NumeroCanali; c++)
            {
                Canali.Add(new Canale { Adc = (int)((125.5 + 1000 * c) * 50), Nome = ("Channel " + (c + 1)).PadRight(18) });
                if (StrutturaPeso == 0)
                {
                    ScriviFloat(0x480 + 64 * c, 0);
                    ScriviInt(0x484 + 64 * c, 300000);
                    ScriviFloat(0x488 + 64 * c, 6000);
                    ScriviInt(0x48C + 64 * c, 0);
                }
            }
            int hw = tag == "ICON" ? 0x02 : 0x01;
            Ram[0xF80000] = Ram[0xF80100] = (byte)SwName[4];
            Ram[0xF80001] = Ram[0xF80101] = (byte)hw;
            for (int f = 0; f < 8; f++) Files.Add(new FileSlot { Numero = f, Start = 0x80000 + f * 0x40000 });
            Evento(1);
            Registra(7, 0, 0);
        }

        public static string Num(double d)
        {
            return d.ToString(CultureInfo.InvariantCulture);
        }

        #region Weights
        public float LeggiFloat(int a) { return BitConverter.ToSingle(EEProm, a); }
        public int LeggiInt(int a) { return BitConverter.ToInt32(EEProm, a); }
        public void ScriviFloat(int a, double v) { BitConverter.GetBytes((float)v).CopyTo(EEProm, a); }
        public void ScriviInt(int a, double v) { BitConverter.GetBytes((int)v).CopyTo(EEProm, a); }

        /// <summary>A field of channel ch, by its weight-structure index (see ModelloPeso).</summary>
        public double Campo(int ch, int campo)
        {
            if (StrutturaPeso != 0) return Strutture[StrutturaPeso - 1].Istanze[ch][campo].Numero;
            int a = 0x480 + 64 * ch;
            switch (campo)
            {
                case 0: return LeggiFloat(a);
                case 1: return LeggiInt(a + 4);
                case 2: return LeggiFloat(a + 8);
                case 5: return LeggiInt(a + 12);
            }
            int f = Array.IndexOf(CampiPiatti, campo);
            return f < 0 ? ModelloPeso()[campo].Numero : Parametri[f * PassoCanale + ch].Numero;
        }

        public void ScriviCampo(int ch, int campo, double v)
        {
            if (StrutturaPeso != 0)
            {
                Par p = Strutture[StrutturaPeso - 1].Istanze[ch][campo];
                p.Valore = p.Formato(v);
                return;
            }
            int a = 0x480 + 64 * ch;
            if (campo == 0) ScriviFloat(a, v);
            if (campo == 1) ScriviInt(a + 4, v);
            if (campo == 2) ScriviFloat(a + 8, v);
            if (campo == 5) ScriviInt(a + 12, v);
        }

        /// <summary>The gross weight before the tare, in kg.</summary>
        public double Lordo(int ch)
        {
            double cal30 = Campo(ch, 1);
            return cal30 == 0 ? 0 : (Canali[ch].Adc - Campo(ch, 5)) / cal30 * Campo(ch, 2);
        }

        /// <summary>The weight the unit shows (net of the tare, in its unit, with its decimals).</summary>
        public double Peso(int ch)
        {
            double p = (Lordo(ch) - Campo(ch, 0)) * (Campo(ch, 15) == 1 ? 2.20462 : 1);
            return Math.Round(p, (int)Campo(ch, 14));
        }

        public string PesoTesto(int ch)
        {
            return Peso(ch).ToString("F" + (int)Campo(ch, 14), CultureInfo.InvariantCulture);
        }
        #endregion

        public void Evento(int codice)
        {
            Eventi.Add(string.Format("{0:dd/MM/yy HH:mm:ss};{1:d2};{2}", Ora, codice, NomiEventi[codice]));
            ContatoriUtente[codice]++;
            ContatoriGlobali[codice]++;
        }

        /// <summary>Adds a record (DD.SYS=GFR) in the layout of the unit's kind.</summary>
        public void Registra(int tipo, double valore, int accessorio)
        {
            DateTime t = Ora;
            switch (Registro)
            {
                case Registri.Icon:
                    Registrazioni.Add(string.Format("{0:dd/MM/yy-HH:mm:ss};{1};{2};{3};0;0", t, tipo, accessorio, Num(valore)));
                    break;
                case Registri.Tank:
                    Registrazioni.Add(t.ToString("dd/MM/yy HH:mm") + string.Concat(Enumerable.Range(0, NumeroCanali).Select(c =>
                        ";" + PesoTesto(c) + ";" + Leggi("OGGI " + (c + 1), "0;0"))));
                    break;
                default:
                    Registrazioni.Add(string.Format("{0:dd/MM/yy HH:mm};{1};{2};{3}", t, tipo, Num(valore), accessorio));
                    break;
            }
        }

        public string Leggi(string chiave, string def)
        {
            string v;
            return Archivio.TryGetValue(chiave, out v) ? v : def;
        }
    }
}
