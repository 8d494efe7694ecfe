/*
 * Drives a PRO terminal over the WBox send-and-receive channel. Each method sends "DD.SYS=" text
 * commands ending in a carriage return and checks the trimmed reply. ScriviDatiComponente loads
 * one component's settings and StartFormula starts a formula, while StopFormula and SkipComponente
 * act on the running dose. LeggiStatus parses the status reply, and AttendiStatus polls it until a
 * wanted state appears or IsOperazioneTerminata turns true. Every command method calls
 * DefaultTimeoutRicevi before it sends anything.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GalveDex
{
    /// <summary>
    /// Classe del terminale PRO
    /// </summary>
    public class PROTerminal : WBox
    {
        public int NumeroComponenti;

        public PROTerminal()
        {
            InitProTerminal();
        }

        private void InitProTerminal()
        {
            NumeroComponenti = 1;
        }

        /// <summary>
        /// Scrive i dati del componente sul terminale
        /// </summary>
        public bool ScriviDatiComponente(int NumCompo, double PesoDaDosare, int Toll, double Lento, double Volo, string Nome)
        {
            DefaultTimeoutRicevi();
            string Comando, Valore;
            // The en-US format with "." as separator sends the doubles the same way whatever the
            // machine culture, and {1:f} gives two decimals: Lento 12.5 for component 3 becomes
            // "DD.SYS=CL.S 03 12.50".
            System.Globalization.NumberFormatInfo dformat = new System.Globalization.CultureInfo("en-US", false).NumberFormat;
            dformat.NumberDecimalSeparator = ".";

            // The settings go out in a fixed order: Nome, Toll, Lento, Volo, then PesoDaDosare.
            // The first reply other than OK returns false and skips the remaining commands, so the
            // terminal may be left with only part of the update.
            Valore = this.InviaRicevi(string.Format("DD.SYS=CN.S {0:d2} {1}\r", NumCompo, Nome), 1);
            if (Valore.Trim() != "OK")
                return false;
            Valore = this.InviaRicevi(string.Format("DD.SYS=CT.S {0:d2} {1:d}\r", NumCompo, Toll), 1);
            if (Valore.Trim() != "OK")
                return false;
            Valore = this.InviaRicevi(string.Format(dformat, "DD.SYS=CL.S {0:d2} {1:f}\r", NumCompo, Lento), 1);
            if (Valore.Trim() != "OK")
                return false;
            Valore = this.InviaRicevi(string.Format(dformat, "DD.SYS=CV.S {0:d2} {1:f}\r", NumCompo, Volo), 1);
            if (Valore.Trim() != "OK")
                return false;

            Comando = string.Format(dformat, "DD.SYS=COMP {0:d2} {1:f}\r", NumCompo, PesoDaDosare);
            Valore = this.InviaRicevi(Comando, 1);
            if (Valore.Trim() != "OK")
                return false;
            return true;
        }

        /// <summary>
        /// Avvia la formula col numero passato.
        /// </summary>
        public bool StartFormula(int NumForm, string Nome, bool IsCaricoAuto)
        {
            DefaultTimeoutRicevi();
            string Comando, Valore;
            // An empty Nome skips the name command. Unlike ScriviDatiComponente, a bad reply here
            // throws DDException instead of returning false, so a normal return is always true.
            if (Nome != "")
            {
                Valore = this.InviaRicevi(string.Format("DD.SYS=FN.S {0:d2} {1}\r", NumForm, Nome), 1);
                if (Valore.Trim() != "OK")
                    throw (new DDException("Formula Name: Error/no answer"));
            }

            // IsCaricoAuto selects DO.A, otherwise DO.M; formula 7 gives "DD.SYS=DO.M 07".
            if (IsCaricoAuto)
                Comando = string.Format("DD.SYS=DO.A {0:d2}\r", NumForm);
            else
                Comando = string.Format("DD.SYS=DO.M {0:d2}\r", NumForm);

            Valore= this.InviaRicevi(Comando, 1);
            if (Valore.Trim() != "OK")
                throw (new DDException("Start formula: Error/no answer"));
            return true;
        }

        /// <summary>
        /// STOP DOSAGGIO
        /// </summary>
        public bool StopFormula()
        {
            DefaultTimeoutRicevi();
            string Valore = this.InviaRicevi("DD.SYS=STOP\r", 1);
            if (Valore.Trim() != "OK")
                return false;
            return true;
        }

        /// <summary>
        /// SKIP INGREDIENTE
        /// </summary>
        public bool SkipComponente()
        {
            DefaultTimeoutRicevi();
            string Valore = this.InviaRicevi("DD.SYS=SKIP\r", 1);
            if (Valore.Trim() != "OK")
                return false;
            return true;
        }

        /// <summary>
        /// LeggiStatus casts the first reply field straight to this type, so a number with no name
        /// here, such as 2, yields a value that matches no listed state.
        /// </summary>
        public enum StatiTerminal : int
        {
            IDLE = 0,
            ATTESA_START = 1,
            ATTESA_COMPO = 3,
            DOSA_IN_CORSO = 4,
            ATTESA_STOP = 5,
            DOSA_FINE = 6
        }

        /// <summary>
        /// Legge lo stato del Terminale e del dosaggio
        /// </summary>
        public bool LeggiStatus(ref PROTerminal.StatiTerminal StatoTerminal, ref int StatoDosaggio, ref double PesoDosato)
        {
            DefaultTimeoutRicevi();
            string Valore = this.InviaRicevi("DD.SYS=STS1\r", 1);
            Valore = Valore.Trim();
            // The reply needs at least two ';' separators. An empty, ERROR or shorter reply throws
            // DDException.
            if (Valore == "" || Valore == "ERROR" || Valore.Split(';').Length < 3)
            {
                throw (new DDException("STATUS Read: Error/no answer"));
            }
            string Lettura;
            int posizione;
            // The reply is read as "state;dosing state;weight".
            posizione = Valore.IndexOf(";");
            Lettura = Valore.Substring(0, posizione);
            // Each field is cut off together with its ';' before the next IndexOf. For example,
            // "4;1;12.5" gives DOSA_IN_CORSO and StatoDosaggio 1, and "12.5" is handed to
            // DDevice.StrToDouble.
            StatoTerminal = (StatiTerminal)DDevice.StrToIntDef(Lettura, 0);
            Valore = Valore.Remove(0, posizione + 1);
            posizione = Valore.IndexOf(";");
            Lettura = Valore.Substring(0, posizione);
            StatoDosaggio = DDevice.StrToIntDef(Lettura, 0);
            Valore = Valore.Remove(0, posizione + 1);
            PesoDosato = DDevice.StrToDouble(Valore);
            return (true);
        }

        /// <summary>
        /// Attende un certo status terminale.
        /// </summary>
        /// <param name="StatoDaAttendere"></param>
        public bool AttendiStatus(PROTerminal.StatiTerminal StatoDaAttendere, ref double PesoDosato)
        {
            PROTerminal.StatiTerminal StatoTerminal = PROTerminal.StatiTerminal.IDLE;
            int StatoDosaggio = 0;
            // Each wait starts afresh: an abort ends only the wait that is running.
            IsOperazioneTerminata = false;
            try
            {
                do
                {
                    // The loop polls every 100 ms and ends only when the wanted state is read or
                    // IsOperazioneTerminata becomes true; in the second case the method returns
                    // false.
                    System.Threading.Thread.Sleep(100);
                    this.LeggiStatus(ref StatoTerminal, ref StatoDosaggio, ref PesoDosato);
                }
                while (this.IsOperazioneTerminata == false && StatoTerminal != StatoDaAttendere);
            }
            catch
            {
                // A failed read sets the flag before rethrowing, so it also marks that this wait
                // has ended.
                IsOperazioneTerminata = true;
                throw;
            }

            if (IsOperazioneTerminata == true)
                return false;
            return true;
        }
    }
}
