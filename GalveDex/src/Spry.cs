/*
 * Keeps a local copy of 40 product tables and moves them to and from the device one value at a
 * time over the WBox channel. Each Tabella holds MAXPUNTI vertical and MAXPUNTI horizontal points.
 * On the device, table noProd keeps the PuntiV values at positions 0–49 and the PuntiH values at
 * 50–99. LeggiProdotto and ScriviProdotto walk those positions through LeggiValoreTabella and
 * ScriviValoreTabella, which send TBR and TBW commands.
 */
using System;
using System.Collections.Generic;

namespace GalveDex
{
    /// <summary>
    /// Classe Spry per la gestione delle pompe Spry
    /// </summary>
    public class Spry : WBox
    {
        #region Proprieta'
        public List<Tabella> TabelleSpry;
        #endregion

        #region Funzioni/Metodi

        /// <summary>
        /// Costruttore della classe
        /// </summary>
        public Spry()
            : base()
        {
            // There is one Tabella per product, indexed by product number, so noProd in
            // LeggiProdotto and ScriviProdotto must be 0–39 or the list indexer throws.
            TabelleSpry = new List<Tabella>();
            for (int i = 0; i < Tabella.MAX_PRODOTTI; i++)
                TabelleSpry.Add(new Tabella());
        }

        /// <summary>
        /// Legge il valore in posizione indice della tabella noTab
        /// </summary>
        public int LeggiValoreTabella(int noTab, int indice)
        {
            string Risposta = "";
            string Comando;
            int valore=0;

            DefaultTimeoutRicevi();
            // Table and position are zero-padded: table 5, position 62 gives "DD.SYS=TBR05,062".
            Comando = string.Format("DD.SYS=TBR{0:d2},{1:d3}\r", noTab, indice);
            Risposta = this.InviaRicevi(Comando, 1);
            Risposta = Risposta.Trim();
            // An empty or EOF reply returns 0. So does a non-numeric reply or one outside the
            // Int16 range, because Convert.ToInt16 throws and the catch below swallows it. A
            // result of 0 therefore cannot be told apart from a failed read.
            if (Risposta != "" && Risposta != "EOF")
            {
                try
                {
                    valore = Convert.ToInt16(Risposta);
                }
                catch
                {
                }
            }
            return valore;
        }

        /// <summary>
        /// Scrive il valore in posizione indice nella tabella noTab
        /// </summary>
        public bool ScriviValoreTabella(int noTab, int indice, int valore)
        {
            string Risposta = "";
            string Comando;
            bool res = true;

            DefaultTimeoutRicevi();
            Comando = string.Format("DD.SYS=TBW{0:d2},{1:d3},{2}\r", noTab, indice, valore);
            Risposta = this.InviaRicevi(Comando, 1);
            Risposta = Risposta.Trim();
            if (Risposta != "OK")
            {
                res = false;
            }
            return res;
        }

        public bool LeggiProdotto(int noProd)
        {
            bool Esci = false;
            bool Esito = true;
            int indice = 0;
            // The table in the list is filled in place, so callers find the result in
            // TabelleSpry[noProd]. Values that LeggiValoreTabella turned into 0 are stored like
            // real readings.
            Tabella tab = TabelleSpry[noProd];

            tab.Numero = noProd;
            while (!Esci)
            {
                try
                {
                    tab.PuntiV[indice] = LeggiValoreTabella(noProd, indice);
                    tab.PuntiH[indice] = LeggiValoreTabella(noProd, indice + 50);
                    indice++;
                    if (indice >= Tabella.MAXPUNTI)
                        Esci = true;
                }
                catch
                {
                    // An exception ends the read early and the method returns false; the
                    // remaining points stay as they were.
                    Esci = true;
                    Esito = false;
                }
            }
            return Esito;
        }

        public bool ScriviProdotto(int noProd)
        {
            bool Esci = false;
            bool Esito = true;
            int indice = 0;
            Tabella tab = TabelleSpry[noProd];

            while (!Esci)
            {
                try
                {
                    // A rejected write clears Esito, but the loop goes on, so all 100 positions
                    // are attempted. An exception ends the loop, and the result then reflects only
                    // the writes made before it.
                    Esito &= ScriviValoreTabella(noProd, indice, tab.PuntiV[indice]);
                    Esito &= ScriviValoreTabella(noProd, indice+50, tab.PuntiH[indice]);
                    indice++;
                    if (indice >= Tabella.MAXPUNTI)
                        Esci = true;
                }
                catch
                {
                    Esci = true;
                }
            }
            return Esito;
        }
        #endregion

        #region Classi

        [Serializable]
        public class Tabella
        {
            #region Proprieta'
            private string _Nome;
            public int[] PuntiH;
            public int[] PuntiV;
            private int _Numero;
            private int _StepCalibrazione;
            private bool _Modificato;
            #endregion

            #region constants
            public const int MAXPUNTI = 50;
            public const int STRUTT_PRODOTTO = 3;
            public const int MAX_PRODOTTI = 40;
            public const int DEFAULT_TOTSTEP = 50;
            #endregion        
    
            #region Funzioni/Metodi
            #region costruttore distruttore

            /// <summary>
            /// The arrays have MAXPUNTI + 5 slots, but the read and write loops use only the first
            /// MAXPUNTI. Nome starts as "none".
            /// </summary>
            public Tabella()
            {
                _Nome = "none";
                PuntiH = new int[MAXPUNTI + 5];
                PuntiV = new int[MAXPUNTI + 5];
                _Modificato = false;
            }
            #endregion
            #endregion
            #region properties values
            public string Nome 
            {
                get { return _Nome; }
                set {}
            }

            public int StepCalibrazione
            {
                get { return _StepCalibrazione; }
                set { _StepCalibrazione = value; }
            }

            public int Numero
            {
                get { return _Numero; }
                set { _Numero = value;}
            }

            public bool Modificato
            {
                get { return _Modificato; }
                set { _Modificato = value; }
            }
            #endregion
        }
        #endregion

    }
}
