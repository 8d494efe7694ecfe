/*
 * Drives a weighing and dosing controller over a text command protocol. Each request is a
 * "DD.SYS=" command ending in a carriage return, sent through InviaRicevi; the reply is either
 * checked for "OK" or split on ';' into fields. Formulas, their loads and components are written
 * and read one command at a time, and the device log is drained record by record into the
 * synchronized ListaRecord queue, with aggiornaDataBase fired when records arrive. A
 * BackgroundWorker runs InterrogazioneTramoggia, which polls weight and status, copies them into
 * public display fields and fires aggiornaControlli, while the ThreadStart* methods post one-shot
 * commands through the shared StatoTramoggia value. Init must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.ComponentModel;

namespace GalveDex
{
    /// <summary>
    /// Holds both the device commands and the display state: the public fields below are written by
    /// the polling loop before each aggiornaControlli call, so a handler reads a complete snapshot
    /// of the last poll.
    /// </summary>
    public class PRO : WBox
    {
        /// <summary>
        /// Sizes reported by the device through LeggiDimensioniFormula; Init starts components,
        /// outlets and formulas at 1 so they hold a usable value before any device query.
        /// </summary>
        public int NumeroComponenti;
        /// <summary>
        /// Init does not set NumeroOperazioni, so it stays 0 until LeggiDimensioniFormula succeeds;
        /// LeggiDatiFormula reads exactly this many loads, and LeggiDimensioniFormula caps it at
        /// 20.
        /// </summary>
        public int NumeroOperazioni;
        public int NumeroScarichi;
        public int NumeroFormule;
        /// <summary>
        /// Scale limits set in Init to 1000.0 and 1.0; no method of this class changes them
        /// afterwards.
        /// </summary>
        public double MaxBilancia;
        public double MinBilancia;

        // Classi di gestione
        private Queue inListaRecord;
        /// <summary>
        /// Queue.Synchronized wraps inListaRecord so that each Enqueue and Dequeue call takes a
        /// lock; the polling worker enqueues RecordPro objects here while other threads read them,
        /// so all access goes through this wrapper and not the private queue.
        /// </summary>
        public Queue ListaRecord;

        /// <summary>
        /// One entry per component, in component order: the polling loop finds the silo of
        /// component n at index n - 1 and sets its IndiceGIF and reads its Nome. When the list is
        /// empty, command 1 also writes component data built from each load of formulaPro.
        /// </summary>
        public List<ClasseSilo> ListaSilo;

        /// <summary>
        /// Command slot shared between the caller's thread and the worker: 0 means poll, 1 start
        /// formula, 2 unload, 3 stop, 4 pause. The worker runs a nonzero command once and puts 0
        /// back, so if two commands are posted before the worker reads the slot, only the later one
        /// runs.
        /// </summary>
        private int StatoTramoggia;	// serve per thread
        private BackgroundWorker bkWorker;	// serve per thread
        /// <summary>
        /// Formula number passed to StartFormula by command 1; Init sets it to 1 and
        /// ThreadStartFormula replaces it.
        /// </summary>
        private int NumeroFormulaExe;
        // Dichiarazione di Delegati
        public delegate void DelegatoAggiorna(object from);
        /// <summary>
        /// Fired by the polling loop after each poll, also when the weight cannot be read.
        /// BackgroundWorker runs DoWork on a thread-pool thread, so handlers run there and not on
        /// the thread that called ThreadStart.
        /// </summary>
        public event DelegatoAggiorna aggiornaControlli;
        
        public delegate void DelegatoAggiornaDB(object from);
        /// <summary>
        /// Fired once after a drain that enqueued at least one record, whether the records came
        /// from the device log or from a USB file; a drain that finds nothing does not fire it.
        /// </summary>
        public event DelegatoAggiornaDB aggiornaDataBase;

        public int IdTramoggia;
        public bool IsManuale;
        /// <summary>
        /// Display snapshot written on each poll: Totale is the weight from LeggiPesoTotale,
        /// PesoDosato and PesoDaDosare come from the last status read (0 in IDLE, ATTESA_START and
        /// SCARICO), and Allarme holds the text for alarm states, "" otherwise, or "OFF" when the
        /// weight read fails.
        /// </summary>
        public double Totale;
        public double PesoDosato;
        public double PesoDaDosare;
        /// <summary>
        /// The current StatiPro value as an int, except MANCA_COMPO, which shows the DOSA_IN_CORSO
        /// value 4, and -1 when the weight cannot be read.
        /// </summary>
        public int IndiceImmagine;
        /// <summary>
        /// Set true by the dosing, wait-stop, missing-component, pause, capacity, stopper and
        /// tolerance states and false by the other states the loop handles; in ATTESA_START and
        /// ATTESA_COMPO it changes only on the first poll after entering the state.
        /// </summary>
        public bool VisualizzaCompo;
        public string NomeComponente;
        public string Allarme;
        public string NomeFormulaExe;
        public int IdScheduler;
  
        /// <summary>
        /// Replaced by a new empty Formula each time Init runs, so a formula assigned earlier is
        /// lost on re-initialisation.
        /// </summary>
        public Formula formulaPro;               // Formula corrente
        /// <summary>
        /// Filled in place by LeggiStatus during polling and handed out as the same object by
        /// GetStatus, so callers see its fields change between polls.
        /// </summary>
        private StatusPro statusPRO;        


        public PRO()
        {
            Init();
        }
        /// <summary>
        /// The port is assigned before Init runs, and Init's device queries run only when ddStream
        /// is not null.
        /// </summary>
        public PRO(System.IO.Ports.SerialPort sp)
        {
            SerialPort = sp;
            Init();
        }

        /// <summary>
        /// Resets every counter and display field and builds a new status object, record queue,
        /// silo list and worker, so calling it again drops queued records and configured silos. The
        /// device is queried last, after all defaults are in place, so a failed query still leaves
        /// every field with a value.
        /// </summary>
        public void Init()	// inizializza i valori
        {
            // non sappiamo niente del PRO se non abbiamo la seriale
            NumeroComponenti = 1;         // default 1
            NumeroScarichi = 1;         // default 1
            NumeroFormule = 1;         // default 1
            MaxBilancia = 1000.0;       // default 1000
            MinBilancia = 1.0;          // default 1
            Totale = 0.0;
            PesoDosato = 0.0;
            PesoDaDosare = 0.0;
            Allarme = "";
            IndiceImmagine = 0;
            IdTramoggia = 0;
            IsManuale = false;
            IdScheduler = 0;

            StatoTramoggia = 0;     // interroga tramoggia
            NumeroFormulaExe = 1;

            statusPRO = new StatusPro();
            statusPRO.Stato = StatusPro.StatiPro.IDLE;

            inListaRecord = new Queue();
            ListaRecord = Queue.Synchronized(inListaRecord);

            ListaSilo = new List<ClasseSilo>();
            
            bkWorker = new BackgroundWorker();
            // ReportProgress in the polling loop needs WorkerReportsProgress, and CancelAsync in
            // ThreadKill needs WorkerSupportsCancellation; without either flag those calls throw
            // InvalidOperationException.
            bkWorker.WorkerReportsProgress = true;
            bkWorker.WorkerSupportsCancellation = true;
            bkWorker.DoWork += new DoWorkEventHandler(bkWorker_DoWork);

            
            formulaPro = new Formula();
            // Device queries run only when a stream exists; otherwise the defaults above stand and
            // IsManuale stays false.
            if (ddStream!=null)                  // Se esiste uno stream
            {
                LeggiVersioneHwSw();            // Verifica la versione 
                LeggiDimensioniFormula();       // Dimensioni dallo Strumento 

                // SysTypeStr is compared after LeggiVersioneHwSw has run. A manual model makes the
                // polling loop skip the silo lookup during dosing and blank the component name
                // while waiting for a component.
                if (SysTypeStr.Trim() == "Pro Manual") IsManuale = true;
            }
        }

        /// <summary>
        /// Returns the live object that the worker overwrites on each poll, not a copy, so reading
        /// several fields in a row can mix two polls.
        /// </summary>
        public StatusPro GetStatus()
        {
            return statusPRO;
        }
        /**************************************************************************
         * 
         * Funzioni di basso livello IO 
         * 
         */
        // si utilizza stream delle classi DDevice

        public bool LeggiDimensioniFormula()
        {
            // Asks STS2 for three ';'-separated counts in the order components, outlets, formulas,
            // with 5, 1 and 10 passed to StrToIntDef as defaults. A reply with fewer than three
            // fields throws inside the try after the earlier counts were set, so "8;2" leaves 8
            // components and 2 outlets, skips NumeroOperazioni and returns false.
            string st = "";
            try
            {
                st = InviaRicevi("DD.SYS=STS2\r", 1);
                st = st.Trim();
                if (st != "" && st != "ERROR\r\n")
                {
                    string[] lstValori;
                    lstValori = st.Split(';');

                    NumeroComponenti = DDevice.StrToIntDef(lstValori[0], 5);
                    NumeroScarichi = DDevice.StrToIntDef(lstValori[1], 1);
                    NumeroFormule = DDevice.StrToIntDef(lstValori[2], 10);
                    NumeroOperazioni = NumeroComponenti;

                    // With "24;2;50" the device reports 24 components, but only 20 operations are
                    // kept, so LeggiDatiFormula never reads more than 20 loads.
                    if (NumeroOperazioni > 20) NumeroOperazioni = 20;
                    return true;
                }
            }
            catch { }
            return false;
        }

        // eliminazione formula
        public bool EliminaFormula(int NumForm)
        {
            // Sends FK.S with the formula number padded to two digits, so formula 7 becomes
            // "DD.SYS=FK.S 07\r"; the result is true only for a trimmed "OK" reply.
            DefaultTimeoutRicevi();
            string Risposta;
            System.Globalization.NumberFormatInfo ni =
                (new System.Globalization.CultureInfo("en-US", false)).NumberFormat;
            ni.NumberDecimalSeparator = ".";

            Risposta = InviaRicevi(String.Format(ni, "DD.SYS=FK.S {0:d2}\r", NumForm),1);
            if (Risposta.Trim() != "OK") return false;

            return true;
        }

        // Scrittura di una formula
        public bool ScriviDatiFormula(Formula formula)
        {
            // Writes a formula header and then its loads. The name "#Delete#" turns the call into
            // EliminaFormula and returns true whatever the device replied; an empty name skips the
            // FN.S name command. The FD.S header must be answered "OK", otherwise the call returns
            // false and no load is sent.
            DefaultTimeoutRicevi();
            // Controllo inizializzazioni
            if (formula.Nome == "#Delete#")
            {
                EliminaFormula(formula.Numero);
                return true;
            }

            string Richiesta;
            string Risposta;

            if (formula.Nome != "")
            {
                Risposta = InviaRicevi(String.Format("DD.SYS=FN.S {0:d2} {1}\r", formula.Numero, formula.Nome),1);
                if (Risposta.Trim() != "OK") return false;
            }

            // caso   DD.SYS=FD.S 00 00 10
            Richiesta = String.Format("DD.SYS=FD.S {0:d2} {1:d2} {2:d3} {3:d3} {4:d}\r",
                                                formula.Numero, formula.Ripetizioni, formula.Razioni, formula.TempoMiscelazione, formula.IdFormula);
            
            // For Numero 3, Ripetizioni 1, Razioni 10, TempoMiscelazione 30 and IdFormula 57 the
            // request is "DD.SYS=FD.S 03 01 010 030 57\r": d2 and d3 pad with zeros, while
            // IdFormula is written without padding.
            Risposta = InviaRicevi(Richiesta,1);
            if (Risposta.Trim() != "OK") return false;


            // cicla con lista componenti
            foreach (Carico car in formula.ListaCarichi)
            {
                // Each load is written under the formula's own Numero; the per-load results are
                // not checked, so the method returns true once the header has been accepted.
                ScriviOperFormula(formula.Numero, car);
            }

            return true;
        }

        // lettura di una formula
        public bool LeggiDatiFormula(int NumForm, ref Formula formula)
        {
            // Fills the caller's formula: the name from FN.G, the header from FD.G, then one
            // Carico per operation from 1 to NumeroOperazioni through LeggiOperFormula. It returns
            // true in every case, including when FD.G is empty or an error and the load list is
            // left as it was.
            DefaultTimeoutRicevi();
            // salva id
            formula.Numero = NumForm;

            string Richiesta;
            string Risposta;

            Risposta = InviaRicevi(String.Format("DD.SYS=FN.G {0:d2}\r", formula.Numero), 1);
            // The trimmed FN.G reply becomes the name without any check of its content.
            formula.Nome = Risposta.Trim();

            // caso   DD.SYS=FD.G 00
            Richiesta = String.Format("DD.SYS=FD.G {0:d2}\r", formula.Numero);
            
            Risposta = InviaRicevi(Richiesta,1);
            if (Risposta != "" && Risposta != "ERROR\r\n")
            {
                string[] formDati;
                formDati = Risposta.Split(';');

                // FD.G answers four ';'-separated fields, taken in order as Ripetizioni, Razioni,
                // TempoMiscelazione and IdFormula, with 1 passed as the default for Razioni and 0
                // for the rest; a reply with fewer than four fields throws, and nothing here
                // catches it.
                formula.Ripetizioni = DDevice.StrToIntDef(formDati[0], 0);
                formula.Razioni = DDevice.StrToIntDef(formDati[1],1);
                formula.TempoMiscelazione = DDevice.StrToIntDef(formDati[2], 0);
                formula.IdFormula = DDevice.StrToIntDef(formDati[3], 0);

                // The list is cleared first, so it ends with exactly NumeroOperazioni entries
                // numbered from 1; their Nome and NumeroC keep the Carico constructor defaults
                // because FO.G supplies only the value.
                formula.ListaCarichi.Clear();
                for (int i = 1; i <= this.NumeroOperazioni; i++)
                {
                    Carico nuovoCarico = new Carico();
                    nuovoCarico.Numero = i;
                    // Starts at 0, so an operation whose FO.G reply is empty or an error is still
                    // added, with value 0.
                    float ValCompo = 0.0f;
                    
                    LeggiOperFormula(NumForm, nuovoCarico.Numero, ref ValCompo);
                    nuovoCarico.Valore = ValCompo;

                    formula.ListaCarichi.Add(nuovoCarico);
                }
            }
            return true;
        }

        /// <summary>
        /// Uses NumCompo as both the operation and the component number, with a fixed 0 in the
        /// third slot. The en-US format with "." as separator keeps the value independent of the
        /// machine culture: formula 3, component 2, value 12.5 gives "DD.SYS=FO.S 03 02 0 02
        /// 12.50\r", since f gives two decimals in en-US.
        /// </summary>
        public bool ScriviOperFormula(int NumForm, int NumCompo, float ValCompo)
        {
            DefaultTimeoutRicevi();
            System.Globalization.NumberFormatInfo ni =
                (new System.Globalization.CultureInfo("en-US", false)).NumberFormat;
            ni.NumberDecimalSeparator = ".";
            // caso	DD.SYS=FO.S 00 01 0 01 001.1
            //
            string Richiesta;
            string Risposta;
            Richiesta = String.Format(ni, "DD.SYS=FO.S {0:d2} {1:d2} {2:d1} {3:d2} {4:f}\r",
                                                NumForm, NumCompo, 0, NumCompo, ValCompo);
            Risposta = InviaRicevi(Richiesta,1);
            if (Risposta.Trim() != "OK") return false;

            return true;
        }

        /// <summary>
        /// Same FO.S command as the overload above, but the operation and component numbers come
        /// separately from car.Numero and car.NumeroC: Numero 2, NumeroC 5 and value 7.25 in
        /// formula 3 give "DD.SYS=FO.S 03 02 0 05 7.25\r". ScriviDatiFormula writes every load
        /// through this overload.
        /// </summary>
        public bool ScriviOperFormula(int NumForm, Carico car)
        {
            DefaultTimeoutRicevi();
            System.Globalization.NumberFormatInfo ni =
                (new System.Globalization.CultureInfo("en-US", false)).NumberFormat;
            ni.NumberDecimalSeparator = ".";

            // caso	DD.SYS=FO.S 00 01 0 01 001.1
            //
            string Richiesta;
            string Risposta;
            Richiesta = String.Format(ni, "DD.SYS=FO.S {0:d2} {1:d2} {2:d1} {3:d2} {4:f}\r",
                                                NumForm,car.Numero, 0, car.NumeroC, car.Valore);
            Risposta = InviaRicevi(Richiesta,1);
            if (Risposta.Trim() != "OK") return false;

            return true;
        }

        /// <summary>
        /// Reads one load value from the third ';'-separated field of the FO.G reply into ValCompo;
        /// an empty or error reply leaves ValCompo unchanged. It returns true in both cases, and a
        /// reply with fewer than three fields throws to the caller.
        /// </summary>
        public bool LeggiOperFormula(int NumForm, int NumOper, ref float ValCompo)
        {
            DefaultTimeoutRicevi();
            string Richiesta;	
            Richiesta = String.Format("DD.SYS=FO.G {0:d2} {1:d2}\r", NumForm, NumOper);
            string Risposta = InviaRicevi(Richiesta,1);
            if (Risposta != "" && Risposta != "ERROR\r\n")
            {
                string[] operDati = Risposta.Split(';');

                ValCompo = (float)DDevice.StrToDouble(operDati[2]);
                return true;
            }
            return true;
        }

        /// <summary>
        /// Sends only the CN.S name command, with the name passed as given after the two-digit
        /// component number; true only for a trimmed "OK".
        /// </summary>
        public bool ScriviNomeComponente(int NumCompo, string Nome)
        {
            DefaultTimeoutRicevi();
          string Risposta = InviaRicevi(String.Format("DD.SYS=CN.S {0:d2} {1}\r", NumCompo, Nome), 1);
            if (Risposta.Trim() != "OK") return false;

            return true;
        }

        /// <summary>
        /// Writes seven commands in order: CN (Nome), CT (Tolleranza), CL (Lento), CV (Volo), CW
        /// (TOn, TOff), CM (TempoMancanza, TempoVolo) and CI (UsaTappo, Gruppo, IdComponente). The
        /// first reply that is not "OK" ends the call with false, and the settings sent before it
        /// stay written on the device.
        /// </summary>
        public bool ScriviDatiComponente(Componente Comp)
        {
            DefaultTimeoutRicevi();
            // TestPresenza is checked before any command, so nothing is written when it fails.
            if (!TestPresenza()) return false;

            string Risposta;
            int NumCompo = Comp.Numero;

            System.Globalization.NumberFormatInfo ni =
                (new System.Globalization.CultureInfo("en-US", false)).NumberFormat;
            ni.NumberDecimalSeparator = ".";

            Risposta = InviaRicevi(String.Format("DD.SYS=CN.S {0:d2} {1}\r", NumCompo, Comp.Nome),1);
            if (Risposta.Trim() != "OK") return false;

            Risposta = InviaRicevi(String.Format("DD.SYS=CT.S {0:d2} {1:d}\r", NumCompo, Comp.Tolleranza),1);
            if (Risposta.Trim() != "OK") return false;

            // Lento and Volo go through the en-US format with two decimals, so a value of 2.5 is
            // sent as "2.50" on any machine culture.
            Risposta = InviaRicevi(String.Format(ni, "DD.SYS=CL.S {0:d2} {1:f}\r", NumCompo, Comp.Lento),1);
            if (Risposta.Trim() != "OK") return false;

            Risposta = InviaRicevi(String.Format(ni, "DD.SYS=CV.S {0:d2} {1:f}\r", NumCompo, Comp.Volo),1);
            if (Risposta.Trim() != "OK") return false;

            // TOn and TOff are padded to three digits: 5 and 120 for component 4 give "DD.SYS=CW.S
            // 04 005 120\r".
            Risposta = InviaRicevi(String.Format(ni, "DD.SYS=CW.S {0:d2} {1:d3} {2:d3}\r", NumCompo, Comp.TOn,Comp.TOff),1);
            if (Risposta.Trim() != "OK") return false;

            Risposta = InviaRicevi(String.Format("DD.SYS=CM.S {0:d2} {1:d3} {2:d3}\r", NumCompo, Comp.TempoMancanza, Comp.TempoVolo),1);
            if (Risposta.Trim() != "OK") return false;

            // UsaTappo uses d1, one digit for values 0 to 9, Gruppo two digits, and IdComponente
            // no padding.
            Risposta = InviaRicevi(String.Format("DD.SYS=CI.S {0:d2} {1:d1} {2:d2} {3:d}\r", NumCompo, Comp.UsaTappo, Comp.Gruppo, Comp.IdComponente),1);
            if (Risposta.Trim() != "OK") return false;
            
            return true;
        }
        /// <summary>
        /// Reads the settings that ScriviDatiComponente writes, in a different order, into the
        /// caller's object. Name and tolerance come from the trimmed reply without a check; the
        /// multi-field CM, CW and CI replies are parsed only when they are neither empty nor
        /// "ERROR\r\n", so otherwise those fields keep their earlier values. It returns false only
        /// when TestPresenza fails.
        /// </summary>
        public bool LeggiDatiComponente(int NumCompo,ref Componente Comp)
        {
            DefaultTimeoutRicevi();
            if (!TestPresenza()) return false;

            Comp.Numero = NumCompo;
            string Risposta;
            Risposta = InviaRicevi(String.Format("DD.SYS=CN.G {0:d2}\r", NumCompo), 1);
            Comp.Nome = Risposta.Trim();

            Risposta = InviaRicevi(String.Format("DD.SYS=CT.G {0:d2}\r", NumCompo), 1);
            Comp.Tolleranza = DDevice.StrToIntDef(Risposta.Trim(), 0);

            Risposta = InviaRicevi(String.Format("DD.SYS=CM.G {0:d2}\r", NumCompo), 1);
            if (Risposta != "" && Risposta != "ERROR\r\n")
            {
                string[] compoDati;
                compoDati = Risposta.Split(';');

                Comp.TempoMancanza = DDevice.StrToIntDef(compoDati[0],0);
                // CM.G answers TempoMancanza;TempoVolo, with defaults 0 and 1; a reply without a
                // second field throws, which is not caught here.
                Comp.TempoVolo = DDevice.StrToIntDef(compoDati[1],1);
            }

            Risposta = InviaRicevi(String.Format("DD.SYS=CL.G {0:d2}\r", NumCompo), 1);
            Comp.Lento = (float)DDevice.StrToDouble(Risposta.Trim());

            Risposta = InviaRicevi(String.Format("DD.SYS=CV.G {0:d2}\r", NumCompo), 1);
            Comp.Volo = (float)DDevice.StrToDouble(Risposta.Trim());

            Risposta = InviaRicevi(String.Format("DD.SYS=CW.G {0:d2}\r", NumCompo), 1);
            if (Risposta != "" && Risposta != "ERROR\r\n")
            {
                string[] compoDati;
                compoDati = Risposta.Split(';');

                // CW.G answers TOn;TOff, with defaults 0 and 1.
                Comp.TOn = DDevice.StrToIntDef(compoDati[0],0);
                Comp.TOff = DDevice.StrToIntDef(compoDati[1],1);
            }

            Risposta = InviaRicevi(String.Format("DD.SYS=CI.G {0:d2}\r", NumCompo),1);
            if (Risposta != "" && Risposta != "ERROR\r\n")
            {
                string[] compoDati;
                compoDati = Risposta.Split(';');

                // CI.G answers UsaTappo;Gruppo;IdComponente in that order, each with default 0.
                Comp.UsaTappo = DDevice.StrToIntDef(compoDati[0],0);
                Comp.Gruppo = DDevice.StrToIntDef(compoDati[1],0);
                Comp.IdComponente = DDevice.StrToIntDef(compoDati[2], 0);
            }
            return true;
        }

        /// <summary>
        /// Returns the trimmed CN.G reply as it is, without comparing it with an error reply.
        /// </summary>
        public string LeggiNomeComponente(int NumCompo)
        {
            DefaultTimeoutRicevi();
            string Risposta;
            Risposta = InviaRicevi(String.Format("DD.SYS=CN.G {0:d2}\r", NumCompo), 1);
            Risposta = Risposta.Trim();

            return Risposta;
        }

        /// <summary>
        /// Outlet counterpart of ScriviNomeComponente, using SN.S; true only for a trimmed "OK".
        /// </summary>
        public bool ScriviNomeScarico(int NumScarico, string Nome)
        {
            DefaultTimeoutRicevi();
            string Risposta = InviaRicevi(String.Format("DD.SYS=SN.S {0:d2} {1}\r", NumScarico, Nome), 1);
            if (Risposta.Trim() != "OK") return false;

            return true;
        }

        /// <summary>
        /// Returns the trimmed SN.G reply as it is, without any check.
        /// </summary>
        public string LeggiNomeScarico(int NumScarico)
        {
            DefaultTimeoutRicevi();
            string Risposta = InviaRicevi(String.Format("DD.SYS=SN.G {0:d2}\r", NumScarico), 1);
            Risposta = Risposta.Trim();

            return Risposta;
        }

        /*************************************************************
         * Gestione del record
         */

        public bool LeggiPrimoRecord(ref RecordPro record)
        {
            // Reads the oldest log entry with GFR without removing it; CancellaPrimoRecord removes
            // it. A trimmed reply of "" or "EOF" means there is nothing to read and the result is
            // false.
            string Risposta = "";
            string[] lstValori;

            bool res = false;

            DefaultTimeoutRicevi();
            Risposta = InviaRicevi("DD.SYS=GFR\r",1);

            Risposta = Risposta.Trim();
            if (Risposta != "" && Risposta !="EOF")
            {
                lstValori = Risposta.Split(';');
                try
                {
                    DateTime Dt;

                    // The first field is fixed-width: day at characters 0-1, month at 3-4,
                    // two-digit year at 6-7, hour at 9-10 and minute at 12-13; seconds are not in
                    // this reply and are set to 0. Any parse error or invalid date is swallowed
                    // and DataOra keeps its previous value.
                    short giorno = Convert.ToInt16(lstValori[0].Substring(0, 2));
                    short mese = Convert.ToInt16(lstValori[0].Substring(3, 2));
                    short anno = Convert.ToInt16(lstValori[0].Substring(6, 2));
                    // A two-digit year yy becomes 2000 + yy.
                    if (anno < 100) anno += 2000;
                    short ore = Convert.ToInt16(lstValori[0].Substring(9, 2));
                    short minuti = Convert.ToInt16(lstValori[0].Substring(12, 2));
                    short secondi = 0;

                    Dt = new DateTime(anno, mese, giorno, ore, minuti, secondi);
                    record.DataOra = Dt;
                }
                catch { }
                // These fields are parsed outside the try, so a reply with fewer than four fields,
                // or a type that RecordPro.TipoRecord rejects, throws to the caller.
                record.TipoRecord = DDevice.StrToIntDef(lstValori[1], 0);
                record.Valore = (float)DDevice.StrToDoubleDef(lstValori[2], 0.0);
                record.DatoAccessorio = DDevice.StrToIntDef(lstValori[3], 0);
                
                res = true;
            }
            return res;
        }

        /// <summary>
        /// Removes the oldest log entry with CFR; true only when the trimmed reply is "OK".
        /// </summary>
        public bool CancellaPrimoRecord()
        {
            DefaultTimeoutRicevi();
            string Risposta;
            Risposta = InviaRicevi("DD.SYS=CFR\r",1);

            Risposta = Risposta.Trim();
            if (Risposta == "OK")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Drains the device log: read the first record, enqueue it, delete it, and repeat until
        /// GFR reports nothing. It returns true in every case; callers learn of new records only
        /// through aggiornaDataBase.
        /// </summary>
        public bool LeggiListaRecord()
        {
            bool Finito = false;
            RecordPro record = new RecordPro();

            int cnt = 0;

            while (!Finito)
            {
                try
                {
                    // Leggo sempre la top Queue
                    if (LeggiPrimoRecord(ref record))
                    {
                        ListaRecord.Enqueue(record);
                        // A new object is made after each enqueue because the queue holds the
                        // reference; reusing one object would make every queued entry the same
                        // record.
                        record = new RecordPro();
                        cnt++;

                        // The delete comes after the enqueue, so a record is held in the queue
                        // before it is removed from the device.
                        CancellaPrimoRecord();
                    }
                    else
                        Finito = true;
                }
                // A record that cannot be read (fewer than four fields, a type outside 0..9) is
                // deleted so the drain goes on; if the delete fails too, the drain ends.
                catch { Finito = !CancellaPrimoRecord(); }
            }
            // The event fires once per drain, after all records are queued, and only if at least
            // one was read.
            if (cnt > 0)
            {
                if (aggiornaDataBase != null)
                    aggiornaDataBase(this);
            }
            return true;
        }

        /// <summary>
        /// Loads records from a text file, one per line, in the device log format but with seconds.
        /// Lines that EncodeRecord rejects are skipped, and a file that cannot be opened yields no
        /// records. It returns true in every case and fires aggiornaDataBase only if at least one
        /// line was queued.
        /// </summary>
        public bool LeggiListaRecordDaUSB(string filename)
        {
            bool Finito = false;
            RecordPro record = new RecordPro();

            int cnt = 0;
            try
            {
                System.IO.StreamReader sr = new System.IO.StreamReader(filename);
                while (!sr.EndOfStream)
                {
                    string line = sr.ReadLine();

                    try
                    {
                        // Leggo sempre la top Queue
                        if (EncodeRecord(ref record, line))
                        {
                            ListaRecord.Enqueue(record);
                            // As in LeggiListaRecord, a fresh object per queued record keeps the
                            // queue entries distinct.
                            record = new RecordPro();
                            cnt++;
                        }
                    }
                    catch { }
                }
                sr.Close();
            }
            catch { }
            if (cnt > 0)
            {
                if(aggiornaDataBase != null)
                    aggiornaDataBase(this);
            }
            return true;
        }

        /// <summary>
        /// Parses one line into record. Every field is inside the try, so a bad or missing field,
        /// or a type outside 0..9 other than 255, rejects the line with false; fields assigned
        /// before the failing one stay set in record. "" and "EOF" are rejected without parsing.
        /// </summary>
        private bool EncodeRecord(ref RecordPro record, string Str)
        {
            string[] lstValori;
            bool res = false;

            if (Str != "" && Str != "EOF")
            {
                lstValori = Str.Split(';');
                try
                {
                    DateTime Dt;

                    short giorno = Convert.ToInt16(lstValori[0].Substring(0, 2));
                    short mese = Convert.ToInt16(lstValori[0].Substring(3, 2));
                    short anno = Convert.ToInt16(lstValori[0].Substring(6, 2));
                    if (anno < 100) anno += 2000;
                    short ore = Convert.ToInt16(lstValori[0].Substring(9, 2));
                    short minuti = Convert.ToInt16(lstValori[0].Substring(12, 2));
                    // Unlike the GFR reply, a file line carries seconds at characters 15-16, and a
                    // line without them is rejected.
                    short secondi = Convert.ToInt16(lstValori[0].Substring(15, 2));

                    Dt = new DateTime(anno, mese, giorno, ore, minuti, secondi);
                    record.DataOra = Dt;
                    
                    record.TipoRecord = DDevice.StrToIntDef(lstValori[1], 0);
                    record.Valore = (float)DDevice.StrToDoubleDef(lstValori[2], 0.0);
                    record.DatoAccessorio = DDevice.StrToIntDef(lstValori[3], 0);

                    res = true;
                }
                catch 
                {
                    res = false;
                }
            }
            return res;
        }

        /*************************************************************
         * 
         *    LETTURA STATUS
         * 
         */ 

        public bool LeggiStatus(ref StatusPro statoLetto)
        {
            // Fills statoLetto from STS1, which answers state;debug;weight, and, when the state is
            // not IDLE, from STS3, which answers formula;component;target weight. For "4;0;12.5"
            // the state becomes DOSA_IN_CORSO, StatoDebug 0, and the remaining text "12.5" goes to
            // StrToDouble for PesoDosato. On any failure it returns false, and fields set before
            // the failure stay changed.
            string Risposta;
            string subStringa;
            int searchChr;
            bool res = true;

            DefaultTimeoutRicevi();

            try
            {
                Risposta = InviaRicevi("DD.SYS=STS1\r",1);
                Risposta = Risposta.Trim();
                if (Risposta != "" && Risposta != "ERROR")
                {
                    // A reply without ';' gives IndexOf -1, and Substring(0, -1) throws
                    // ArgumentOutOfRangeException, which the catch turns into false.
                    searchChr = Risposta.IndexOf(';');
                    subStringa = Risposta.Substring(0, searchChr);
                    // Any integer is cast into StatiPro without a range check, so 2 or a number
                    // above 14 becomes an unnamed value that no case of the polling switch
                    // matches.
                    statoLetto.Stato = (PRO.StatusPro.StatiPro)DDevice.StrToIntDef(subStringa, 0);

                    Risposta = Risposta.Remove(0, searchChr + 1);
                    searchChr = Risposta.IndexOf(';');
                    subStringa = Risposta.Substring(0, searchChr);
                    statoLetto.StatoDebug = DDevice.StrToIntDef(subStringa, 0);

                    Risposta = Risposta.Remove(0, searchChr + 1);
                    statoLetto.PesoDosato = (float)DDevice.StrToDouble(Risposta);

                    // For IDLE the target weight, formula and component are zeroed without sending
                    // STS3.
                    if ((int)statoLetto.Stato != 0)
                    {
                        Risposta = InviaRicevi("DD.SYS=STS3\r",1);
                        Risposta = Risposta.Trim();
                        if (Risposta != "" && Risposta != "ERROR")
                        {
                            searchChr = Risposta.IndexOf(';');
                            subStringa = Risposta.Substring(0, searchChr);
                            statoLetto.NumFormula = DDevice.StrToIntDef(subStringa, 0);

                            Risposta = Risposta.Remove(0, searchChr + 1);
                            searchChr = Risposta.IndexOf(';');
                            subStringa = Risposta.Substring(0, searchChr);
                            statoLetto.NumCompo = DDevice.StrToIntDef(subStringa, 0);

                            Risposta = Risposta.Remove(0, searchChr + 1);
                            statoLetto.PesoDaDosare = (float)DDevice.StrToDouble(Risposta);
                        }
                        else
                            res = false;
                    }
                    else
                    {
                        statoLetto.PesoDaDosare = 0.0f;
                        statoLetto.NumFormula = 0;
                        statoLetto.NumCompo = 0;
                    }
                }
                else
                {
                    res = false;
                }

            }
            catch
            {
                res = false;
            }

            return res;
        }

        /// <summary>
        /// Returns the trimmed STS4 reply, or "" when it is empty, "ERROR" or the call throws; the
        /// polling loop uses it as the component name on entering the dosing state.
        /// </summary>
        public string LeggiNomeCompoInExe()
        {
            DefaultTimeoutRicevi();
            try
            {
                string  Risposta = InviaRicevi("DD.SYS=STS4\r",1);
                Risposta = Risposta.Trim();
                if (Risposta != "" && Risposta != "ERROR")
                {
                    return Risposta;
                }
            }
            catch { }
            return "";
        }
        /// <summary>
        /// Same as LeggiNomeCompoInExe but with STS5, giving the formula name read on entering the
        /// start-wait, dosing and unload states.
        /// </summary>
        public string LeggiNomeFormulaInExe()
        {
            DefaultTimeoutRicevi();
            try
            {
                string Risposta = InviaRicevi("DD.SYS=STS5\r",1);
                Risposta = Risposta.Trim();
                if (Risposta != "" && Risposta != "ERROR")
                {
                    return Risposta;
                }
            }
            catch { }
            return "";
        }
        /*************************************************************
         * 
         *    INVIO COMANDI
         * 
         */ 

        public bool StartFormula(int NumForm)
        {
            // Starts a formula with DO.A and its two-digit number, so formula 7 is sent as
            // "DD.SYS=DO.A 07\r"; true only for a trimmed "OK".
            DefaultTimeoutRicevi();
            string Richiesta;
            string Risposta;
            
            Richiesta = String.Format("DD.SYS=DO.A {0:d2}\r", NumForm);
            Risposta = InviaRicevi(Richiesta,1);
            if (Risposta.Trim() != "OK") return false;

            return true;
        }

        /// <summary>
        /// STOP, SKIP, PAUS and SCAR are single commands without arguments, each returning true
        /// only for a trimmed "OK" reply.
        /// </summary>
        public bool StopFormula()
        {
            DefaultTimeoutRicevi();
            string Risposta;
            Risposta = InviaRicevi("DD.SYS=STOP\r",1);
            if (Risposta.Trim() != "OK") return false;
            return true;
        }

        public bool SkipComponente()
        {
            DefaultTimeoutRicevi();
            string Risposta;
            Risposta = InviaRicevi("DD.SYS=SKIP\r",1);
            if (Risposta.Trim() != "OK") return false;

            return true;
        }
        
        /// <summary>
        /// Sent by command 4 of the polling loop after ThreadPausaDosaggio.
        /// </summary>
        public bool PausaFormula()
        {
            DefaultTimeoutRicevi();
            string Risposta;
            Risposta = InviaRicevi("DD.SYS=PAUS\r",1);
            if (Risposta.Trim() != "OK") return false;

            return true;
        }

        /// <summary>
        /// Sent by command 2 of the polling loop after ThreadStartScarico.
        /// </summary>
        public bool ScaricaTramoggia()
        {
            DefaultTimeoutRicevi();
            string Risposta;
            Risposta = InviaRicevi("DD.SYS=SCAR\r",1);
            if (Risposta.Trim() != "OK") return false;

            return true;
        }
        /*************************************************************
         * 
         * Gestione del Thread
         * 
         */ 
        public bool IsThreadBusy()
        {
            // RunWorkerAsync throws InvalidOperationException while the worker is busy, so check
            // this before calling ThreadStart.
            return bkWorker.IsBusy;
        }

        /// <summary>
        /// Starts the loop in state 0, polling; the argument reaches InterrogazioneTramoggia as
        /// IniStato through bkWorker_DoWork.
        /// </summary>
        public void ThreadStart()
        {
            bkWorker.RunWorkerAsync(0);	// passa id come param
        }

        /// <summary>
        /// Only requests cancellation: the loop checks CancellationPending at the top of each
        /// iteration, so a poll or command already under way finishes first.
        /// </summary>
        public void ThreadKill()
        {
            bkWorker.CancelAsync();		// KILL ma educato
        }

        
        public void ThreadStartFormula(int nf)
        {
            // Set formulaPro before calling this, because the loop writes that object to the
            // device before starting formula nf. The number is set before the request, so the
            // loop never starts the previous one.
            NumeroFormulaExe = nf;
            StatoTramoggia = 1;     // avvio formula
        }

        /// <summary>
        /// This and the next two methods post one command for the worker and return at once; the
        /// worker runs it on its next iteration and goes back to polling.
        /// </summary>
        public void ThreadStartScarico()
        {
            StatoTramoggia = 2;     // scarico
        }

        public void ThreadStopDosaggio()
        {
            StatoTramoggia = 3;     // stop dosaggio
        }
        public void ThreadPausaDosaggio()
        {
            StatoTramoggia = 4;     // pausa formula
        }

        /// <summary>
        /// Worker body. Each iteration reports a changed StatoTramoggia through ReportProgress,
        /// then either polls the device (state 0) or runs one posted command and resets the slot to
        /// 0; the loop runs until cancellation is requested. While polling, first_time marks the
        /// first poll after a state change or a failed weight read, so name lookups and silo
        /// highlighting run once per entry into a state instead of on every cycle.
        /// </summary>
        private int InterrogazioneTramoggia(BackgroundWorker bw, int IniStato)
        {
            // leggi i pesi del selezionatore
            int rc = 0;
            double pt = 0.0;

            int old_state = 0;
            // IniStato overwrites any command posted before the worker started.
            StatoTramoggia = IniStato;

            // first_time starts true so that the first poll does the entry work for whatever state
            // the device is already in.
            bool first_time = true;
            StatusPro.StatiPro oldStatus = StatusPro.StatiPro.IDLE;
            while (!bw.CancellationPending)
            {
                bool exit = false;
                #region Modifica grafica

                ///////////////////////////////////////
                // Modifica grafica
                if (StatoTramoggia != old_state)
                {
                    bw.ReportProgress(StatoTramoggia);
                    old_state = StatoTramoggia;
                }
                #endregion

                switch (StatoTramoggia)
                {
                    // interroga tramoggia
                    case 0:
                        {
                            // A successful poll waits 50 ms before the weight read and another 50
                            // ms before the status read, so it takes at least 100 ms plus the
                            // device replies.
                            System.Threading.Thread.Sleep(50);
                            // Legge il Peso 
                            try
                            {
                                if (LeggiPesoTotale(0,ref pt))
                                {
                                    System.Threading.Thread.Sleep(50);
                                    // The result of LeggiStatus is not used; after a failed read
                                    // statusPRO keeps its previous values, or those set before the
                                    // failure.
                                    LeggiStatus(ref statusPRO);
                                    if (oldStatus != statusPRO.Stato)
                                    {
                                        first_time = true;	// ha cambiato stato
                                    }
                                    oldStatus = statusPRO.Stato;

                                    // States not listed, such as DOSA_FINE or an unnamed value,
                                    // leave the display fields as they were, while the event after
                                    // the switch still fires.
                                    switch (statusPRO.Stato)
                                    {
                                        case StatusPro.StatiPro.IDLE:
                                            {
                                                if (first_time)
                                                {
                                                    // pulisci GIF                                                    
                                                    foreach (ClasseSilo silo1 in ListaSilo) silo1.IndiceGIF = 0;
                                                }
                                                IndiceImmagine = (int)StatusPro.StatiPro.IDLE;
                                                Totale = pt;
                                                PesoDosato = 0.0;
                                                PesoDaDosare = 0.0;
                                                Allarme = "";

                                                NomeFormulaExe = "";
                                                NomeComponente = "";
                                                VisualizzaCompo = false;

                                                // The device log is drained on every idle poll, so
                                                // within this loop records are collected only while
                                                // the device is in IDLE.
                                                LeggiListaRecord();
                                            } break;

                                        case StatusPro.StatiPro.ATTESA_START:
                                            {
                                                IndiceImmagine = (int)StatusPro.StatiPro.ATTESA_START;
                                                Totale = pt;
                                                PesoDosato = 0.0;
                                                PesoDaDosare = 0.0;
                                                Allarme = "";

                                                if (first_time)
                                                {
                                                    VisualizzaCompo = false;
                                                    NomeComponente = "";
                                                    // The formula name is read once on entering this
                                                    // state, not on every poll.
                                                    NomeFormulaExe = LeggiNomeFormulaInExe();                                                    
                                                }
                                            } break;
                                        case StatusPro.StatiPro.DOSA_IN_CORSO:
                                            {
                                                IndiceImmagine = (int)StatusPro.StatiPro.DOSA_IN_CORSO; ;
                                                Totale = pt;
                                                PesoDosato = statusPRO.PesoDosato;
                                                PesoDaDosare = statusPRO.PesoDaDosare;
                                                Allarme = "";

                                                if (first_time)
                                                {
                                                    // On entering dosing, the component and formula
                                                    // names are read once from the device; for a model
                                                    // that is not manual the component name is then
                                                    // replaced by the silo's Nome.
                                                    NomeComponente = LeggiNomeCompoInExe();
                                                    NomeFormulaExe = LeggiNomeFormulaInExe();
                                                    VisualizzaCompo = true;

                                                    if (IsManuale)
                                                    {
                                                    }
                                                    else
                                                    {
                                                        try
                                                        {
                                                            foreach (ClasseSilo si1 in ListaSilo) si1.IndiceGIF = 0;
                                                            // NumCompo is 1-based: component 3 selects
                                                            // ListaSilo[2], which gets IndiceGIF 1 after all
                                                            // silos were reset to 0. A NumCompo of 0 or past the
                                                            // end of the list throws, and the catch keeps the
                                                            // name read from the device.
                                                            ClasseSilo cs = ListaSilo[statusPRO.NumCompo - 1];
                                                            NomeComponente = cs.Nome;    
                                                            cs.IndiceGIF = 1;
                                                        }
                                                        catch { }

                                                        VisualizzaCompo = true;
                                                    }
                                                }
                                            } break;
                                        case StatusPro.StatiPro.ATTESA_STOP:
                                            {
                                                IndiceImmagine = (int)StatusPro.StatiPro.ATTESA_STOP;
                                                Totale = pt;
                                                PesoDosato = statusPRO.PesoDosato;
                                                PesoDaDosare = statusPRO.PesoDaDosare;
                                                Allarme = "";
                                                VisualizzaCompo = true;
                                            } break;
                                        case StatusPro.StatiPro.ATTESA_COMPO:
                                            {
                                                IndiceImmagine = (int)StatusPro.StatiPro.ATTESA_COMPO;
                                                Totale = pt;
                                                PesoDosato = statusPRO.PesoDosato;
                                                PesoDaDosare = statusPRO.PesoDaDosare;
                                                Allarme = "";

                                                if (first_time)
                                                {
                                                    if (IsManuale)
                                                    {
                                                        VisualizzaCompo = false;
                                                        NomeComponente = "";
                                                    }
                                                    else
                                                    {
                                                        try
                                                        {
                                                            // The silo of the awaited component gets IndiceGIF 0
                                                            // and supplies NomeComponente; an index out of range
                                                            // is ignored as in the dosing case.
                                                            ClasseSilo cs = ListaSilo[statusPRO.NumCompo - 1];
                                                            NomeComponente = cs.Nome;    
                                                            cs.IndiceGIF = 0;
                                                        }
                                                        catch { }
                                                        VisualizzaCompo = false;
                                                    }
                                                }
                                                
                                            } break;
                                        case StatusPro.StatiPro.MANCA_COMPO:
                                            {
                                                // Missing component keeps the dosing picture value
                                                // 4, and the alarm text is what tells the two states
                                                // apart.
                                                IndiceImmagine = (int)StatusPro.StatiPro.DOSA_IN_CORSO;
                                                Totale = pt;
                                                PesoDosato = statusPRO.PesoDosato;
                                                PesoDaDosare = statusPRO.PesoDaDosare;
                                                Allarme = "Missing component";
                                                VisualizzaCompo = true;

                                            } break;
                                        case StatusPro.StatiPro.PAUSA_DOSAGGIO:
                                            {
                                                IndiceImmagine = (int)StatusPro.StatiPro.PAUSA_DOSAGGIO;
                                                Totale = pt;
                                                PesoDosato = statusPRO.PesoDosato;
                                                PesoDaDosare = statusPRO.PesoDaDosare;
                                                Allarme = "Pause";
                                                VisualizzaCompo = true;
                                            } break;
                                        case StatusPro.StatiPro.ALLARME_PORTATA:
                                            {
                                                IndiceImmagine = (int)StatusPro.StatiPro.ALLARME_PORTATA;
                                                Totale = pt;
                                                PesoDosato = statusPRO.PesoDosato;
                                                PesoDaDosare = statusPRO.PesoDaDosare;
                                                Allarme = "Scale full!";
                                                VisualizzaCompo = true;
                                            } break;

                                        case StatusPro.StatiPro.BILANCIA_PIENA:
                                            {
                                                IndiceImmagine = (int)StatusPro.StatiPro.BILANCIA_PIENA;
                                                Totale = pt;
                                                PesoDosato = statusPRO.PesoDosato;
                                                PesoDaDosare = statusPRO.PesoDaDosare;
                                                Allarme = "Not empty";
                                                VisualizzaCompo = false;
                                            } break;

                                        case StatusPro.StatiPro.ERRORE_TAPPO:
                                            {
                                                IndiceImmagine = (int)StatusPro.StatiPro.ERRORE_TAPPO;
                                                Totale = pt;
                                                PesoDosato = statusPRO.PesoDosato;
                                                PesoDaDosare = statusPRO.PesoDaDosare;
                                                Allarme = "Stopper";
                                                VisualizzaCompo = true;
                                            } break;

                                        case StatusPro.StatiPro.ERR_TOLL:
                                            {
                                                IndiceImmagine = (int)StatusPro.StatiPro.ERR_TOLL;
                                                Totale = pt;
                                                PesoDosato = statusPRO.PesoDosato;
                                                PesoDaDosare = statusPRO.PesoDaDosare;
                                                Allarme = "Batch error";
                                                VisualizzaCompo = true;
                                            } break;
                                        
                                        case StatusPro.StatiPro.ERRORE_FORMULA:
                                            {
                                                IndiceImmagine = (int)StatusPro.StatiPro.ERRORE_FORMULA;
                                                Totale = pt;
                                                PesoDosato = statusPRO.PesoDosato;
                                                PesoDaDosare = statusPRO.PesoDaDosare;
                                                Allarme = "Formula error";
                                                VisualizzaCompo = false;
                                            } break;
                                        case StatusPro.StatiPro.SCARICO:
                                            {
                                            IndiceImmagine = (int)StatusPro.StatiPro.SCARICO;
                                            Totale = pt;
                                            PesoDosato = 0.0;
                                            PesoDaDosare = 0.0;
                                            Allarme = "";
                                            VisualizzaCompo = false;
                                            NomeComponente = "";
                                            // Unload reads the formula name and clears every silo
                                            // highlight once, on entry.
                                            if (first_time)
                                            {
                                                NomeFormulaExe = LeggiNomeFormulaInExe();
                                                foreach (ClasseSilo silo1 in ListaSilo) silo1.IndiceGIF = 0;
                                            }
                                             } break;
                                    }
                                    // Raised after every successful poll, on the worker thread;
                                    // first_time is cleared only after this, so the entry work
                                    // above happens once per state.
                                    aggiornaControlli(this);
                                    first_time = false;
                                }
                                else
                                {
                                    // A failed weight read shows the device as off and sets
                                    // first_time, so the next successful poll redoes the entry
                                    // work for the current state.
                                    IndiceImmagine = -1;
                                    Totale = 0.0;
                                    PesoDosato = 0.0;
                                    PesoDaDosare = 0.0;
                                    Allarme = "OFF";
                                    first_time = true;
                                    aggiornaControlli(this);
                                }
                            }
                            catch { }
                        } break;

                    // avvio formula
                    case 1:
                        {
                            // Command 1 writes formulaPro under its own Numero but starts
                            // NumeroFormulaExe, so the two numbers must agree for the written
                            // formula to be the one run.
                            ScriviDatiFormula(formulaPro);
                            if (ListaSilo.Count == 0)
                            {
                                // With no silos configured, component data are written from the
                                // loads: each Componente takes Numero, Nome, IdComponente and
                                // Tolleranza from its Carico, and the rest keep constructor
                                // defaults, such as Lento and Volo 0.
                                foreach (Carico car in formulaPro.ListaCarichi)
                                {
                                    Componente comp1 = new Componente();
                                    comp1.Numero = car.Numero;
                                    comp1.Nome = car.Nome;
                                    comp1.IdComponente = car.IdComponente;
                                    comp1.Tolleranza = car.Tolleranza;

                                    ScriviDatiComponente(comp1);
                                }
                            }
                            // StartFormula is sent whatever the earlier writes returned, and the
                            // slot then returns to polling.
                            StartFormula(NumeroFormulaExe);
                            StatoTramoggia = 0;
                        } break;
                    // scarico
                    case 2:
                        {
                            // Commands 2 to 4 each send one request and return the slot to
                            // polling; the reply is not retried.
                            ScaricaTramoggia();
                            StatoTramoggia = 0;
                        } break;
                    // stop dosaggio
                    case 3:
                        {
                            StopFormula();
                            StatoTramoggia = 0;
                        } break;
                    // pausa formula
                    case 4:
                        {
                            PausaFormula();
                            StatoTramoggia = 0;
                        } break;
                    default:
                        {
                            StatoTramoggia = 0;
                        } break;
                }

                if (exit)
                    break;
            }
            return rc;
        }

        /// <summary>
        /// Runs on a thread-pool thread: the int argument from ThreadStart becomes the initial
        /// state, and the loop's return value becomes e.Result. e.Cancel is set when the loop ended
        /// on cancellation, so RunWorkerCompleted sees Cancelled as true.
        /// </summary>
        private void bkWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            int arg = (int)e.Argument;
            e.Result = InterrogazioneTramoggia(worker, arg);
            if (worker.CancellationPending)
            {
                e.Cancel = true;
            }
        }

        #region     Classi di gestione
        /// <summary>
        /// Classe di gestione della formula
        /// </summary>
        [Serializable]
        public class Formula
        {
            private string _Nome;
            private int _Numero;
            private int _Ripetizioni;
            private int _Razioni;
            private int _TempoMiscelazione;
            private bool _Modificato;

            /// <summary>
            /// IdFormula is sent as the last FD.S field and read back as the fourth FD.G field;
            /// IdTramoggia is not part of any command in this class.
            /// </summary>
            public int IdFormula;
            public int IdTramoggia;
            public List<Carico> ListaCarichi;
            public List<Scarico> ListaScarichi;
            public Formula()
            {
                // "none" differs from both "" and "#Delete#", so ScriviDatiFormula sends FN.S for
                // a new Formula whose name was never set.
                _Nome = "none";
                _Numero = 0;
                _Ripetizioni = 0;
                _Razioni = 0;
                _TempoMiscelazione = 0;
               
                ListaCarichi = new List<Carico>();
                _Modificato = false;
                IdTramoggia = 0;
            }

            public string Nome
            {
                get
                {
                    return _Nome;
                }
                set
                {
                    _Nome = value;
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

            public int Ripetizioni
            {
                get
                {
                    return _Ripetizioni;
                }
                set
                {
                    _Ripetizioni = value;
                }
            }

            public int Razioni
            {
                get
                {
                    return _Razioni;
                }
                set
                {
                    _Razioni = value;
                }
            }
           
            public int TempoMiscelazione
            {
                get
                {
                    return _TempoMiscelazione;
                }
                set
                {
                    _TempoMiscelazione = value;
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
        }

        /// <summary>
        /// Classe di gestione delle "operazioni di carico" di una formula
        /// </summary>
        [Serializable]
        public class Carico
        {
            private string _Nome;
            /// <summary>
            /// Written with two decimals in FO.S and read back from the third field of FO.G.
            /// </summary>
            private float _Valore;
            private string _ValString;
            private int _Numero;
            /// <summary>
            /// NumeroC is the component number sent in FO.S by ScriviOperFormula(int, Carico),
            /// separate from the operation number Numero; LeggiDatiFormula does not fill it.
            /// </summary>
            private int _NumeroC;
            private int _Accumulo;
            private bool _Modificato;

            /// <summary>
            /// IdComponente and Tolleranza are copied into a Componente when command 1 starts a
            /// formula with no silos configured.
            /// </summary>
            public int IdComponente;
            public int Tolleranza;

            public Carico()
            {
                _Nome = "none";
                _Valore = 0.0f;
                _Numero = 0;
                _NumeroC = 0;
                _Accumulo = 0;
                _Modificato = false;
                IdComponente = 0;
            }

            public string Nome
            {
                get
                {
                    return _Nome;
                }
                set
                {
                    _Nome = value;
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
            public int Accumulo
            {
                get
                {
                    return _Accumulo;
                }
                set
                {
                    _Accumulo = value;
                }
            }
            public string ValString
            {
                get
                {
                    return _ValString;
                }
                set
                {
                    _ValString = value;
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
            public int NumeroC
            {
                get
                {
                    return _NumeroC;
                }
                set
                {
                    _NumeroC = value;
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
        }

        /// <summary>
        /// Classe di gestione delle "operazioni di scarico" di una formula
        /// </summary>
        [Serializable]
        public class Scarico
        {
            private string _Nome;
            /// <summary>
            /// Unlike Carico.Valore, this value is an int.
            /// </summary>
            private int _Valore;
            private string _ValString;
            private int _Numero;
            private int _Accumulo;
            private bool _Modificato;

            public Scarico()
            {
                _Nome = "none";
                _Valore = 0;
                _Numero = 0;
                _Accumulo = 0;
                _Modificato = false;
            }

            public string Nome
            {
                get
                {
                    return _Nome;
                }
                set
                {
                    _Nome = value;
                }
            }
            public int Valore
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
            public int Accumulo
            {
                get
                {
                    return _Accumulo;
                }
                set
                {
                    _Accumulo = value;
                }
            }
            public string ValString
            {
                get
                {
                    return _ValString;
                }
                set
                {
                    _ValString = value;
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
        }

        /// <summary>
        /// Mirrors the per-component settings that ScriviDatiComponente writes and
        /// LeggiDatiComponente reads; each field maps to one of the CN, CT, CL, CV, CW, CM and CI
        /// commands, with Numero as the two-digit component number.
        /// </summary>
        [Serializable]
        public class Componente
        {
            private string _Nome;
            private float _Volo;
            private float _Lento;
            private int _Numero;
            private int _TOn;
            private int _TOff;
            private int _Tolleranza;
            private int _TempoMancanza;
            private int _TempoVolo;
            private int _Gruppo;
            /// <summary>
            /// UsaTappo is sent as a single digit in CI.S and read back as the first CI.G field.
            /// </summary>
            private int _UsaTappo;
            public int IdComponente;
            private bool _Modificato;

            public Componente()
            {
                _Nome = "none";
                _Volo = 0.0f;
                _Numero = 0;
                _Lento = 0.0f;
                _TOn = 0;
                _TOff = 0;
                _Tolleranza = 0;
                _TempoMancanza = 0;
                _Gruppo = 0;
                _UsaTappo = 0;
                _Modificato = false;
                IdComponente = 0;
            }

            public string Nome
            {
                get
                {
                    return _Nome;
                }
                set
                {
                    _Nome = value;
                }
            }
            public float Volo
            {
                get
                {
                    return _Volo;
                }
                set
                {
                    _Volo = value;
                }
            }
            public float Lento
            {
                get
                {
                    return _Lento;
                }
                set
                {
                    _Lento = value;
                }
            }

            public int Tolleranza
            {
                get
                {
                    return _Tolleranza;
                }
                set
                {
                    _Tolleranza = value;
                }
            }
            public int TempoMancanza
            {
                get
                {
                    return _TempoMancanza;
                }
                set
                {
                    _TempoMancanza = value;
                }
            }
            public int TempoVolo
            {
                get
                {
                    return _TempoVolo;
                }
                set
                {
                    _TempoVolo = value;
                }
            }
            public int TOn
            {
                get
                {
                    return _TOn;
                }
                set
                {
                    _TOn = value;
                }
            }
            public int TOff
            {
                get
                {
                    return _TOff;
                }
                set
                {
                    _TOff = value;
                }
            }
            public int Gruppo
            {
                get
                {
                    return _Gruppo;
                }
                set
                {
                    _Gruppo = value;
                }
            }
            public int UsaTappo
            {
                get
                {
                    return _UsaTappo;
                }
                set
                {
                    _UsaTappo = value;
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

        }

        /// <summary>
        /// One device log entry; TipoRecord keeps the numeric type and TipoRecordStr a name looked
        /// up from _nomiRecord.
        /// </summary>
        [Serializable]
        public class RecordPro
        {
            private DateTime _DataOra;
            private int _TipoRecord;
            private string _TipoRecordStr;
            private int _DatoAccessorio;
            private float _Valore;
            private bool _Modificato;

            public enum TipiRecord
            {
                REC_EMPTY = 0,
                REC_START_BATCH = 1,
                REC_LOAD_COMP = 2,
                REC_END_COMP = 3,
                REC_MISSING_COMP = 4,
                REC_START_UNLOAD = 5,
                REC_END_UNLOAD = 6,
                REC_POWER_ON = 7,
                REC_END_BATCH = 8,
                REC_TAPPO_ERROR = 9
            }

            /// <summary>
            /// Indexed by the type number, so its order must match TipiRecord: entry 3 is
            /// "REC_END_COMP".
            /// </summary>
            private string[] _nomiRecord =
                    {                        
                        "REC_EMPTY",
                        "REC_START_BATCH",
                        "REC_LOAD_COMP",
                        "REC_END_COMP",
                        "REC_MISSING_COMP",
                        "REC_START_UNLOAD",
                        "REC_END_UNLOAD",
                        "REC_POWER_ON",
                        "REC_END_BATCH",
                        "REC_TAPPO_ERROR"
                    };

            public RecordPro()
            {
                // DataOra starts at DateTime.MinValue and stays there when a record's date cannot
                // be parsed.
                _DataOra = DateTime.MinValue;
                _Valore = 0.0f;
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

            public int TipoRecord
            {
                get
                {
                    return _TipoRecord;
                }
                set
                {
                    _TipoRecord = value;
                    // 255 is stored as 0, REC_EMPTY; any other value must be 0..9, or the array
                    // lookup throws IndexOutOfRangeException after _TipoRecord has already taken
                    // the value but before TipoRecordStr changes.
                    if (value == 255) _TipoRecord = 0;   // Ready Promemoria
                    _TipoRecordStr = _nomiRecord[_TipoRecord];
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
                    // Setting TipoRecordStr directly does not change TipoRecord, so the two can
                    // disagree.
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
        }

        [Serializable]
        public class StatusPro
        {
            /// <summary>
            /// Values follow declaration order with a jump at ATTESA_COMPO: IDLE 0, ATTESA_START 1,
            /// ATTESA_COMPO 3, DOSA_IN_CORSO 4, ATTESA_STOP 5, DOSA_FINE 6, MANCA_COMPO 7, ERR_TOLL
            /// 8, SCARICO 9, ERRORE_TAPPO 10, PAUSA_DOSAGGIO 11, BILANCIA_PIENA 12, ALLARME_PORTATA
            /// 13, ERRORE_FORMULA 14. These numbers are the first STS1 field and also become
            /// IndiceImmagine, so reordering them changes both.
            /// </summary>
            public enum StatiPro
            {
                IDLE, ATTESA_START, ATTESA_COMPO = 3,
                DOSA_IN_CORSO, ATTESA_STOP, DOSA_FINE,
                MANCA_COMPO, ERR_TOLL, SCARICO, ERRORE_TAPPO, PAUSA_DOSAGGIO,BILANCIA_PIENA,ALLARME_PORTATA,ERRORE_FORMULA}

            private StatiPro _Stato;
            private int _StatoDebug;
            private int _NumFormula;
            /// <summary>
            /// NumCompo is 1-based as used by the polling loop, which subtracts 1 to index
            /// ListaSilo; 0 comes from the IDLE path of LeggiStatus.
            /// </summary>
            private int _NumCompo;
            private float _PesoDaDosare;
            private float _PesoDosato;
            private bool _Modificato;

            public StatusPro()
            {
                _Stato = StatiPro.IDLE;
                _StatoDebug = 0;
                _NumFormula = 0;
                _NumCompo = 0;

                _PesoDosato = 0.0f;
                _PesoDaDosare = 0.0f;
            }

            public StatiPro Stato
            {
                get
                {
                    return _Stato;
                }
                set
                {
                    _Stato = value;
                }
            }
            public float PesoDosato
            {
                get
                {
                    return _PesoDosato;
                }
                set
                {
                    _PesoDosato = value;
                }
            }
            public float PesoDaDosare
            {
                get
                {
                    return _PesoDaDosare;
                }
                set
                {
                    _PesoDaDosare = value;
                }
            }
            public int StatoDebug
            {
                get
                {
                    return _StatoDebug;
                }
                set
                {
                    _StatoDebug = value;
                }
            }
            public int NumFormula
            {
                get
                {
                    return _NumFormula;
                }
                set
                {
                    _NumFormula = value;
                }
            }
            public int NumCompo
            {
                get
                {
                    return _NumCompo;
                }
                set
                {
                    _NumCompo = value;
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
        }

        /// <summary>
        /// Per-silo display data; ListaSilo keeps silos in component order, and the polling loop
        /// reads Nome and writes IndiceGIF.
        /// </summary>
        [Serializable]
        public class ClasseSilo
        {
            /// <summary>
            /// 0 or 1 as set by the polling loop: 1 marks the silo of the component being dosed,
            /// and every other state that touches silos resets it to 0.
            /// </summary>
            public int IndiceGIF;
            public double Peso;
            public double Consumo;
            public double Carico;
            public double Portata;
            public double Massimo;
            public double Minimo;
            public string Nome;

            public TANK indicatore;         // puntatore diretto al controllo
            public int ChPeso; // canale del peso

            public object siloControl;

            // indici di tracciamento db
            public int IdTramoggia;
            public int IdComponente;
            public int IdSilo;

            public ClasseSilo()
            {
                Peso = 0.0;
                Consumo = 0.0;
                Carico = 0.0;
                ChPeso = 0;
                Nome = "---";
                IndiceGIF = 0;
                IdTramoggia = 0;
                IdComponente = 0;
                IdSilo = 0;
            }
        }

        #endregion
    }
}
