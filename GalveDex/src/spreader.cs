/*
 * Spreader drives a controller through a DDevice by sending text commands that end in a carriage
 * return and checking the text replies. It keeps local lists of jobs and products that mirror
 * numbered structures on the device. LeggiListaNomiJob and LeggiListaNomiProdotti size those lists
 * and set MaxJob and MaxProdotti. LeggiJob, ReadAllJobs and LeggiProdotto then fill entries from
 * the device, and ScriviJob and ScriviProdotto send a cached entry back, with 1-based numbers
 * mapped to list index and device offset number minus one. The controller's event log is drained,
 * or loaded from a text file, into the synchronized ListaRecord queue, and aggiornaDataBase fires
 * once after any run that queued records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.Globalization;
using System.Xml.Serialization;
using GalveDex;

namespace GalveDex
{
    public class Spreader
    {
        /// <summary>
        /// Every device-facing method calls this directly without a null check, so it must be set
        /// through the DDevice constructor before any of them is used.
        /// </summary>
        public DDevice Device;
        private Queue inListaRecord;
        /// <summary>
        /// A thread-safe wrapper built in Init over inListaRecord; every enqueue in this class goes
        /// through this wrapper rather than the raw queue.
        /// </summary>
        public Queue ListaRecord;
        /// <summary>
        /// Both counts are set from the length of the name lists the device returns; ReadAllJobs
        /// uses MaxJob as its upper bound.
        /// </summary>
        public int MaxProdotti = 0;
        public int MaxJob = 0;
        public static int NUMTABELLE = 40;
        public Job formulaPro;
        /// <summary>
        /// Entry i holds the product numbered i+1, and i is also the offset sent to the device for
        /// that product.
        /// </summary>
        private List<Prodotto> Prodotti;
        private List<Job> Jobs;
        public string Allarme;
        public delegate void DelegatoAggiornaDB(object from);
        /// <summary>
        /// Raised with this Spreader as the argument, once per drain or file load, and only when at
        /// least one record was queued.
        /// </summary>
        public event DelegatoAggiornaDB aggiornaDataBase;
        #region Jobs

        /// <summary>
        /// A job stores its values positionally in Parametri: 0 is the name (text), 1 the width, 2
        /// the dose, 3 the product number and 4 the flow factor. Each getter refreshes its backing
        /// field from the list when the list is long enough, and otherwise returns the last cached
        /// value. This keeps the properties usable while Parametri is empty between LeggiJob's
        /// Clear and the device refill.
        /// </summary>
        [Serializable]
        public class Job
        {
            private int _Numero;
            private string _Nome;
            private double _Width;
            private double _Dose;
            private int _ProductNo;
            private double _FlowFactor;
            public List<Parametro> Parametri;
            private bool _Modificato;
            public int IdFormula;

            /// <summary>
            /// STRUTT_JOB is the structure id passed to the device for job lists. STRUTT_JOB_NPAR
            /// is the number of placeholder parameters a new job gets. MAX_JOB is how many entries
            /// BundleJobAndProductsToString serializes, so Jobs must then hold at least 50 entries.
            /// </summary>
            public const int STRUTT_JOB = 1;
            public const int STRUTT_JOB_NPAR = 5;
            public const int MAX_JOB = 50;

            /// <summary>
            /// Five placeholder parameters let the typed properties work before any device read;
            /// LeggiJob clears and replaces them with what the device returns.
            /// </summary>
            public Job()
            {
                _Nome = "none";
                _Numero = 0;
                _Modificato = false;
                Parametri = new List<Parametro>();
                for (int i = 0; i < STRUTT_JOB_NPAR; i++)
                    Parametri.Add(new Parametro());
                //Primo param è una stringa
                Parametri[0].UnitaMisura = "Text";
            }
            
            public string Nome
            {
                get
                {
                    if (Parametri.Count > 0)
                        _Nome = Parametri[0].ValoreStringa;
                    return _Nome;
                }
                set
                {
                    _Nome = value;
                    if (Parametri.Count > 0)
                        Parametri[0].ValoreStringa = _Nome;
                }
            }
            
            public double Dose
            {
                get
                {
                    //Terzo param = dose
                    if (Parametri.Count > 2)
                        _Dose = Parametri[2].Valore;
                    return _Dose;
                }
                set
                {
                    _Dose = value;
                    if (Parametri.Count > 2)
                        Parametri[2].Valore = _Dose;
                }
            }
           
            public double Width
            {
                get
                {
                    //Secondo param = larghezza
                    if (Parametri.Count > 1)
                        _Width = Parametri[1].Valore;
                    return _Width;
                }
                set
                {
                    _Width = value;
                    if (Parametri.Count > 1)
                        Parametri[1].Valore = _Width;
                }
            }
            
            public double FlowFactor
            {
                get
                {
                    //Quinto param = flow factor
                    if (Parametri.Count > 4)
                        _FlowFactor = Parametri[4].Valore;
                    return _FlowFactor;
                }
                set
                {
                    _FlowFactor = value;
                    if (Parametri.Count > 4)
                        Parametri[4].Valore = _FlowFactor;
                }
            }
            
            /// <summary>
            /// The cast truncates toward zero, so a stored 3.9 reads back as product 3.
            /// </summary>
            public int ProductNo
            {
                get
                {
                    //Quarto param = numero prodotto
                    if (Parametri.Count > 3)
                        _ProductNo = (int)Parametri[3].Valore;
                    return _ProductNo;
                }
                set
                {
                    _ProductNo = value;
                    if (Parametri.Count > 3)
                        Parametri[3].Valore = _ProductNo;
                }
            }
            
            /// <summary>
            /// Unlike the other values, the number is not kept in Parametri; it is stamped from
            /// list position by LeggiJob, GetJob and BundleJobAndProductsToString.
            /// </summary>
            public int Numero
            {
                get
                {
                    return _Numero;
                }
                set
                {
                    _Numero = value;
                }
            }
            
            public bool Modificato
            {
                get
                {
                    return _Modificato;
                }
                set
                {
                    _Modificato = value;
                }
            }

            /// <summary>
            /// Dose is truncated, while width and flow factor are scaled by 1000 and rounded
            /// (Math.Round rounds half to even by default). PadRight followed by Substring forces
            /// the name to exactly 15 characters. Example: number 3, dose 150.7, width 12.5,
            /// product 2, flow 1.05, name Urea gives JOB;03;000150;012500;02;1050;Urea plus 11
            /// spaces, then a line break.
            /// </summary>
            public string ToDDString()
            {
                StringBuilder s = new StringBuilder();
                //JOB;<NO>;<DOSE>;<LARGHEZZA>;<PRODNO>;<FLOWFACTOR>;<NOME>
                s.AppendLine(String.Format("JOB;{0:d2};{1:d6};{2:d6};{3:d2};{4:d4};{5}",
                        _Numero, (int)Dose, (int)Math.Round(Width * 1000), ProductNo, (int)Math.Round(FlowFactor * 1000), Nome.PadRight(15).Substring(0, 15)));
                return s.ToString();
            }

        }
        #endregion Jobs
        #region Prodotti

        /// <summary>
        /// A product stores its values positionally in Parametri: 0 is the name, 1 the specific
        /// weight, 2 the calibration date text and 3 the flow factor. Punti holds the calibration
        /// curve, with Y values from index 0 and X values from index STARTX, so point i is
        /// (Punti[120+i], Punti[i]).
        /// </summary>
        [Serializable]
        public class Prodotto
        {
            private string _Nome;
            private double _PesoSpecifico;
            private string _DataCalibrazione;
            private double _FlowFactor;
            public int[] Punti;
            private int _Numero;
            private int _StepCalibrazione;
            private bool _Modificato;
            public List<Parametro> Parametri;

            /// <summary>
            /// MAXPUNTI is how many Punti entries ToDDString emits (32 lines of 10). STARTX is the
            /// offset where X values begin in Punti and, plus one, in the device table.
            /// </summary>
            public const int MAXPUNTI = 320;
            public const int STARTX = 120;
            public const int STARTY = 0;
            public const int STRUTT_PRODOTTO = 3;
            public const int MAX_PRODOTTI = 40;

            /// <summary>
            /// Parametri starts empty here, unlike Job, so every getter returns its backing field
            /// until LeggiProdotto fills the list. The 325-entry array covers the indices 0 to 319
            /// read by ToDDString.
            /// </summary>
            public Prodotto()
            {
                _Nome = "none";
                Punti = new int[325];
                _Modificato = false;
                Parametri = new List<Parametro>();
            }
            
            public string Nome
            {
                get
                {
                    if (Parametri.Count > 0)
                        _Nome = Parametri[0].ValoreStringa;
                    return _Nome;
                }
                set
                {
                    _Nome = value;
                    if (Parametri.Count > 0)
                        Parametri[0].ValoreStringa = _Nome;
                }
            }
           
            public double PesoSpecifico
            {
                get
                {
                    if (Parametri.Count > 0)
                        _PesoSpecifico = Parametri[1].Valore;
                    return _PesoSpecifico;
                }
                set
                {
                    _PesoSpecifico = value;
                    if (Parametri.Count > 0)
                        Parametri[1].Valore = _PesoSpecifico;

                }
            }
           
            public double FlowFactor
            {
                get
                {
                    if (Parametri.Count > 0)
                        _FlowFactor = Parametri[3].Valore;
                    return _FlowFactor;
                }
                set
                {
                    _FlowFactor = value;
                    if (Parametri.Count > 0)
                        Parametri[3].Valore = _FlowFactor;
                }
            }
           
            public string DataCalibrazione
            {
                get
                {
                    if (Parametri.Count > 0)
                        _DataCalibrazione = Parametri[2].ValoreStringa;
                    return _DataCalibrazione;
                }
                set
                {
                    _DataCalibrazione = value;
                    if (Parametri.Count > 0)
                        Parametri[2].ValoreStringa = _DataCalibrazione;
                }
            }
           
            /// <summary>
            /// Returns 320 when the curve uses a fixed step and 120 when X values are stored point
            /// by point.
            /// </summary>
            public int GetMaxPunti
            {
                get
                {
                    int MaxPunti = 0;

                    if (_StepCalibrazione > 0)
                    {
                        MaxPunti = MAXPUNTI;
                    }
                    else
                    {
                        MaxPunti = STARTX;
                    }
                    return MaxPunti;
                }

            }
           
            /// <summary>
            /// Read from device table index 0. When it is nonzero, X values are computed as step
            /// times index instead of being read from Punti.
            /// </summary>
            public int StepCalibrazione
            {
                get
                {
                    return _StepCalibrazione;
                }
                set
                {
                    _StepCalibrazione = value;
                }
            }
           
            public int Numero
            {
                get
                {
                    return _Numero;
                }
                set
                {
                    _Numero = value;
                }
            }
           
            public bool Modificato
            {
                get
                {
                    return _Modificato;
                }
                set
                {
                    _Modificato = value;
                }
            }
           
            /// <summary>
            /// Only indices 0 to 118 return data; 119 and above give 0. Example with step 25: index
            /// 4 gives 100. With step 0 the value is Punti[120+index].
            /// </summary>
            public int GetX(int indice)
            {
                int val = 0;
                if (indice < (STARTX - 1))
                {
                    if (_StepCalibrazione != 0)
                    {
                        val = _StepCalibrazione * indice;
                    }
                    else
                    {
                        val = Punti[STARTX + indice];
                    }
                }
                return val;
            }
           
            public int GetY(int indice)
            {
                int val = 0;
                // Like GetX, index 119 and above give 0 instead of reading Punti.
                if (indice < (STARTX - 1))
                    val = Punti[indice];
                return val;
            }
           
            /// <summary>
            /// Scans indices 0 to 119, where the last one always yields 0. Because the maximum
            /// starts at 0, an all-negative curve returns 0.
            /// </summary>
            public int GetYMax()
            {
                int valore = 0, valMax = 0;
                int j;
                valMax = 0;
                for (j = STARTY; j < STARTX; j++)
                {
                    valore = GetY(j);
                    if (valore > valMax) valMax = valore;
                }
                return valMax;
            }
            
            /// <summary>
            /// Writes to indices at 119 or above are silently ignored, matching the read guards in
            /// GetX and GetY.
            /// </summary>
            public void SetX(int indice, int val)
            {
                if (indice < (STARTX - 1))
                    Punti[STARTX + indice] = val;
            }
           
            public void SetY(int indice, int val)
            {
                if (indice < (STARTX - 1))
                    Punti[indice] = val;
            }

            /// <summary>
            /// Linear interpolation through (x0,y0) and (x1,y1) at _x. It is computed in long so
            /// the product cannot overflow int, and the integer division truncates. Example:
            /// (0,0),(100,500) at 30 gives 30*500/100 = 150. Equal x values return y0 rather than
            /// divide by zero.
            /// </summary>
            private int InterpolaInt(int x0, int y0, int x1, int y1, int _x)
            {
                if (x0 == x1)
                    return y0;
                long ourret = ((long)_x - (long)x0) * ((long)y1 - (long)y0) / ((long)x1 - (long)x0) + (long)y0;

                return (int)ourret;

            }

            /// <summary>
            /// Inverse lookup on the curve: it finds the first segment whose upper Y reaches P and
            /// interpolates X using Y as the abscissa, then clamps the result to 0 to 1000. Example
            /// with step 0, X 0,200,400 and Y 0,100,300, P=150: i=1 breaks with Y 100 to 300,
            /// giving (150-100)*(400-200)/(300-100)+200 = 250. A GetX(1) of zero or less means
            /// there is no curve, and the result is 0.
            /// </summary>
            public int ConversioneAttuatori(int P)
            {
                int val = 0, valSecondo = 0;
                val = GetX(1);
                if (val > 0)
                {

                    int i = 0;
                    int x1 = 0;
                    int x0 = 0, y0 = 0, y1 = 0;
                    x0 = 0;
                    y0 = 0;
                    for (i = 0; i < STARTX; i++)
                    {
                        x0 = GetX(i);
                        x1 = GetX(i + 1);
                        y0 = GetY(i);
                        y1 = GetY(i + 1);
                        if (P <= y1)
                            break;
                        // Once X reaches 1000 the curve has ended; the segment collapses onto that
                        // point, so InterpolaInt returns x0 for any larger P.
                        if (x0 >= 1000)
                        {
                            x1 = x0;
                            y1 = y0;
                            break;
                        }
                    }
                    // The arguments are passed as (y, x) pairs on purpose. If the loop never
                    // breaks, the final pair comes from indices 119 and 120, which read as zeros,
                    // so the result is 0.
                    valSecondo = InterpolaInt(y0, x0, y1, x1, P);

                }
                else valSecondo = 0;
                if (valSecondo < 0) valSecondo = 0;
                if (valSecondo > 1000) valSecondo = 1000;

                return valSecondo;
            }

            /// <summary>
            /// The PRD line carries the specific weight scaled by 1000 and rounded (0.95 becomes
            /// 0950) and the flow factor rounded without scaling. It is followed by 32 PRP lines,
            /// each holding the start index j and the ten Punti values j to j+9. Example: j=120
            /// starts the X block, PRP;03;120;...
            /// </summary>
            public string ToDDString()
            {
                StringBuilder s = new StringBuilder();
                //PRD   parametri prodotto
                s.AppendLine(String.Format("PRD;{0:d2};{1:d4};{2:d4};{3}",
                        _Numero, (int)Math.Round(PesoSpecifico * 1000), (int)Math.Round(FlowFactor), Nome.PadRight(15).Substring(0, 15)));

                //PRP   punti prodotto
                for (int j = 0; j < MAXPUNTI; j += 10)
                {
                    s.Append(String.Format("PRP;{0:d2};{1:d3}", _Numero, j));
                    for (int k = 0; k < 10; k++)
                    {
                        s.Append(String.Format(";{0:d5}", Punti[j + k]));
                    }
                    s.AppendLine("");
                }
                return s.ToString();
            }
        }
               
        #endregion
        #region record
        /// <summary>
        /// One event from the controller log. The TipoRecord setter keeps the numeric type and its
        /// name in step.
        /// </summary>
        [System.Serializable]
        public class RecordIcon
        {
            public enum TipiRecord
            {
                REC_EMPTY = 0,
                REC_START_SPREAD = 1,
                REC_END_SPREAD = 2,
                REC_START_CAL = 3,
                REC_END_CAL = 4,
                REC_FIELD_CHANGE = 5,
                REC_STIMA_SPREAD = 6,
                REC_FLUX_CAL = 7,
                REC_STIMA_SPREADER2 = 8,
                REC_JOB_DATA = 9,
                REC_SEMI_CAL = 10,
                REC_GPS_POS = 11,
                REC_UKNOWN = 254,
            };
            private DateTime _DataOra;
            private int _TipoRecord;
            private string _TipoRecordStr;
            private int _DatoAccessorio;
            private float _Valore;
            private float _Valore2;
            private int _Valore3;
           
            private bool _Modificato;
           
            /// <summary>
            /// The names are indexed by type code 0 to 11 and must stay in the same order as
            /// TipiRecord.
            /// </summary>
            private string[] _nomiRecord = new string[] { "REC_EMPTY","REC_START_SPREAD","REC_END_SPREAD","REC_START_CAL"
                , "REC_END_CAL","REC_FIELD_CHANGE", "REC_STIMA_SPREAD","REC_FLUX_CAL","REC_STIMA_SPREADER2", 
                "REC_JOB_DATA", "REC_SEMI_CAL", "REC_GPS_POS"};

            /// <summary>
            /// DataOra stays DateTime.MinValue until a record is parsed into it.
            /// </summary>
            public RecordIcon()
            {
                _DataOra = DateTime.MinValue;
                _Valore = 0;
                _Valore2 = 0;
                _Valore3 = 0;
                _TipoRecord = 0;
                _TipoRecordStr = "";
                _DatoAccessorio = 0;
                _Modificato = false;
            }
            
            public DateTime DataOra
            {
                get
                {
                    return _DataOra;
                }
                set
                {
                    _DataOra = value;
                }
            }
           
            public float Valore
            {
                get
                {
                    return _Valore;
                }
                set
                {
                    _Valore = value;
                }
            }
           
            public float Valore2
            {
                get
                {
                    return _Valore2;
                }
                set
                {
                    _Valore2 = value;
                }
            }
           
            public int Valore3
            {
                get
                {
                    return _Valore3;
                }
                set
                {
                    _Valore3 = value;
                }
            }
           
            public int TipoRecord
            {
                get
                {
                    return _TipoRecord;
                }
                // Code 255 is read as REC_EMPTY, and anything outside 0 to 11 becomes 254 with the
                // name REC_UKNOWN. Example: 7 gives REC_FLUX_CAL, and 20 gives 254.
                set
                {
                    _TipoRecord = value;
                    if (value == 255)
                        _TipoRecord = 0;
                    if (_TipoRecord < 0 || _TipoRecord >= _nomiRecord.Length)
                        _TipoRecord = (int)TipiRecord.REC_UKNOWN;
                    _TipoRecordStr = _TipoRecord < _nomiRecord.Length ? _nomiRecord[_TipoRecord] : TipiRecord.REC_UKNOWN.ToString();
                }
            }

            public string TipoRecordStr
            {
                get
                {
                    return _TipoRecordStr;
                }
                set
                {
                    _TipoRecordStr = value;
                }
            }
            
            public int DatoAccessorio
            {
                get
                {
                    return _DatoAccessorio;
                }
                set
                {
                    _DatoAccessorio = value;
                }
            }
           
            public bool Modificato
            {
                get
                {
                    return _Modificato;
                }
                set
                {
                    _Modificato = value;
                }
            }
            /// <summary>
            /// Only start and end of spread, start and end of calibration, and spread estimate add
            /// labelled fields. Every other type yields just the timestamp (formatted in the
            /// current culture) followed by the separator.
            /// </summary>
            public string LogTesto()
            {
                string txt;
                txt = String.Format("{0} ; ", DataOra);
                switch ((RecordIcon.TipiRecord)_TipoRecord)
                {
                    case RecordIcon.TipiRecord.REC_START_SPREAD:
                        txt += String.Format("Spaglio Inizio ; NoJob={0}  ; Peso Iniziale={1} ; Ha ={2} ; NoCampo ={3}",
                                        _DatoAccessorio, _Valore, _Valore2, _Valore3);
                        break;
                    case RecordIcon.TipiRecord.REC_END_SPREAD:
                        txt += String.Format("Spaglio Fine   ; NoProd={0} ; Peso Lavorato={1} ; Ha ={2} ; T.Spaglio ={3}; ",
                                        _DatoAccessorio, _Valore, _Valore2, _Valore3);
                        break;
                    case RecordIcon.TipiRecord.REC_START_CAL:
                        txt += String.Format("Cal. Inizio ; NoTab={0} ; Peso Iniziale={1} ; Step ={2} ; T.Cal={3}",
                                        _DatoAccessorio, _Valore, _Valore2, _Valore3);
                        break;
                    case RecordIcon.TipiRecord.REC_END_CAL:
                        txt += String.Format("Cal. Fine ; DirCal={0} ; Peso Finale={1}; P.Vasca ={2} ; Ult.Indice={3}",
                                        _DatoAccessorio, _Valore, _Valore2, _Valore3);
                        break;
                    case RecordIcon.TipiRecord.REC_STIMA_SPREAD:
                        txt += String.Format("Stima ; Flag{0} ; Stima Kg/Ha = {1} ; Flux = {2} ; Richiesta Kg/Ha ={3}",
                                        _DatoAccessorio, _Valore, _Valore2, _Valore3);
                        break;
                }
                return txt;
            }
        }
        #endregion
        #region Master Log
        /// <summary>
        /// Holds one decoded master log reply, with fields in the positional order DecodeMasterLog
        /// reads them. Every field defaults to 0, so values missing from a short or failed parse
        /// stay 0.
        /// </summary>
        public class MasterLog
        {
            public int Timer;
            public double VelocitaAvanzamento;
            public double Peso;
            public double ContaEttari;
            public double FattaoreDiFlusso;
            public double TappetoMetriPercorsi;
            public double VTappMetroMinutoSet;
            public double TappetoVelocitaMetroMinuto;
            public double QtaEttaroStima1;
            public double QtaEttaroStima2;
            public double FlussoReale;
            public double VolumeSpagliato;
            public double QuantitaMinuto;
            public double QuantitaMinutoLetta;
            public double PesoLavoratoProfilo;
            public double PesoLavoratoParziale;
            public int FlagJob;
            public MasterLog()
            {
                Timer = 0;
                VelocitaAvanzamento = 0;
                Peso = 0;
                ContaEttari = 0;
                FattaoreDiFlusso = 0;
                TappetoMetriPercorsi = 0;
                VTappMetroMinutoSet = 0;
                TappetoVelocitaMetroMinuto = 0;
                QtaEttaroStima1 = 0;
                QtaEttaroStima2 = 0;
                FlussoReale = 0;
                VolumeSpagliato = 0;
                QuantitaMinuto = 0;
                QuantitaMinutoLetta = 0;
                PesoLavoratoProfilo = 0;
                PesoLavoratoParziale = 0;
                FlagJob = 0;
            }
        }
        #endregion
        
        public bool isMuck = false;
       
        /// <summary>
        /// Leaves Device null, so only non-device members such as the list accessors, the file
        /// loader and the formatters can be used.
        /// </summary>
        public Spreader()
        {
            Init();
        }
       
        public Spreader(DDevice _ddevice)
        {
            Device = _ddevice;
            Init();
        }
       

        private void Init()
        {

            Allarme = "";
            Prodotti = new List<Prodotto>();
            Jobs = new List<Job>();
            inListaRecord = new Queue();
            ListaRecord = Queue.Synchronized(inListaRecord);
        }
       
        //-------------------------
        //lettura spreader dei record
        #region record gestione	
        public bool LeggiPrimoRecord(ref RecordIcon record)
        {
            // Sends the read-first-record command. An empty or EOF reply means the log is empty.
            // Recursion continues until a record parses, the log is empty, or a delete fails.
            string s = "";

            bool ok = false;

            Device.DefaultTimeoutRicevi();
            s = Device.InviaRicevi("DD.SYS=GFR\r", 1);
            s = s.Trim();

            ok = EncodeRecord(ref record, s);
            // A record that does not parse is deleted and the next one read, or it would stay at
            // the head and stop every later drain.
            if (!ok && s != "" && s != "EOF" && CancellaPrimoRecord())
                ok = LeggiPrimoRecord(ref record);
            return ok;
        }

        /// <summary>
        /// The first field is fixed-width: two-digit day, month, year, hour, minute and second at
        /// offsets 0, 3, 6, 9, 12 and 15, with the year taken as 2000 plus its value. The next five
        /// fields are type, accessory datum and three values, and Valore3 is parsed as a double and
        /// truncated. Too few fields or an impossible date throws, and this returns false. Because
        /// the record is filled field by field, it may be left partly overwritten.
        /// </summary>
        private bool EncodeRecord(ref RecordIcon record, string Str)
        {
            string[] myval;


            bool ok = false;
            if (Str != "" && Str != "EOF")
            {

                myval = Str.Split(';');
                try
                {
                    //dataora
                    DateTime miaData;
                    Int16 gg = Convert.ToInt16(myval[0].Substring(0, 2));
                    Int16 mm = Convert.ToInt16(myval[0].Substring(3, 2));
                    Int16 aa = Convert.ToInt16(myval[0].Substring(6, 2));

                    if (aa < 100) aa = (Int16)(aa + 2000);


                    Int16 h = Convert.ToInt16(myval[0].Substring(9, 2)); ;
                    Int16 min = Convert.ToInt16(myval[0].Substring(12, 2));
                    Int16 ss = Convert.ToInt16(myval[0].Substring(15, 2));

                    miaData = new DateTime((int)aa, mm, gg, h, min, ss);
                    record.DataOra = miaData;
                    record.TipoRecord = DDevice.StrToIntDef(myval[1], 0);
                    record.DatoAccessorio = DDevice.StrToIntDef(myval[2], 0);
                    record.Valore = (float)DDevice.StrToDoubleDef(myval[3], 0);
                    record.Valore2 = (float)DDevice.StrToDoubleDef(myval[4], 0);
                    record.Valore3 = (int)DDevice.StrToDoubleDef(myval[5], 0);
                    ok = true;
                }
                catch { ok = false; }
            }
            return ok;
        }

        /// <summary>
        /// True only when the trimmed reply is exactly OK.
        /// </summary>
        public bool CancellaPrimoRecord()
        {
            Device.DefaultTimeoutRicevi();
            string s = Device.InviaRicevi("DD.SYS=CFR\r", 1);
            s = s.Trim();
            if (s == "OK")
            {
                return true;
            }
            else return false;

        }

        /// <summary>
        /// Lines use the same format as device records, and lines that do not parse are skipped. A
        /// fresh RecordIcon is made after each enqueue because the queue holds the reference, and
        /// reusing it would alter the queued entry. File errors are swallowed, so the result is
        /// always true.
        /// </summary>
        public bool LeggiListaRecordFile(string filename)
        {
            string s;
            RecordIcon record = new RecordIcon();
            int nRecord = 0;
            try
            {
                StreamReader _file = new StreamReader(filename);
                while (!_file.EndOfStream)
                {
                    s = _file.ReadLine();
                    try
                    {
                        if (EncodeRecord(ref record, s))
                        {
                            ListaRecord.Enqueue(record);
                            record = new RecordIcon();
                            nRecord++;
                        }
                    }
                    catch { }
                }
                _file.Close();
            }
            catch { }
            if (nRecord > 0)
            {
                if (aggiornaDataBase != null) aggiornaDataBase(this);
            }
            return true;
        }

        /// <summary>
        /// Drains the controller log one record at a time: read, enqueue, then delete. It stops on
        /// the first read that yields no record, a delete that fails or a failed exchange.
        /// </summary>
        public bool LeggiListaRecord()
        {
            bool FineRecord = false;
            RecordIcon record = new RecordIcon();
            int nRecord = 0;
            while (!FineRecord)
            {
                try
                {
                    if (LeggiPrimoRecord(ref record))
                    {
                        // The record is enqueued before the delete, so it is never dropped; a
                        // failed delete ends the drain, and the next drain reads it again.
                        ListaRecord.Enqueue(record);
                        // A new instance is needed because the queued one is the same object that
                        // LeggiPrimoRecord would overwrite on the next pass.
                        record = new RecordIcon();
                        nRecord++;
                        if (!CancellaPrimoRecord()) FineRecord = true;
                    }

                    else FineRecord = true;
                }
                catch { FineRecord = true; }
            }
            if (nRecord > 0)
            {
                if (aggiornaDataBase != null) aggiornaDataBase(this);
            }
            // The result is always true; callers learn what was read only from the queue and the
            // event.
            return true;
        }
        #endregion
        //fine record gestione
        #region tabelle
        ////--------------------//
        /// Lettura Cancellazione Salvataggio Prodotto
        ///--------------------//
        private int LeggiValoreTabella(int noTab, int indice)
        {
            // Example: table 2, index 5 sends DD.SYS=TBR02,005. An empty, EOF or non-numeric
            // reply, or a value outside the Int16 range, gives 0, so 0 is also the failure value.
            string strRit = "";
            string strWrite;
            int val = 0;

            Device.DefaultTimeoutRicevi();

            strWrite = String.Format("DD.SYS=TBR{0:d2},{1:d3}\r", noTab, indice);

            strRit = Device.InviaRicevi(strWrite, 1);
            strRit = strRit.Trim();
            if (strRit != "" && strRit != "EOF")
            {
                try
                {
                    val = Convert.ToInt16(strRit);
                }
                catch
                {
                }

            }
            return val;

        }

        /// <summary>
        /// Example: table 2, index 5, value 1000 sends DD.SYS=TBW02,005,1000. The result is true
        /// only on an OK reply.
        /// </summary>
        private bool ScriviValoreTabella(int noTab, int indice, int valore)
        {
            string strRit = "";
            string strWrite;
            bool result = true;

            Device.DefaultTimeoutRicevi();


            strWrite = String.Format("DD.SYS=TBW{0:d2},{1:d3},{2}\r", noTab, indice, valore);

            strRit = Device.InviaRicevi(strWrite, 1);
            strRit = strRit.Trim();
            if (strRit != "OK")
            {
                result = false;
            }
            return result;

        }
        public bool LeggiProdotto(int noProd)
        {

            bool FineProdotto = false;
            int naddr = 0;

            int precedente = 0, passo = 0;

            int offset;

            //Controlla param da 1 a MaxFormule
            if (noProd < 1) return false;
            //Si è solo letto lista,non ci sono formule
            if (Prodotti.Count < (noProd)) Prodotti.Add(new Prodotto());
            offset = noProd - 1;
            Prodotto prodotto = Prodotti[offset];
            prodotto.Parametri.Clear();
            Device.LeggiListaStruttura(Prodotto.STRUTT_PRODOTTO, offset, ref prodotto.Parametri);
            //Calibrazione fatta con passo non scorrimento
            passo = LeggiValoreTabella(offset, 0);
            prodotto.StepCalibrazione = passo;
            prodotto.Numero = noProd;

            //punti lista caratteristica
            while (!FineProdotto)
            {
                try
                {
                    // Y values sit at table indices 1 to 120, one above their Punti index, because
                    // index 0 holds the step.
                    prodotto.SetY(naddr, LeggiValoreTabella(offset, naddr + 1));
                    //calibrazione fatta con passo non scorrimento
                    if (passo == 0)
                    {
                        // With stored X values, reading stops at X 1000, or at an X of 0 after the
                        // first point.
                        precedente = LeggiValoreTabella(offset, naddr + Prodotto.STARTX + 1);
                        prodotto.SetX(naddr, precedente);
                         if (precedente == 1000 || (precedente == 0 && naddr > 0))
                            FineProdotto = true;
                    }
                    else
                    {
                        // In step mode the stop test runs before the increment. Example with step
                        // 250: X reaches 0, 250, 500, 750 and 1000, so Y is read for indices 0 to
                        // 4. A step of 300 never hits 1000 exactly and reads all 120 indices.
                        if (precedente == 1000 || (precedente == 0 && naddr > 0))
                            FineProdotto = true;
                        precedente = precedente + passo;
                    }
                    naddr++;
                    if (naddr >= Prodotto.STARTX)
                        FineProdotto = true;
                }
                catch
                {
                    FineProdotto = true;
                }
            }
            // Zeroes the rest of the curve so points from an earlier, longer read cannot linger.
            for (; naddr < Prodotto.STARTX; naddr++)
            {
                prodotto.SetY(naddr, 0);
                prodotto.SetX(naddr, 0);
            }
            return true;

        }

        #endregion
        #region Jobs

        public bool LeggiJob(int noJob)
        {
            int offset;
            //Controlla param da 1 a MaxFormule
            if (noJob < 1) return false;
            //Si è solo letto lista,non ci sono formule
            if (Jobs.Count < (noJob)) Jobs.Add(new Job());

            offset = noJob - 1;

            Job Wjob = Jobs[offset];

            Wjob.Parametri.Clear();
            Device.LeggiListaStruttura(Job.STRUTT_JOB, offset, ref Wjob.Parametri);

            Wjob.Numero = noJob;
            return true;

        }
        public bool ReadAllJobs()
        {
            bool rit = true;
            for (int i = 1; i <= MaxJob; i++)
            {
                rit = LeggiJob(i);
                if (!rit)
                {
                    break;
                }
            }
            return rit;

        }
        public string LeggiParMuck()
        {
            int i = 64;
            String MuckParam = "";
            Parametro Par = new Parametro();
            while (Device.LeggiParametro(i++, ref Par))
            {
                MuckParam += String.Format("PAR\t{0:d3}\t{1}\t{2}\t{3}\r\n",
                        Par.Numero, Par.Nome, Par.ValoreStringa, Par.UnitaMisura);
            }
            return MuckParam.Trim();
        }
        #endregion
        #region Scrittura

        //--------------------
        //Scrittura
        //--------------------
        public bool ScriviProdotto(int noProd)
        {
            // The product must already be in Prodotti at noProd-1. Parameters go first, then the
            // device table is cleared, and then the step and the point pairs are written with the
            // same layout LeggiProdotto reads. The &= lets a single failed point write turn the
            // result false without ending the loop.
            bool result = false;
            bool ok = true;
            int indice = 0;

            //Controlla param da 1 a MaxFormule
            if (noProd < 1) return false;

            int offset = noProd - 1;
            Prodotto prodotto = Prodotti[offset];
            Device.ScriviListaStruttura(Prodotto.STRUTT_PRODOTTO, offset, ref prodotto.Parametri, false);

            int passo = prodotto.StepCalibrazione;
            int valoreX;
            ok = CancellaTabellaProdotto(noProd);
            ScriviValoreTabella(offset, 0, passo);
            while (!result)
            {
                try
                {
                    ok &= ScriviValoreTabella(offset, indice + 1, prodotto.GetY(indice));
                    valoreX = prodotto.GetX(indice);
                    ok &= ScriviValoreTabella(offset, indice + 1 + Prodotto.STARTX, valoreX);
                    indice++;
                    // The stop rule mirrors LeggiProdotto: in step mode GetX returns step times
                    // index, so the loop ends at the same point count the reader expects.
                    if (valoreX >= 1000)
                        result = true;
                    if (indice >= Prodotto.STARTX)
                        result = true;
                }
                catch
                {
                    result = true;
                }
            };
            return ok;

        }
        //indirizzi: 0->dimStep  1->120 y[+120]  x => 120 + tabella
        protected bool CancellaTabellaProdotto(int noProd)
        {
            // Product 3 sends DD.SYS=TBC02. The longer timeout is restored to the default
            // afterwards, so later reads are not slowed.
            string strRit = "";
            string strWrite;

            bool result = true;
            if (noProd < 1) return false;
            Device.TimeoutRicevi(6000);//millisecondi

            strWrite = String.Format("DD.SYS=TBC{0:d2}\r", noProd - 1);

            strRit = Device.InviaRicevi(strWrite, 1);
            strRit = strRit.Trim();
            if (strRit != "OK")
            {
                result = false;
            }
            Device.DefaultTimeoutRicevi();
            return result;

        }

        public bool ScriviJob(int noJob)
        {
            // ok is never changed, so the result reflects only the bounds checks, not the device
            // write.
            bool ok = true;
            int address = 0;

            //Controlla param da 1 a MaxFormule
            if (noJob < 1) return false;
            if (noJob > Jobs.Count) return false; //errore
            address = noJob - 1;

            Job job = Jobs[address];
            Device.ScriviListaStruttura(Job.STRUTT_JOB, address, ref job.Parametri, false);
            return ok;

        }
        /// <summary>
        /// Create a string with: 
        /// Jobs from 0...50, 50...89 Products
        /// </summary>
        /// <param name="addJobs">Adds all jobs in the string</param>
        /// <param name="addProducts">Adds all products in the string</param>
        /// <returns></returns>
        public string BundleJobAndProductsToString(bool addJobs, bool addProducts)
        {
            // Entries are renumbered in place as a side effect. Jobs must hold at least 50 entries
            // and Prodotti at least 40 for the requested parts, or indexing throws.
            int j;
            StringBuilder strWrite = new StringBuilder();
            if (addJobs)
            {
                //Jobs
                for (j = 0; j < Job.MAX_JOB; j++)
                {
                    Jobs[j].Numero = j + 1;
                    strWrite.Append(Jobs[j].ToDDString());
                }
            }
            if (addProducts)
            {
                //Products
                for (j = 0; j < Prodotto.MAX_PRODOTTI; j++)
                {
                    Prodotti[j].Numero = j + 1;
                    strWrite.Append(Prodotti[j].ToDDString());
                }
            }

            return strWrite.ToString();

        }


        #endregion
        #region Commandi speciali
        public string ScriviDisturbo(double peso, double velocita)
        {
            // An en-US culture with user overrides disabled and a forced dot separator keeps the
            // number text the same whatever the local settings are.
            NumberFormatInfo nfi_en = new CultureInfo("en-US", false).NumberFormat;
            nfi_en.NumberDecimalSeparator = ".";
            // G4 keeps four significant digits, and the value is padded to at least five
            // characters. Example: 12.5 becomes "12.5 " and 1234.56 becomes "1235 ". The raw reply
            // is returned untrimmed.
            string Peso = String.Format(nfi_en, "{0:G4}", peso);
            if (Peso.Length < 5) Peso = Peso.PadRight(5);
            string strWrite = String.Format(nfi_en, "DD.SYS=DST {0} {1}\r", Peso, velocita);
            return Device.InviaRicevi(strWrite, 1);
        }

        public string LeggiMasterLog()
        {
            NumberFormatInfo nfi_en = new CultureInfo("en-US", false).NumberFormat;
            nfi_en.NumberDecimalSeparator = ".";

            // This command has no DD.SYS= prefix, unlike the others here. The trimmed reply is
            // meant for DecodeMasterLog.
            string strWrite = String.Format(nfi_en, "MMLC\r");
            return Device.InviaRicevi(strWrite, 1).Trim();
        }

        /// <summary>
        /// Fields map by position to the 17 MasterLog members. RemoveEmptyEntries drops empty
        /// fields, so an empty slot between two semicolons shifts later values one place left. The
        /// first field that is missing or fails to parse ends decoding, and that field and all
        /// later ones stay 0.
        /// </summary>
        public MasterLog DecodeMasterLog(string sIn)
        {//0;1.3;536;253;1.203;0 0 253.3;300;2.4;400;6.1;6.3;0.1;0.2;016;1
            NumberFormatInfo nfi_en = new CultureInfo("en-US", false).NumberFormat;
            nfi_en.NumberDecimalSeparator = ".";

            MasterLog myML = new MasterLog();
            string[] sStr = sIn.Split(new Char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                myML.Timer = Convert.ToInt32(sStr[0]);
                myML.VelocitaAvanzamento = Convert.ToDouble(sStr[1], nfi_en);
                myML.Peso = Convert.ToDouble(sStr[2], nfi_en);
                myML.ContaEttari = Convert.ToDouble(sStr[3], nfi_en);
                myML.FattaoreDiFlusso = Convert.ToDouble(sStr[4], nfi_en);
                myML.TappetoMetriPercorsi = Convert.ToDouble(sStr[5], nfi_en);
                myML.VTappMetroMinutoSet = Convert.ToDouble(sStr[6], nfi_en);
                myML.TappetoVelocitaMetroMinuto = Convert.ToDouble(sStr[7], nfi_en);
                myML.QtaEttaroStima1 = Convert.ToDouble(sStr[8], nfi_en);
                myML.QtaEttaroStima2 = Convert.ToDouble(sStr[9], nfi_en);
                myML.FlussoReale = Convert.ToDouble(sStr[10], nfi_en);
                myML.VolumeSpagliato = Convert.ToDouble(sStr[11], nfi_en);
                myML.QuantitaMinuto = Convert.ToDouble(sStr[12], nfi_en);
                myML.QuantitaMinutoLetta = Convert.ToDouble(sStr[13], nfi_en);
                myML.PesoLavoratoProfilo = Convert.ToDouble(sStr[14], nfi_en);
                myML.PesoLavoratoParziale = Convert.ToDouble(sStr[15], nfi_en);
                myML.FlagJob = Convert.ToInt32(sStr[16], nfi_en);
            }
            catch
            {

            }
            return myML;
        }

        #endregion

        /// <summary>
        /// Replaces the cached products with blank ones, one per device name, which must happen
        /// before LeggiProdotto or ScriviProdotto is used.
        /// </summary>
        public string[] LeggiListaNomiProdotti()
        {
            List<string> strList = Device.LeggiListaNomiStruttura(Prodotto.STRUTT_PRODOTTO);
            MaxProdotti = strList.Count;

            Prodotti.Clear();
            for (int i = 0; i < MaxProdotti; i++)
            {
                Prodotti.Add(new Prodotto());
            }
            return strList.ToArray();
        }
        /// <summary>
        /// Replaces the cached jobs with blank ones, one per device name, and sets MaxJob for
        /// ReadAllJobs.
        /// </summary>
        public string[] LeggiListaNomiJob()
        {
            List<string> strList = Device.LeggiListaNomiStruttura(Job.STRUTT_JOB);
            MaxJob = strList.Count;

            Jobs.Clear();
            for (int i = 0; i < MaxJob; i++)
            {
                Jobs.Add(new Job());
            }
            return strList.ToArray();

        }
        /// <summary>
        /// Numbers are 1-based, and anything outside 1 to Count gives null. It returns the cached
        /// object itself, so edits to it change the cache.
        /// </summary>
        public Job GetJob(int jobNo)
        {
            if (jobNo <= 0) return null;
            if (jobNo > Jobs.Count) return null;
            Jobs[jobNo-1].Numero = jobNo;
            return Jobs[jobNo-1];
        }
        /// <summary>
        /// The Numero stamp lands on the entry being replaced; the stored job keeps its own Numero
        /// until GetJob or BundleJobAndProductsToString restamps it.
        /// </summary>
        public bool SetJob(int jobNo, Job job)
        {
            if (jobNo <= 0) return false;
            if (jobNo > Jobs.Count) return false;
            Jobs[jobNo-1].Numero = jobNo;
            Jobs[jobNo-1] = job;
            return true;
        }
        public void JobClearList()
        {
            Jobs.Clear();
        }
        /// <summary>
        /// The appended job takes the next position, which becomes its number, but its Numero field
        /// is not set here.
        /// </summary>
        public bool JobAdd(Job job)
        {
            Jobs.Add(job);
            return true;
        }
        public int GetJobCount()
        {
            return Jobs.Count;
        }


        /// <summary>
        /// Same 1-based rules as GetJob; it returns the cached product object.
        /// </summary>
        public Prodotto GetProduct(int prodNo)
        {
            if (prodNo <= 0) return null;
            if (prodNo > Prodotti.Count) return null;
            Prodotti[prodNo-1].Numero = prodNo;
            return Prodotti[prodNo-1];
        }
        /// <summary>
        /// As in SetJob, the Numero stamp applies to the entry being replaced, not to prod.
        /// </summary>
        public bool SetProduct(int prodNo, Prodotto prod)
        {
            if (prodNo <= 0) return false;
            if (prodNo > Prodotti.Count) return false;
            Prodotti[prodNo-1].Numero = prodNo;
            Prodotti[prodNo-1] = prod;
            return true;
        }
        public void ProductClearList()
        {
            Prodotti.Clear();
        }
        public bool ProductAdd(Prodotto prod)
        {
            Prodotti.Add(prod);
            return true;
        }
        public int GetProductCount()
        {
            return Prodotti.Count;
        }

  
    }

}
