/*
 * Models one configurable parameter: a numeric value bounded by Minimo and Massimo with a fallback
 * Default, plus fields that place it by structure, structure index, number, group and channel.
 * UnitaMisura chooses how the value is shown and parsed: ENUM picks a label from ListaValori, Text
 * and Date keep a raw string, HH:MM packs time into minutes, and any other unit is a plain number.
 * Lista, ListaCSV and EncodeForUSB render the same state as a text block, a semicolon row and a
 * *PAR command line.
 */
using System;
using System.Text;
using System.Globalization;

namespace GalveDex
{
    [Serializable]
    public class Parametro
    {
        // UnitaMisura
        //      ENUM            => valore numerico
        //      Text            => Stringa di caratteri
        //      Date            => Formato DD/MM/YY
        //      HH:MM           => Formato ora e minuto

        public static int DT_DATA_ORA = 0;      // Formato di conversione dati
        public static int DT_SOLO_DATA = 1;
        public static int DT_SOLO_ORA = 2;

        public int IndiceStruttura;     // Indice della struttura per una serie di strutture (es. SetPoint aux non compreso tra 0-255)
        public int Struttura;           // Numero della struttura di parametri

        private string _Nome;           // Nome del parametro
        private string _UnitaMisura;    // Unità di misura
        private double _Valore;         // Valore corrente
        private string _ValoreStringa;  // Valore stringa
        private double _Minimo;         // Valore minimo
        private double _Massimo;        // Valore massimo
        private double _Default;        // Valore di default
        private double _Step;           // Passo di modifica numerica (consigliato)
        private int _Numero;            // Indice del parametro corrente nella struttura
        private int _Gruppo;            // Indice del gruppo di appartenenza (0 = default enviroment)
        private int _Ch;                // Indice del canale di appartenenza
        private string _NomeGruppo;     // Nome del gruppo (testo d'intestazione nella lista)
        private string _ID;             // Valore identificativo di questo parametro (HEX-ASCII enviroment)
        private bool _Modificato;       // true quando il parametro viene modificato per la prima volta
        private string[] _ListaValori;   // Array di stringhe caratterizzanti il tipo di parametro

        public Parametro()
        {
            this._Nome = "none";
            this._ID = "";
            this._ValoreStringa = "";
            // _Nome is assigned first, so the unit starts as "none"; swapping these two lines
            // would leave it null, and the ToString calls in Lista and ListaCSV would throw.
            this._UnitaMisura = this.Nome;
            this._Valore = 0.0;
            // The int range is the starting bound, so a fresh parameter accepts any value between
            // int.MinValue and int.MaxValue until real limits are set.
            this._Minimo = int.MinValue;
            this._Massimo = int.MaxValue;
            this._Default = 0.0;
            this._Step = 0.0;
            this._Numero = 0;
            this._Modificato = false;
            this._Gruppo = 0;
            this._Ch = 0;
            this._NomeGruppo = "-";
            this.IndiceStruttura = 0;
            this.Struttura = 0;
        }

        public string[] ListaValori
        {
            get { return this._ListaValori; }
            set { this._ListaValori = value; }
        }

        public string Nome
        {
            get { return this._Nome; }
            set { this._Nome = value; }
        }

        public string UnitaMisura
        {
            get { return this._UnitaMisura; }
            set { this._UnitaMisura = value; }
        }

        public double Valore
        {
            get { return this._Valore; }
            set
            {
                // An out-of-range value is replaced by Default, not clamped: with Minimo 0,
                // Massimo 10 and Default 5, assigning 12 stores 5. Modificato is set on every
                // assignment, even when the value is unchanged.
                if (value < this._Minimo || value > this._Massimo) value = this._Default;
                this._Valore = value; this._Modificato = true;
            }
        }

        public string ValoreStringa
        {
            // SETnn ha il valore minimo per compensare la sua reale grandezza a partire da 1
            // questo ci permette di passare l'indice direttamente ad array per la conversione.

            get
            {
                switch (this._UnitaMisura)
                {
                    case "ENUM":
                        // Reading the text has a side effect: an out-of-range value is reset to
                        // Default here, without setting Modificato.
                        if (_Valore > _Massimo || _Valore < this.Minimo) _Valore = _Default;
                        // Minimo is the value of the first label, so with Minimo 1 and Valore 3
                        // the label is ListaValori[2]; an index outside the array yields an error
                        // marker instead of throwing.
                        int idx = (int)_Valore - (int)this.Minimo;
                        string valoresc;
                        if (idx < _ListaValori.GetLength(0) && idx >= 0) valoresc = _ListaValori[idx];
                        else valoresc = "#### ERROR ####";
                        return valoresc;

                    case "Text":
                        return this._ValoreStringa;

                    case "Date":
                        return this._ValoreStringa;


                    case "HH:MM":
                        int hh, mm;
                        // The value counts minutes, so 125 becomes hours 2 and minutes 5, shown as
                        // "02:05"; the formatted text is also cached in _ValoreStringa.
                        hh = (int)this._Valore / 60;
                        mm = (int)this._Valore % 60;

                        this._ValoreStringa = String.Format("{0:d2}:{1:d2}", hh, mm);
                        return this._ValoreStringa;

                    default:
                        break;
                }
                return this._Valore.ToString();
            }
            set
            {
                int hh, mm;

                switch (this._UnitaMisura)
                {
                    case "ENUM":
                        // ENUM values change only through Valore; text written here is ignored and
                        // Modificato keeps its state.
                        return;


                    case "Text":
                        this._ValoreStringa = value;
                        this._Modificato = true;
                        return;

                    case "Date":
                        this._ValoreStringa = value;
                        try
                        {
                            this._Modificato = true;
                        }
                        catch
                        {
                            this._Valore = 0;
                        }

                        return;


                    case "HH:MM":
                        try
                        {
                            // Expects a fixed HH:MM layout, reading characters 0-1 and 3-4:
                            // "02:05" gives 2*60+5 = 125. A short or non-numeric string lands in
                            // the catch and stores 0. Neither path checks Minimo or Massimo.
                            hh = Convert.ToInt16(value.Substring(0, 2));
                            mm = Convert.ToInt16(value.Substring(3, 2));

                            this._Valore = hh * 60 + mm;
                        }
                        catch
                        {
                            this._Valore = 0;
                        }
                        this._Modificato = true;
                        return;

                    default:
                        break;
                }
                // Commas are taken as decimal separators and the text is parsed with the invariant
                // culture, so "1,5" and "1.5" both give 1.5. The result goes straight into
                // _Valore, skipping the range check in Valore, and text that doesn't parse throws
                // out of the setter.
                string converted = value.Replace(',', '.');
                this._Valore = Convert.ToDouble(converted, CultureInfo.InvariantCulture.NumberFormat);
                this._Modificato = true;
                return;
            }
        }

        public double Minimo
        {
            get { return this._Minimo; }
            set { this._Minimo = value; }
        }

        public double Massimo
        {
            get { return this._Massimo; }
            set { this._Massimo = value; }
        }

        public double Default
        {
            get { return this._Default; }
            set { this._Default = value; }
        }

        public double Step
        {
            get { return this._Step; }
            set { this._Step = value; }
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

        public int Ch
        {
            get { return this._Ch; }
            set { this._Ch = value; }
        }

        public string NomeGruppo
        {
            get { return this._NomeGruppo; }
            set { this._NomeGruppo = value; }
        }

        public string ID
        {
            get { return this._ID; }
            set { this._ID = value; }
        }

        public bool Modificato
        {
            get { return this._Modificato; }
            set { this._Modificato = value; }
        }

        public void SetDefault()
        {
            this.Valore = this.Default;
            this._Modificato = true;
        }

        public bool IsDefault()
        {
            // Exact double comparison, so a value that differs from Default only by rounding
            // counts as not default.
            if (this._Valore == this._Default) return true;
            else return false;
        }

        // Interrogazione formattata del parametro
        public string Lista()
        {

            StringBuilder msg = new StringBuilder();
            msg.AppendLine("Numero = " + this._Numero.ToString());
            msg.AppendLine("Nome = " + this._Nome.ToString());
            msg.AppendLine("Valore = " + this._Valore.ToString());
            msg.AppendLine("UnitaMisura = " + this._UnitaMisura.ToString());
            msg.AppendLine("Minimo = " + this._Minimo.ToString());
            msg.AppendLine("Massimo = " + this._Massimo.ToString());
            msg.AppendLine("Default = " + this._Default.ToString());
            msg.AppendLine("Step = " + this._Step.ToString());
            msg.AppendLine("Gruppo = " + this._Gruppo.ToString());
            return msg.ToString();
        }

        public string ListaCSV()
        {
            StringBuilder msg = new StringBuilder();
            int vStr , vIdx , vNum ;
            // Structure, index and number are printed 1-based, so Struttura 0, IndiceStruttura 2
            // and Numero 9 give "1;3;10;".
            vStr = this.Struttura + 1;
            vIdx = this.IndiceStruttura + 1;
            vNum = this._Numero + 1;
            
            msg.Append(vStr.ToString() + ";");
            msg.Append(vIdx.ToString() + ";");
            msg.Append(vNum.ToString() + ";");
            msg.Append(this._Nome.ToString()+ ";");
            msg.Append(this._Valore.ToString()+ ";");
            // Reading ValoreStringa can reset an out-of-range ENUM value to Default, so the raw
            // value written just before and the default test below can see different numbers.
            msg.Append(this.ValoreStringa+ ";");
            msg.Append(this._UnitaMisura.ToString()+ ";");
            // A trailing "*" marks a value that differs from Default and a space marks one that
            // matches; the row always ends with a semicolon.
            if (this._Valore != this._Default) msg.Append("*;");
            else msg.Append(" ;");
            return msg.ToString();
        }

        public string EncodeForUSB()
        {
            // double.ToString follows the current culture, so a comma decimal separator is turned
            // into a dot. The 20 is only the builder's starting capacity.
            string converted = this.Valore.ToString();
            System.Text.StringBuilder builder = new StringBuilder(converted, 20);
            builder.Replace(',', '.');
            converted = builder.ToString();
            if (this._UnitaMisura == "Text") converted = this._ValoreStringa;
            if (this._UnitaMisura == "Date") converted = this._ValoreStringa;
            // Fields are zero-padded: Struttura 3, IndiceStruttura 7, Numero 12 and value 1.5 give
            // "*PAR;03;007;012;1.5". Text and Date send their stored string in place of the
            // number.
            return String.Format("*PAR;{0:d2};{1:d3};{2:d3};{3}", this.Struttura, this.IndiceStruttura, this.Numero, converted);
        }



        public bool IsParNoDEFAULT()
        {
            // Text parameters always count as non-default, because their content lives in the
            // string and is never compared with Default; other units compare the number exactly.
            if (this._UnitaMisura == "Text") return true;
            else if (this._Valore != this._Default) return true;
            else return false;
        }
    }
}
