/*
 * Holds one named integer data point with its text form, numbering, group and card number, plus
 * two status fields: Stato, whose meaning is in its field comment, and Modificato. Every property
 * is a plain field accessor except Indice, which raises Modificato when it receives a different
 * value. The flag then stays set until a caller clears it through Modificato.
 */
using System;

namespace GalveDex
{
	[Serializable]
    public class InOut
    {
        private string _Nome;
        private int _Valore;
        private string _ValString;
        private int _Numero;
        private int _Indice;
        private int _Gruppo;
        private int _NoScheda;
        private int _Stato;     // 0 = DATO NON AGGIORNATO, 1 = DATO AGGIORNATO.        
        private bool _Modificato;

        /// <summary>
        /// _ValString is left null and _Gruppo at 0 here, so reading ValString before anyone sets
        /// it gives null.
        /// </summary>
        public InOut()
        {
            this._Nome = "none";
            this._Valore = 0;
            this._Numero = 0;
            this._Indice = 0;
            this._Stato = 0;
            this._Modificato = false;
            this._NoScheda = 0;
        }

        public string Nome
        {
            get { return this._Nome; }
            set { this._Nome = value; }
        }

        public int Valore
        {
            get { return this._Valore; }
            set { this._Valore = value; }
        }

        public int Indice
        {
            get { return this._Indice; }
            set
            {
                // Compares through the getter before storing, so assigning the current index again
                // (say 4 over 4) leaves the flag untouched.
                if (this.Indice != value) this._Modificato = true;
                this._Indice = value;
            }
        }

        public string ValString
        {
            get { return this._ValString; }
            set { this._ValString = value; }
        }

        public int Numero
        {
            get { return this._Numero; }
            set { this._Numero = value; }
        }

        public int Gruppo
        {
            get { return this._Gruppo; }
            set { this._Gruppo = value; }
        }

        public int NoScheda
        {
            get { return this._NoScheda; }
            set { this._NoScheda = value; }
        }

        public int Stato
        {
            get { return this._Stato; }
            set { this._Stato = value; }
        }

        public bool Modificato
        {
            get { return this._Modificato; }
            set { this._Modificato = value; }
        }

    }
}
