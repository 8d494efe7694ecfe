/*
 * Reads a machine's event records either from the device, through command replies, or line by line
 * from a text file, turns each into a RecordIcon and queues it, and also reads or writes product
 * parameter lists. LeggiListaRecord drains records by calling LeggiPrimoRecord, which parses text
 * with EncodeRecord. In device mode it then calls CancellaPrimoRecord after each record, so the
 * device's next read returns the following one. Drained records land in the shared ListaRecord
 * queue, and aggiornaDataBase fires once for each drain that found any. LeggiListaNomiProdotti
 * must run before LeggiProdotto or ScriviProdotto, because it builds the Prodotti list those
 * methods index.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using ZedGraph;


namespace GalveDex
{
    public class Baler :  Icon
    {

        /*************************************
               STRUTTURA AGGIORNAMENTO BALER
          
         * se modifico questa struttura devo 
         * aggiornare i dati anche in LeggiProdotto
         * e ScriviProdotto
         *************************************/
        public const int NUMTABELLE = 40;
        /// <summary>
        /// Backing store for ListaRecord; records reach it only through the synchronized wrapper,
        /// so all access shares the wrapper's lock.
        /// </summary>
        private Queue inListaRecord;

        /// <summary>
        /// Locking wrapper over inListaRecord, built in Init; it holds RecordIcon objects in the
        /// order LeggiListaRecord read them, each a separate instance.
        /// </summary>
        public Queue ListaRecord;

        /// <summary>
        /// Product count from the last LeggiListaNomiProdotti call, which also resizes Prodotti to
        /// match.
        /// </summary>
        public int MaxProdotti;

        /// <summary>
        /// Job count from the last LeggiListaNomiJob call; no Job objects are created alongside it.
        /// </summary>
        public int MaxJob;

        public Job formulaPro;

        /// <summary>
        /// Indexed by product number: LeggiProdotto(n) and ScriviProdotto(n) use Prodotti[n], so n
        /// must be below MaxProdotti.
        /// </summary>
        public List<Prodotto> Prodotti;

        /// <summary>
        /// When true, LeggiPrimoRecord reads lines from NomeFileRecord instead of querying the
        /// device; AprifileRecord sets it and the constructor clears it.
        /// </summary>
        public bool LeggiRecordDaFile;
        /// <summary>
        /// Set to "" when the file ends or a read fails; after that, file-mode reads return false
        /// until AprifileRecord supplies a path again.
        /// </summary>
        public string NomeFileRecord;
        /// <summary>
        /// Opened on the first file-mode read and kept between calls, so each LeggiPrimoRecord call
        /// consumes one line; null means no file is open.
        /// </summary>
        private StreamReader streamRederRecord=null;


        public string Allarme;

        #region *** Classe Job
        /// <summary>
        /// Named job entry with a number and a changed flag; STRUTT_JOB is the structure number
        /// that LeggiListaNomiJob passes to LeggiListaNomiStruttura.
        /// </summary>
        [Serializable()]
        public class Job
        {
            private string _Nome;
            private int _Numero;
            private bool _Modificato;
            public int IdFormula;

            public const int STRUTT_JOB = 1;
            public const int MAX_JOB = 50;

            public Job()
            {
                _Nome = "none";
                _Numero = 0;
                _Modificato = false;
            }

            public string Nome
            {
                get { return (_Nome); }
                set { _Nome = value; }
            }

            public int Numero
            {
                get { return (_Numero); }
                set { _Numero = value; }
            }

            public bool Modificato
            {
                get { return (_Modificato); }
                set { _Modificato = value; }
            }

        }
        #endregion


        #region *** Classe Prodotto
        /// <summary>
        /// Product whose parameters come from LeggiListaStruttura with structure number
        /// STRUTT_PRODOTTO; Numero stays 0 until LeggiProdotto sets it to the list index.
        /// </summary>
        [Serializable()]
        public class Prodotto
        {
            private string _Nome;
            private int _Numero;
            private int _StepCalibrazione;
            private bool _Modificato;
            public List<Parametro> Parametri;


            public const int MAXPUNTI = 320;
            public const int STRUTT_PRODOTTO = 3;
            public const int MAX_PRODOTTI = 40;

            public Prodotto()
            {
                _Nome = "none";
                _Modificato = false;
                Parametri = new List<Parametro>();
            }

            /// <summary>
            /// The getter refreshes _Nome from the first parameter's ValoreStringa whenever
            /// Parametri is non-empty, so before any read it returns "none". The setter ignores its
            /// value, so the name changes only through Parametri[0].
            /// </summary>
            public string Nome
            {
                get
                {
                    if (Parametri.Count > 0)
                        _Nome = Parametri[0].ValoreStringa;
                    return (_Nome);
                }
                set { }
            }

            public int StepCalibrazione
            {
                get { return (_StepCalibrazione); }
                set { _StepCalibrazione = value; }
            }

            public int Numero
            {
                get { return (_Numero); }
                set { _Numero = value; }
            }

            public bool Modificato
            {
                get { return (_Modificato); }
                set { _Modificato = value; }
            }

        }

        #endregion

        #region *** Classe RecordIcon
        /// <summary>
        /// One event record: EncodeRecord fills it from a semicolon-separated line, and LogTesto
        /// turns it back into a labelled text line whose labels depend on TipoRecord.
        /// </summary>
        [Serializable()]
        public class RecordIcon
        {
            private DateTime _DataOra;
            private Int32 _TipoRecord;
            private string _TipoRecordStr;
            private Int32 _DatoAccessorio;
            private float _Valore;
            private float _Valore2;
            private Int32 _Valore3; 
            private bool _Modificato;
            /// <summary>
            /// Values 0 to 11 match the positions in _nomiRecord; REC_UKNOWN is 12 and has no entry
            /// there, which is why the TipoRecord setter supplies its text separately.
            /// </summary>
            public enum TipiRecord {  
                REC_EMPTY = 0,
                REC_NEW_BALE,
                REC_LUBRIFICANTE,
                REC_AUTO_APP_DIAM,
                REC_AUTO_APP_FILO,
                REC_AUTO_APP_CAR,
                REC_DIAM_MAX,
                REC_ERR_LEG,
                REC_PREC_PERSA,
                REC_REGOLA_DIAM,
                REC_NEW_NET,
                REC_GPS_POS,
                REC_UKNOWN
	            }


            /// <summary>
            /// Single-bit masks tested against DatoAccessorio by NoteFlagRecord.
            /// </summary>
            private const int MASK_PTOSLOW =      0x80;
            private const int MASK_PTOFAST =      0x40;
            private const int MASK_ES =           0x20;
            private const int MASK_DM =           0x10;
            private const int MASK_DMAX =         0x08;
            private const int MASK_LEG_TASTO =    0x04;
            string[] _nomiRecord = new string[]{
                                                 "REC_EMPTY",
                                                 "REC_NEW_BALE",
                                                 "REC_LUBRIFICANTE",
                                                 "REC_AUTO_APP_DIAM",
                                                 "REC_AUTO_APP_FILO",
                                                 "REC_AUTO_APP_CAR",
                                                 "REC_DIAM_MAX",
                                                 "REC_ERR_LEG",
                                                 "REC_PREC_PERSA",
                                                 "REC_REGOLA_DIAM",
                                                 "REC_NEW_NET",
                                                 "REC_GPS_POS"
                                           };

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
                get { return (_DataOra); }
                set { _DataOra = value; }
            }


 
            public float Valore
            {
                get { return (_Valore); }
                set { _Valore = value; }
            }

            public float Valore2
            {
                get { return (_Valore2); }
                set { _Valore2 = value; }
            }

            public Int32 Valore3
            {
                get { return (_Valore3); }
                set { _Valore3 = value; }
            }

            /// <summary>
            /// The setter normalizes the raw type: 255 becomes REC_EMPTY, anything below 0 or from
            /// 12 up becomes REC_UKNOWN, and TipoRecordStr is rewritten to match. For example, 15
            /// is stored as 12 and named "REC_UKNOWN", while 3 keeps its value and is named
            /// "REC_AUTO_APP_DIAM".
            /// </summary>
            public Int32 TipoRecord
            {
                get { return (_TipoRecord); }
                set { 
                    _TipoRecord = value;
                    if (value == 255)
                        _TipoRecord = (int)TipiRecord.REC_EMPTY;
                    else if (value < 0 || value >= _nomiRecord.Length)
                        _TipoRecord = (int)TipiRecord.REC_UKNOWN;
                    _TipoRecordStr = _TipoRecord < _nomiRecord.Length ? _nomiRecord[_TipoRecord] : "REC_UKNOWN";
                }
            }
            public String TipoRecordStr
            {
                get { return (_TipoRecordStr); }
                set { _TipoRecordStr = value; }
            }
 
            public Int32 DatoAccessorio
            {
                get { return (_DatoAccessorio); }
                set { _DatoAccessorio = value; }
            }

            public bool Modificato
            {
                get { return (_Modificato); }
                set { _Modificato = value; }
            }

            /// <summary>
            /// Builds a space-separated tag list from the bits of _DatoAccessorio, in the order the
            /// checks run. For example, 0xC8 sets 0x08, 0x80 and 0x40 and gives "DM PtoL PtoF ";
            /// 0x20 adds no tag.
            /// </summary>
            private  string NoteFlagRecord(Int32 datoAcc)
            {
                string note = "";
                note = "";
                if ((_DatoAccessorio & MASK_DMAX) > 0)
                    note += "DM ";
                if ((_DatoAccessorio & MASK_PTOSLOW) > 0)
                    note += "PtoL ";
                if ((_DatoAccessorio & MASK_PTOFAST) > 0)
                    note += "PtoF ";
                if ((_DatoAccessorio & MASK_DM) > 0)
                    note += "DM ";
                if ((_DatoAccessorio & MASK_LEG_TASTO) > 0)
                    note += "Play ";
                return (note);
            }

            /// <summary>
            /// Maps alarm codes 19 to 22 to their text; any other code yields an empty string,
            /// which leaves that column blank in LogTesto.
            /// </summary>
            private string NoteAllarme(Int32 dato)
            {
                string note = "";
                note = "";
                switch (dato)
                {
                    case 19:
                        note = "Prot. Termica Rete";
                        break;
                    case 20:
                        note = "Mancanza Rete";
                        break;
                    case 21:
                        note = "No Taglio Rete";
                        break;
                    case 22:
                        note = "Ciclo Errato: NO sosta";
                        break;
                }
                return (note);
            }

            /// <summary>
            /// Builds one log line: a timestamp and " ; ", then a type label and four label/value
            /// pairs separated by semicolons, so the line splits into columns. Types with no case
            /// here (REC_EMPTY, REC_GPS_POS, REC_UKNOWN) yield only the timestamp part.
            /// </summary>
            public string LogTesto()
            {
                // The "u" pattern gives year-month-day hours:minutes:seconds followed by Z;
                // keeping 19 characters drops the Z.
                string riga = string.Format("{0:u}", DataOra).Substring(0,19) +" ; ";
                switch (_TipoRecord)
                {
                    case (int)TipiRecord.REC_NEW_BALE:
                        riga += string.Format("Nuova Balla ; Flag=;{0}  ; Diam.Prog=;{1} ; Diam.Reale =;{2} ; Pot.Diam =;{3}", 
                            NoteFlagRecord(_DatoAccessorio),
                            _Valore, _Valore2, _Valore3);
                        break;
                    case (int)TipiRecord.REC_LUBRIFICANTE:
                        riga += string.Format("Lubrificante   ; T.Tot=;{0} ; Conta.Balle=;{1} ; Balle =;{2} ; Ore =;{3}; ",
                            _DatoAccessorio,
                            _Valore, _Valore2, _Valore3);
                        break;
                    case (int)TipiRecord.REC_AUTO_APP_DIAM:
                        riga += string.Format("AutoApp Diam ; Errore=;{0} ; Min=;{1} ; Max=;{2} ; Max-Min=;{3}",
                            _DatoAccessorio,
                            _Valore, _Valore2, _Valore3);
                        break;
                    case (int)TipiRecord.REC_AUTO_APP_FILO:
                        riga += string.Format("AutoApp Filo ; xxx=;{0} ; xxx=;{1}; xxx =;{2} ; xxx=;{3}",
                            _DatoAccessorio, _Valore, _Valore2, _Valore3);
                        break;
                    case (int)TipiRecord.REC_AUTO_APP_CAR:
                        riga += string.Format("AutoApp Car ; PotSxMin=;{0} ; PotSxMax= ;{1} ; PotDxMin = ;{2} ; PotDxMax=;{3}",
                            _DatoAccessorio, _Valore, _Valore2, _Valore3);
                        break;
                    case (int)TipiRecord.REC_DIAM_MAX:
                        riga += string.Format("Diam.MAX ; Flag;{0} ; Stima Kg/Ha = ;{1} ; Flux = ;{2} ; Richiesta Kg/Ha =;{3}",
                            _DatoAccessorio, _Valore, _Valore2, _Valore3);
                        break;
                    case (int)TipiRecord.REC_ERR_LEG:
                        // Valore2 is cast to an integer before the alarm lookup, so a stored 21.0
                        // reads as code 21 and prints "No Taglio Rete".
                        riga += string.Format("ERR. LEG ; Flag;{0} ; All.Filo = ;{1} ; All.Rete = ;{2} ; Ciclo Interr. =;{3}", 
                            NoteFlagRecord(_DatoAccessorio), _Valore, NoteAllarme((Int32)_Valore2), _Valore3);
                        break;
                    case (int)TipiRecord.REC_PREC_PERSA:
                        riga += string.Format("Precam persa ; Stato GV=;{0} ; Diametro = ;{1} ; D.Precamera = ;{2} ; D.Chiusura =;{3}",
                            _DatoAccessorio, _Valore, _Valore2, _Valore3);
                        break;
                    case (int)TipiRecord.REC_REGOLA_DIAM:
                        riga += string.Format("Regola.Diam ; Errore=;{0} ; D.Misurato = ;{1} ; D.Ultima balla = ;{2} ; Pot.D.UltimaBalla =;{3}",
                            _DatoAccessorio, _Valore, _Valore2, _Valore3);
                        break;
                    case (int)TipiRecord.REC_NEW_NET:
                        riga += String.Format("Nuova Rete ; Errore=;{0} ; ReteResiduo = ;{1} ; xxx = ;{2} ; xxx =;{3}",
                            _DatoAccessorio, _Valore, _Valore2, _Valore3);
                        break;
               
                }
                return (riga);
            }
        }
        #endregion

        public Baler()
            : base()
        {
            // Init runs first, so the queue, the product list and the empty alarm text exist
            // before any read.
            Init();
            LeggiRecordDaFile = false;
        }

        // funzioni INTERNE
        private void Init()
        {
            Allarme = "";
            Prodotti = new List<Prodotto>();
            inListaRecord = new Queue();
            // Wrapping with Queue.Synchronized makes every Enqueue and Dequeue through ListaRecord
            // take the queue's lock.
            ListaRecord = Queue.Synchronized(inListaRecord);
            feederMixer = null;
        }


        /// <summary>
        /// definisce il meodo di lettura dei record come da file
        /// </summary>
        /// <param name="path"></param>
        public void AprifileRecord(string path)
        {
            // Only switches mode and stores the path; the file itself is opened on the next
            // LeggiPrimoRecord call.
            LeggiRecordDaFile = true;
            NomeFileRecord = path;
        }



        public delegate void DelegatoAggiornaDB(object from);
        /// <summary>
        /// Raised once, with this Baler as the argument, at the end of a LeggiListaRecord drain
        /// that queued one or more records.
        /// </summary>
        public event DelegatoAggiornaDB aggiornaDataBase;


        // legga un record nella macchina


        public bool LeggiPrimoRecord(ref RecordIcon record)
        {
            // Fills record from the next available record and returns whether it parsed. In file
            // mode each call consumes one line; in device mode it sends the GFR command and never
            // deletes a record that parsed, leaving that to the caller through
            // CancellaPrimoRecord.
            string record_str = "";
            bool letto = false;

            if (LeggiRecordDaFile)
            {
                try
                {
                    // A null path passes this test and makes the StreamReader constructor throw,
                    // which the catch below turns into a false result.
                    if (streamRederRecord == null && NomeFileRecord != "")
                        streamRederRecord = new StreamReader(NomeFileRecord);
                    if (streamRederRecord != null)
                    {

                        if (!streamRederRecord.EndOfStream)
                        {
                            record_str = streamRederRecord.ReadLine();
                            letto = EncodeRecord(record_str, ref record);
                        }
                        else
                        {
                            // At end of file the reader is closed and the path cleared, so later
                            // file-mode calls return false instead of reopening the same file.
                            letto = false;
                            NomeFileRecord = "";
                            streamRederRecord.Close();
                            streamRederRecord = null;
                        }
                    }
                }
                catch
                {
                    // Any open or read error drops the reader reference and the path, ending file
                    // replay.
                    streamRederRecord = null;
                    NomeFileRecord = "";
                    letto = false;
                }
            }
            else
            {
                // The longer timeout covers only this exchange; DefaultTimeoutRicevi restores the
                // normal one before returning, including after the recursive retry.
                TimeoutRicevi(4000);                    // set timeout a 4 secondi
                record_str = InviaRicevi("DD.SYS=GFR\r", 1);
                record_str = record_str.Trim();
                // An empty reply or "EOF" means nothing was read, and false is returned without
                // another command.
                if (record_str != "" && record_str != "EOF")
                {
                    letto = EncodeRecord(record_str, ref record);
                    // A record that does not parse is deleted and the next one read, or it would
                    // stay at the head and stop every later drain.
                    if (!letto && CancellaPrimoRecord())
                        letto = LeggiPrimoRecord(ref record);
                }
                DefaultTimeoutRicevi();                 // ripristina il default  
            }
            return (letto);
        }

        /// <summary>
        /// Parses a line of six semicolon-separated fields: a fixed-width timestamp, then the type,
        /// the accessory value and three values. It returns false when a field is missing, a
        /// timestamp piece is not numeric, or the date is invalid; fields assigned before the
        /// failure stay set on record.
        /// </summary>
        private bool EncodeRecord(string Str, ref RecordIcon record)
        {
            //"03/03/10-10:37:30;2;23;2;0;0";
            string[] vettori;
            bool eseguito = false;
            vettori = Str.Split(';');
            try
            {
                DateTime dataOra;
                // Timestamp pieces sit at fixed offsets, each two characters: day at 0, month at
                // 3, year at 6, hour at 9, minute at 12 and second at 15. The separators between
                // them are never checked.
                Int16 gg = Convert.ToInt16(vettori[0].Substring(0, 2));
                Int16 mm = Convert.ToInt16(vettori[0].Substring(3, 2));
                Int16 aa = Convert.ToInt16(vettori[0].Substring(6, 2));
                // Two-digit years are moved into the 2000s by adding 2000.
                if (aa < 100) aa += 2000;
                Int16 h = Convert.ToInt16(vettori[0].Substring(9, 2));
                Int16 m = Convert.ToInt16(vettori[0].Substring(12, 2));
                Int16 s = Convert.ToInt16(vettori[0].Substring(15, 2));

                dataOra = new DateTime(aa, mm, gg, h, m, s);
                record.DataOra = dataOra;
                // The TipoRecord setter maps 255 and out-of-range types, so an unknown type still
                // counts as a successful parse.
                record.TipoRecord = StrToIntDef(vettori[1], 0);
                record.DatoAccessorio = StrToIntDef(vettori[2], 0);
                record.Valore = (float)StrToDoubleDef(vettori[3], 0.0);
                record.Valore2 = (float)StrToDoubleDef(vettori[4], 0.0);
                // Valore3 is parsed as a double and then cast, so a fractional value is truncated
                // toward zero; for example, 7.9 becomes 7.
                record.Valore3 = (int)StrToDoubleDef(vettori[5], 0.0);
                eseguito = true;
            }
            catch
            {
                ;
            }
            return (eseguito);
        }


        /// <summary>
        /// Sends the CFR command with the default timeout and reports success only when the trimmed
        /// reply is exactly "OK"; any other reply, including an empty one, gives false.
        /// </summary>
        public bool CancellaPrimoRecord()
        {
            DefaultTimeoutRicevi();
            string result = InviaRicevi("DD.SYS=CFR\r", 1);
            result = result.Trim();
            if (result == "OK")
            {
                return (true);
            }
            return (false);
        }


        /// <summary>
        /// Drains all readable records into ListaRecord. In device mode, after each record is
        /// queued it deletes that record on the device, so the next LeggiPrimoRecord sees the
        /// following one.
        /// </summary>
        public bool LeggiListaRecord()
        {
            bool finito = false;
            int conta = 0;
            RecordIcon record = new RecordIcon();


            // The loop ends when a read returns false, a delete fails or an exception is thrown.
            while (!finito)
            {
                try
                {
                    if (LeggiPrimoRecord(ref record))
                    {
                        ListaRecord.Enqueue(record);
                        // The queue keeps a reference to the enqueued object, so a new one is
                        // needed for the next read; reusing it would overwrite records already
                        // queued.
                        record = new RecordIcon();
                        conta++;
                        // Records replayed from a file are not on the device, so nothing is
                        // deleted there. A failed delete ends the drain, and the next drain reads
                        // the same record again.
                        if (!LeggiRecordDaFile && !CancellaPrimoRecord())
                            finito = true;
                    }
                    else
                        finito = true;
                }
                catch
                {
                    finito = true;
                }
            }
            if (conta > 0)
            {
                // Records queued before an exception still trigger the event, because the catch
                // only ends the loop.
                if (aggiornaDataBase != null)
                    aggiornaDataBase(this);
            }
            // The result is true in every case; callers learn whether anything arrived only
            // through aggiornaDataBase or the queue.
            return true;
        }



        //******* Programmi di lettura-scrittura

        public bool LeggiProdotto(int noProd)
        {
            bool eseguito = false;
            int t = 0, pp = 0;
            String strTmp;
            // Prodotti[noProd] must exist, so LeggiListaNomiProdotti has to run first; otherwise
            // the indexer throws ArgumentOutOfRangeException.
            Prodotto prod = Prodotti[noProd];
            
            
            // Clearing first keeps parameters from an earlier read out of the new list; Nome then
            // comes from the first new parameter.
            prod.Parametri.Clear();
            LeggiListaStruttura(Prodotto.STRUTT_PRODOTTO, noProd, ref prod.Parametri);

            prod.Numero = noProd;

            return (true);
        }



        public bool ScriviProdotto(int noProd)
        {
            bool eseguito = false;
            bool okInvio = true;
            int line;
            string strQuery;
            string strTmp;
            // Same precondition as LeggiProdotto: Prodotti[noProd] must exist, and its Parametri
            // list is what gets written.
            Prodotto prod = Prodotti[noProd];

            ScriviListaStruttura(Prodotto.STRUTT_PRODOTTO, noProd, ref prod.Parametri, false);
            
            return (okInvio);
        }


        /// <summary>
        /// Builds and sends the DST command with a weight and a speed, and returns the device's raw
        /// reply.
        /// </summary>
        public String ScriviDisturbo(double peso, double velocita)
        {
            // en-US formatting keeps a dot as the decimal separator whatever the machine's
            // culture, so the command text is the same on every machine.
            NumberFormatInfo intl = new CultureInfo("en-US", false).NumberFormat;

            intl.NumberDecimalSeparator = ".";
            string strPeso = String.Format(intl, "{0:G4}", peso);
            // The weight keeps at most four significant digits and is padded on the right to five
            // characters. For example, 12.5 becomes "12.5 " and 1234.56 becomes "1235 ", so weight
            // 12.5 with speed 3 sends "DD.SYS=DST 12.5  3" followed by a carriage return.
            if (strPeso.Length < 5) strPeso = strPeso.PadRight(5);
            string outStr = String.Format(intl, "DD.SYS=DST {0} {1}\r", strPeso, velocita);
            return InviaRicevi(outStr, 1);
        }

        public string[] LeggiListaNomiProdotti()
        {
            // Fetches the product names for structure STRUTT_PRODOTTO and rebuilds Prodotti with
            // one empty Prodotto per name, so index i of the returned array matches Prodotti[i];
            // any parameters read earlier are discarded.
            List<string> stringhe=LeggiListaNomiStruttura(Prodotto.STRUTT_PRODOTTO);
            MaxProdotti = stringhe.Count;
            Prodotti.Clear();
            for (int i = 0; i < MaxProdotti; i++)
            {
                Prodotti.Add(new Prodotto());
            }

            return (stringhe.ToArray());
        }

        public string[] LeggiListaNomiJob()
        {
            // Only the count is kept here; the names go back to the caller.
            List<string> stringhe = LeggiListaNomiStruttura(Job.STRUTT_JOB);
            MaxJob = stringhe.Count;
            return (stringhe.ToArray());
        }
    }
}
