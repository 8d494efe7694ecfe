/*
 * Holds feeder-mixer formula data (loads, unloads, components, boxes) and moves it to and from a
 * device as text. The nested Carico, Scarico, Componente, Box and Formula classes store the
 * values, and their StringaUSB and ToDDString methods turn them into semicolon-separated lines.
 * FeederMixer sends one "DD.SYS=" or "DD.STAT=" command at a time through the shared _owner device
 * and reads the trimmed replies. Formula_Read_Dimensions can replace the table sizes the
 * constructor stored. Formula_Write_All pushes a whole Formula in a fixed order: reset, header
 * data, then each load and each unload.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GalveDex;


namespace GalveDex.Classes 
{
    /// <summary>
    /// Every device method except Formula_Read_Dimensions first calls _owner.DefaultTimeoutRicevi,
    /// then sends a command ending in a carriage return through _owner.InviaRicevi. Every write
    /// command counts only a trimmed reply of exactly "OK" as success.
    /// </summary>
    public class FeederMixer
    {
        private DDevice _owner;
		/// <summary>
		/// The constructor sets these five table sizes, and Formula_Read_Dimensions overwrites them
		/// with the device's figures or with fixed fallbacks. The *_Get_Number methods only return
		/// them.
		/// </summary>
		private int _NumeroFormule;
        private int _NumeroComponenti;
        private int _NumeroCarichi;
        private int _NumeroBox;
        private int _NumeroScarichi;

        /******************************
         * Classe contenitore carico
         * ***************************/
        [Serializable]
        public class Carico
        {
            private int _IndiceNome;
            /// <summary>
            /// The dose is kept in the formula's own units. Formula.DoseFloatToInt scales it to the
            /// integer the device receives, and Formula_Read_Load fills it by dividing the device's
            /// integer by 10.
            /// </summary>
            private float _Valore;   
            private int _Numero;
            private int _Accumulo;
            private Boolean _Modificato;
            /// <summary>
            /// This value is written as a single digit ({4:d1}) in load lines and in the FC.S
            /// command.
            /// </summary>
            private int _OpzioniTopCut;
            /// <summary>
            /// The constructor does not set this field, so it starts at 0. It is sent as the last
            /// load field only by FC.S and by ToDDString with a format version other than 0.
            /// </summary>
            private int _TempoMiscelazione;

            public Carico()
            {
                _IndiceNome = 0;
                _Valore = 0.0f;
                _Numero = 0;
                _Accumulo = 0;
                _Modificato = false;
                _OpzioniTopCut = 0;
            }

            public int OpzioniTopCut
            {
                get { return _OpzioniTopCut; }
                set { _OpzioniTopCut = value; }
            }

            public int IndiceNome
            {
                get { return _IndiceNome; }
                set { _IndiceNome = value; }
            }

            public float Valore
            {
                get { return _Valore; }
                set { _Valore = value; }
            }

            public int Accumulo
            {
                get { return _Accumulo; }
                set { _Accumulo = value; }
            }

            public int TempoMiscelazione
            {
                get { return _TempoMiscelazione; }
                set { _TempoMiscelazione = value; }
            }

            public int Numero
            {
                get { return _Numero; }
                set { _Numero = value; }
            }

            public bool Modificato
            {
                get { return _Modificato; }
                set { _Modificato = value; }
            }
        }
        /******************************
         * fine Classe contenitore carico
         * **************************/


        /******************************
         * Classe contenitore scarico
         * ***************************/
        [Serializable]        
        public class Scarico
        {
            private int _IndiceNome;
            /// <summary>
            /// Unlike Carico.Valore, this value is an int and is sent without any scaling.
            /// </summary>
            private int _Valore;
            private int _Numero;
            private Boolean _Modificato;

            public Scarico()
            {
                _IndiceNome = 0;
                _Valore = 0;
                _Numero = 0;
                _Modificato = false;
            }

            public int IndiceNome
            {
                get { return _IndiceNome; }
                set { _IndiceNome = value; }
            }

            public int Valore
            {
                get { return _Valore; }
                set { _Valore = value; }
            }

            public int Numero
            {
                get { return _Numero; }
                set { _Numero = value; }
            }

            public bool Modificato
            {
                get { return _Modificato; }
                set { _Modificato = value; }
            }
        }
        /******************************
        * fine Classe contenitore scarico
        * ***************************/



        /******************************
         * Classe contenitore componente
         * ***************************/
        [Serializable]
        public class Componente
        {
            private string _Nome;
            private int _Numero;
            private Boolean _Modificato;

            public Componente()
            {
                _Nome = "none";
                _Numero = 0;
                _Modificato = false;
            }

            public string Nome
            {
                get { return _Nome; }
                set { _Nome = value; }
            }

            public int Numero
            {
                get { return _Numero; }
                set { _Numero = value; }
            }

            public bool Modificato
            {
                get { return _Modificato; }
                set { _Modificato = value; }
            }

            /// <summary>
            /// Pads or cuts the name to exactly 15 characters: "Mais" gets 11 trailing spaces, and
            /// a 20-character name loses its last 5. With Numero 3 the result starts "03;". A null
            /// Nome throws here.
            /// </summary>
            public String StringaUSB()
            {
                return string.Format("{0:d2};{1}", _Numero, _Nome.PadRight(15).Substring(0, 15));
            }

            /// <summary>
            /// Uses the same 15-character name field, preceded by a fixed "00" and the NCP tag.
            /// AppendLine ends the text with a newline, so several records can be concatenated.
            /// </summary>
            public String ToDDString()
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(string.Format("{0:d2};NCP;{1:d2};{2}", 0, _Numero, _Nome.PadRight(15).Substring(0, 15)));
                return sb.ToString();
            }
        }
        /******************************
        * fine Classe contenitore componente
        * ***************************/



        /******************************
        * Classe contenitore box
        * ***************************/
        [Serializable]
        public class Box
        {
            private string _Nome;
            private int _Numero;
            private Boolean _Modificato;

            public Box()
            {
                _Nome = "none";
                _Numero = 0;
                _Modificato = false;
            }

            public string Nome
            {
                get { return _Nome; }
                set { _Nome = value; }
            }
            public int Numero
            {
                get { return _Numero; }
                set { _Numero = value; }
            }
            public bool Modificato
            {
                get { return _Modificato; }
                set { _Modificato = value; }
            }

            /// <summary>
            /// Builds the same layout as Componente.StringaUSB: a two-digit number, then the name
            /// forced to 15 characters.
            /// </summary>
            public String StringaUSB()
            {
                return string.Format("{0:d2};{1}", _Numero, _Nome.PadRight(15).Substring(0, 15));
            }

            /// <summary>
            /// Differs from Componente.ToDDString only in the NBX tag.
            /// </summary>
            public String ToDDString()
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(string.Format("{0:d2};NBX;{1:d2};{2}", 0, _Numero, _Nome.PadRight(15).Substring(0, 15)));
                return sb.ToString();
            }
        }
        /******************************
         * * fine Classe contenitore box
         * ***************************/



        /******************************
         * Classe contenitore formula
         * ***************************/
        [Serializable]
        public class Formula
        {
            private string _Nome;
            private int _Numero;
            /// <summary>
            /// Sent as the PRC line by the newer text format, and as the Perc argument by
            /// Formula_Write_All. ToDDString turns 0 into 100 and stores it back here.
            /// </summary>
            private int _Ripetizioni;
            private int _Razioni;
            private int _TempoMiscelazione;
            private int _TempoColtelliIn;
            private int _TempoColtelliOut;
            /// <summary>
            /// Sets how many decimal digits DoseFloatToInt keeps. It defaults to 1 and has no
            /// effect when _Razioni is 1.
            /// </summary>
            private int _Decimali;
            private Boolean _UsaTopCut;
            private Boolean _UsaColtelliInTMix;
            public int IdFormula;
            public int IdTramoggia;

            /// <summary>
            /// List order sets the order of the C and S lines and of the writes in
            /// Formula_Write_All. Each entry's own Numero, not its position, names the device slot.
            /// </summary>
            public List<Carico> ListaCarichi;
            public List<Scarico> ListaScarichi;
            private Boolean _Modificato;

            public Formula()
            {
                _Nome = "none";
                _Numero = 0;
                _Ripetizioni = 0;
                _Razioni = 0;
                _TempoMiscelazione = 0;
                ListaCarichi = new List<Carico>();
                ListaScarichi = new List<Scarico>();
                _TempoColtelliIn = 10;
                _TempoColtelliOut = 40;
                _UsaTopCut = false;
                _UsaColtelliInTMix = true;
                _Modificato = false;
                IdTramoggia = 0;
                _Decimali = 1;
            }

            public string Nome
            {
                get { return _Nome; }
                set { _Nome = value; }
            }

            public int Numero
            {
                get { return _Numero; }
                set { _Numero = value; }
            }

            public int Ripetizioni
            {
                get { return _Ripetizioni; }
                set { _Ripetizioni = value; }
            }

            public int Razioni
            {
                get { return _Razioni; }
                set { _Razioni = value; }
            }

            public int NumeroDecimaliRazione
            {
                get { return _Decimali; }
                set { _Decimali = value; }
            }

            public int TempoMiscelazione
            {
                get { return _TempoMiscelazione; }
                set { _TempoMiscelazione = value; }
            }

            public int TempoColtelliIn
            {
                get { return _TempoColtelliIn; }
                set { _TempoColtelliIn = value; }
            }

            public int TempoColtelliOut
            {
                get { return _TempoColtelliOut; }
                set { _TempoColtelliOut = value; }
            }

            public bool UsaTopCut
            {
                get { return _UsaTopCut; }
                set { _UsaTopCut = value; }
            }

            public bool UsaColtelliInTMix
            {
                get { return _UsaColtelliInTMix; }
                set { _UsaColtelliInTMix = value; }
            }

            public bool Modificato
            {
                get { return _Modificato; }
                set { _Modificato = value; }
            }

            /// <summary>
            /// Builds the version-0 layout: CLR, NAM and DAT lines, then one C line per load and
            /// one S line per unload, with no PRC line and no per-load mix time. For formula 5 with
            /// Razioni 12, mix time 300, no top cut, knife times 10 and 40 and knives in mix, the
            /// DAT line is "05;DAT;0012;0300;0;010;040;1".
            /// </summary>
            private String StringaUSB()
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(string.Format("{0:d2};CLR", _Numero));
                sb.AppendLine(string.Format("{0:d2};NAM;{1}", _Numero, _Nome.PadRight(15).Substring(0, 15)));
                sb.AppendLine(string.Format("{0:d2};DAT;{1:d4};{2:d4};{3:d1};{4:d3};{5:d3};{6:d1}", _Numero, _Razioni, _TempoMiscelazione, Convert.ToInt16(_UsaTopCut), _TempoColtelliIn, _TempoColtelliOut, Convert.ToInt16(_UsaColtelliInTMix)));
                foreach (Carico cmp in ListaCarichi)
                {
                    // The tag is "C" plus the load's own two-digit Numero, for example C03,
                    // followed by the name index and the scaled dose padded to five digits.
                    sb.AppendLine(string.Format("{0:d2};C{1:d2};{2:d2};{3:d5};{4:d1}", _Numero, cmp.Numero, cmp.IndiceNome, DoseFloatToInt(cmp.Valore), cmp.OpzioniTopCut));
                }

                foreach (Scarico scr in ListaScarichi)
                {
                    sb.AppendLine(string.Format("{0:d2};S{1:d2};{2:d2};{3:d5}", _Numero, scr.Numero, scr.IndiceNome, scr.Valore));
                }
                return sb.ToString();
            }

            /// <summary>
            /// Multiplies by 10 to the power of _Decimali and rounds. With 1 decimal, 12.34 becomes
            /// 123. With _Razioni equal to 1 the divider is 1, so 12.34 becomes 12. Math.Round
            /// rounds halves to even, so 0.25 with 1 decimal gives 2.
            /// </summary>
            public int DoseFloatToInt(float value)
            {
                int divider = (int)Math.Pow(10, _Decimali);
                if (_Razioni == 1) divider = 1;
                return (int)Math.Round(value * divider);
            }

            /// <summary>
            /// A versioneFormato of 0 gives the StringaUSB layout. Any other value adds a PRC line
            /// and a mix-time field on every load line.
            /// </summary>
            public String ToDDString(int versioneFormato)
            {
                if (versioneFormato == 0) return this.StringaUSB();
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(string.Format("{0:d2};CLR", _Numero));
                sb.AppendLine(string.Format("{0:d2};NAM;{1}", _Numero, _Nome.PadRight(15).Substring(0, 15)));
                sb.AppendLine(string.Format("{0:d2};DAT;{1:d4};{2:d4};{3:d1};{4:d3};{5:d3};{6:d1}", _Numero, _Razioni, _TempoMiscelazione, Convert.ToInt16(_UsaTopCut), _TempoColtelliIn, _TempoColtelliOut, Convert.ToInt16(_UsaColtelliInTMix)));
                // Writes 100 back into the field, so after this call Ripetizioni reads 100. A
                // later Formula_Write_All for this formula then sends 100 as well.
                if (_Ripetizioni == 0) _Ripetizioni = 100;
                sb.AppendLine(string.Format("{0:d2};PRC;{1:d4}", _Numero, _Ripetizioni));

                foreach (Carico cmp in ListaCarichi)
                {
                    // For formula 5, load 3, name index 7, dose 12.34 with 1 decimal and 12
                    // rations, no top cut and mix time 60, the line is "05;C03;07;00123;0;0060".
                    sb.AppendLine(string.Format("{0:d2};C{1:d2};{2:d2};{3:d5};{4:d1};{5:d4}", _Numero, cmp.Numero, cmp.IndiceNome, DoseFloatToInt(cmp.Valore), cmp.OpzioniTopCut, cmp.TempoMiscelazione));
                }

                foreach (Scarico scr in ListaScarichi)
                {
                    sb.AppendLine(string.Format("{0:d2};S{1:d2};{2:d2};{3:d5}", _Numero, scr.Numero, scr.IndiceNome, scr.Valore));
                }

                return sb.ToString();
            }

        }
        /******************************
         * fine Classe contenitore formula
         * ***************************/

        public FeederMixer(DDevice ddevice, int NumeroFormule, int NumeroComponenti, int NumeroCarichi, int NumeroBox, int NumeroScarichi)  
        {
			// Stores the device and the initial sizes as given. Nothing is sent to the device
			// until a method is called.
			_owner=ddevice;
            _NumeroFormule = NumeroFormule;
            _NumeroComponenti = NumeroComponenti;
            _NumeroCarichi = NumeroCarichi;
            _NumeroBox = NumeroBox;
            _NumeroScarichi = NumeroScarichi;
        }

        public int Load_Get_Number()
        {
            return _NumeroCarichi;
        }

        public int Unload_Get_Number()
        {
            return _NumeroScarichi;
        }

        public int Formula_Get_Number()
        {
            return _NumeroFormule;
        }

        /// <summary>
        /// Returns true only when a non-empty, non-"EOF" reply has been split and parsed. Every
        /// other path returns false, though the sizes may still have changed.
        /// </summary>
        public bool Formula_Read_Dimensions()
        {
            string Risposta="";
            try
            {
                Risposta = _owner.InviaRicevi("DD.STAT=9\r", 1);
                Risposta = Risposta.Trim();
                // An "EOF" reply installs the fixed sizes 50, 40, 20, 40 and 20 but still returns
                // false.
                if (Risposta=="EOF")
                {
                    _NumeroFormule = 50;
                    _NumeroComponenti = 40;
                    _NumeroCarichi = 20;
                    _NumeroBox = 40;
                    _NumeroScarichi = 20;
                }
                else
                {
                    if ((Risposta != "") && (Risposta != "ERROR\r\n"))
                    {
                        // A reply such as "10;30;20;30;20" gives 10 formulas, 30 components, 20
                        // loads, 30 boxes and 20 unloads. A reply with fewer than five fields
                        // makes the indexing throw, which leads to the catch.
                        string[] Splitted = Risposta.Split(';');
                        _NumeroFormule = DDevice.StrToIntDef(Splitted[0], 5);
                        _NumeroComponenti = DDevice.StrToIntDef(Splitted[1], 15);
                        _NumeroCarichi = DDevice.StrToIntDef(Splitted[2], 15);
                        _NumeroBox = DDevice.StrToIntDef(Splitted[3], 15);
                        _NumeroScarichi = DDevice.StrToIntDef(Splitted[4], 15);
                        return true;
                    }
                }
            }
            catch
            {
                // An exception from the send or from parsing sets 5 formulas and 15 of everything
                // else. This also overwrites any fields already assigned in the try.
                _NumeroFormule = 5;
                _NumeroComponenti = 15;
                _NumeroCarichi = 15;
                _NumeroBox = 15;
                _NumeroScarichi = 15;
            }
            // An empty reply reaches here with the sizes unchanged.
            return false;
        }


        /// <summary>
        /// Sends FN.S (only when Nome is not empty), then FT.S, Fa.S and FD.S, and stops at the
        /// first reply other than "OK". Commands already accepted stay applied on the device.
        /// </summary>
        public bool Formula_Write_Data(int NumForm, string Nome,int NumAnimali,int TMix, int Perc, bool TopCut, int TC_IN, int TC_OUT, bool CutTMix)
        {
            _owner.DefaultTimeoutRicevi();
            string comando,Risposta;
            if (Nome != "")
            {
                Risposta = _owner.InviaRicevi(String.Format("DD.SYS=FN.S {0:d2} {1}\r", NumForm, Nome), 1);
                if (Risposta.Trim() != "OK") return false;
            }
            comando = String.Format("DD.SYS=FT.S {0:d2} {1}\r", NumForm, TMix);
            Risposta = _owner.InviaRicevi(comando, 1);
            if (Risposta.Trim() != "OK") return false;

            comando = String.Format("DD.SYS=Fa.S {0:d2} {1}\r", NumForm, NumAnimali);
            Risposta = _owner.InviaRicevi(comando, 1);
            if (Risposta.Trim() != "OK") return false;

            // FD.S is sent only when _owner.NumRelSw is at least 200046. Otherwise Perc, the
            // top-cut flag and the knife times are not sent, and the method still returns true.
            if (_owner.NumRelSw >= 200046)
            {
                comando = String.Format("DD.SYS=FD.S {0:d2} {1:d4} {2:d1} {3:d4} {4:d4} {5:d1}\r",
                    NumForm, Perc, Convert.ToInt16(TopCut), TC_IN, TC_OUT, Convert.ToInt16(CutTMix));
                Risposta = _owner.InviaRicevi(comando, 1);
                if (Risposta.Trim() != "OK") return false;
            }
            return true;
        }

        /// <summary>
        /// Always returns true. Nome receives the trimmed reply whatever it says, and TMix and
        /// NumAnimali go through StrToIntDef with 0 as its second argument.
        /// </summary>
        public bool Formula_Read_Data(int NumForm, ref string Nome, ref int NumAnimali, ref int TMix)
        {
            _owner.DefaultTimeoutRicevi();
            string Risposta;
            string comando;

            Risposta = _owner.InviaRicevi(String.Format("DD.SYS=FN.G {0:d2}\r", NumForm), 1);
            Nome = Risposta.Trim();

            comando = String.Format("DD.SYS=FT.G {0:d2}\r", NumForm);
            Risposta = _owner.InviaRicevi(comando, 1);
            TMix = DDevice.StrToIntDef(Risposta, 0);

            comando = String.Format("DD.SYS=Fa.G {0:d2}\r", NumForm);
            Risposta = _owner.InviaRicevi(comando, 1);
            NumAnimali = DDevice.StrToIntDef(Risposta, 0);

            return true;
        }

        /// <summary>
        /// A reply "07;123" sets IndiceNome to 7 and Valore to 12.3. The division by 10 does not
        /// depend on any formula's decimals. Numero, OpzioniTopCut and TempoMiscelazione of cmp are
        /// left untouched.
        /// </summary>
        public bool Formula_Read_Load(int NumForm, int NumCompo,ref FeederMixer.Carico cmp)
        {
            _owner.DefaultTimeoutRicevi();
            string Risposta = _owner.InviaRicevi(String.Format("DD.SYS=FC.G {0:d2} {1:d2}\r", NumForm, NumCompo), 1);
            Risposta = Risposta.Trim();
            // The reply is trimmed, so an error reply reads "ERROR"; a reply without the second
            // field is refused too.
            if ((Risposta != "") && (Risposta != "ERROR") && Risposta.Contains(";"))
            {
                string[] Splitted = Risposta.Split(';');
                cmp.IndiceNome = DDevice.StrToIntDef(Splitted[0],0);
                cmp.Valore = (DDevice.StrToIntDef(Splitted[1],0))/10.0f;
                return true;
                
            }
            return false;
        }

        /// <summary>
        /// Reads the name index and the integer value from the reply and copies them unscaled. A
        /// reply without ';' returns false and leaves scar unchanged.
        /// </summary>
        public bool Formula_Read_Unload(int NumForm, int NumScar, ref FeederMixer.Scarico scar)
        {
            _owner.DefaultTimeoutRicevi();
            string Risposta = _owner.InviaRicevi(String.Format("DD.SYS=FS.G {0:d2} {1:d2}\r", NumForm, NumScar), 1);
            Risposta = Risposta.Trim();
            if ((Risposta != "") && (Risposta != "ERROR") && Risposta.Contains(";"))
            {
                string[] Splitted = Risposta.Split(';');
                scar.IndiceNome = DDevice.StrToIntDef(Splitted[0], 0);
                scar.Valore = DDevice.StrToIntDef(Splitted[1], 0);
                return true;              
            }
            return false;
        }

        /// <summary>
        /// Sends cmp.Valore as it stands, so it must already hold the scaled dose, as
        /// Formula_Write_All arranges. Convert.ToInt32 rounds a .5 to the nearest even integer. For
        /// slot 3 of formula 5 the command reads "DD.SYS=FC.S 05 03 07 00123 0 0060".
        /// </summary>
        public bool Formula_Write_Load(int NumForm, int NumCompo, ref FeederMixer.Carico cmp)
        {
            _owner.DefaultTimeoutRicevi();
            string Risposta = _owner.InviaRicevi(String.Format("DD.SYS=FC.S {0:d2} {1:d2} {2:d2} {3:d5} {4:d1} {5:d4}\r", 
                NumForm,NumCompo,cmp.IndiceNome,Convert.ToInt32(cmp.Valore),cmp.OpzioniTopCut,cmp.TempoMiscelazione), 1);
            if (Risposta.Trim() != "OK") return false;
            return true;
        }

        public bool Formula_Write_Unload(int NumForm, int NumScar, ref FeederMixer.Scarico scar)
        {
            _owner.DefaultTimeoutRicevi();
            // The value uses the {3:d} format, so it carries no zero padding here, unlike the
            // five-digit field of the text records.
            string Risposta = _owner.InviaRicevi(String.Format("DD.SYS=FS.S {0:d2} {1:d2} {2:d2} {3:d}\r",
                NumForm, NumScar, scar.IndiceNome, scar.Valore), 1);
            if (Risposta.Trim() != "OK") return false;
            return true;
        }

        /// <summary>
        /// Sends FX with the two-digit formula number, which Formula_Write_All issues before
        /// writing any data.
        /// </summary>
        public bool Formula_Reset(int NumForm)
        {
            _owner.DefaultTimeoutRicevi();
            string Risposta = _owner.InviaRicevi(String.Format("DD.SYS=FX {0:d2}\r", NumForm), 1);
            if (Risposta.Trim() != "OK") return false;

            return true;
        }
        public bool Formula_Stop()
        {
            _owner.DefaultTimeoutRicevi();
            string Risposta = _owner.InviaRicevi("DD.SYS=STOP\r", 1);
            if (Risposta.Trim() != "OK") return false;

            return true;
        }


        /// <summary>
        /// Writes in the order reset, header data, loads, unloads, each through the matching
        /// single-item method.
        /// </summary>
        public bool Formula_Write_All(FeederMixer.Formula formula)
        {
            bool Risposta;
            // This result is replaced on the next line, so the return value reflects
            // Formula_Write_Data only. Load and unload failures just end their own loop, and loads
            // are still written when the header write failed.
            Risposta = Formula_Reset(formula.Numero);
            Risposta = Formula_Write_Data(formula.Numero, formula.Nome, formula.Razioni, formula.TempoMiscelazione, formula.Ripetizioni,
                    formula.UsaTopCut,formula.TempoColtelliIn,formula.TempoColtelliOut,formula.UsaColtelliInTMix);
            foreach (FeederMixer.Carico cmp in formula.ListaCarichi)
            {
                // A separate Carico receives the scaled dose, so the formula's own entries keep
                // their values in formula units.
                FeederMixer.Carico mycmp = new FeederMixer.Carico();
                mycmp.IndiceNome = cmp.IndiceNome;
                mycmp.Numero = cmp.Numero;
                mycmp.OpzioniTopCut = cmp.OpzioniTopCut;
                mycmp.TempoMiscelazione = cmp.TempoMiscelazione;
                mycmp.Valore = formula.DoseFloatToInt(cmp.Valore);
                if (!Formula_Write_Load(formula.Numero, cmp.Numero, ref mycmp)) break;
            }
            foreach (FeederMixer.Scarico scr in formula.ListaScarichi)
            {
                // Scarico is a class, so myscr refers to the same list entry, which is sent
                // unchanged.
                FeederMixer.Scarico myscr = scr;
                if (!Formula_Write_Unload(formula.Numero, scr.Numero, ref myscr)) break;
            }
            return Risposta;
        }

        public int Component_Get_Number()
        {
            return _NumeroComponenti;
        }

        public bool Component_Skip()
        {
            _owner.DefaultTimeoutRicevi();
            string Risposta = _owner.InviaRicevi("DD.SYS=SKIP\r", 1);
            if (Risposta.Trim() != "OK") return false;
            return true;
        }
        public bool Component_Write_Name(int NumCompo, string Nome)
        {
            _owner.DefaultTimeoutRicevi();
            // The name is sent exactly as given, without the 15-character padding used in the text
            // records.
            string Risposta = _owner.InviaRicevi(String.Format("DD.SYS=CN.S {0:d2} {1}\r", NumCompo, Nome), 1);
            if (Risposta.Trim() != "OK") return false;
            return true;
        }

        /// <summary>
        /// Returns the trimmed reply without checking it, so an error reply comes back as the name.
        /// </summary>
        public string Component_Read_Name(int NumCompo)
        {
            string Risposta;
            _owner.DefaultTimeoutRicevi();
            Risposta = _owner.InviaRicevi(String.Format("DD.SYS=CN.G {0:d2}\r", NumCompo), 1);
            Risposta = Risposta.Trim();
            return Risposta;
        }

        public int Box_Get_Number()
        {
            return _NumeroBox;
        }

        public bool Box_Write_Name(int NumBox, string Nome)
        {
            _owner.DefaultTimeoutRicevi();
            // The name is sent exactly as given, and only an "OK" reply counts as success.
            string Risposta = _owner.InviaRicevi(String.Format("DD.SYS=SN.S {0:d2} {1}\r", NumBox, Nome), 1);
            if (Risposta.Trim() != "OK") return false;
            return true;
        }

        public string Box_Read_Name(int NumBox)
        {
            string Risposta;
            _owner.DefaultTimeoutRicevi();
            Risposta = _owner.InviaRicevi(String.Format("DD.SYS=SN.G {0:d2}\r", NumBox), 1);
            Risposta = Risposta.Trim();
            return Risposta;
        }

        /// <summary>
        /// Opens fileName for appending and sends REP. It then sends a bare carriage return for
        /// each following line until a reply trims to "EOF" or to empty. Each line is written
        /// trimmed, and an empty first reply still returns true.
        /// </summary>
        public bool WorkReport_Read(string fileName)
        {
            string Risposta;
            _owner.DefaultTimeoutRicevi();
            System.IO.StreamWriter sw = null;
            try {
                sw = new System.IO.StreamWriter(fileName, true);
                Risposta = _owner.InviaRicevi("DD.SYS=REP\r", 1);
                Risposta = Risposta.Trim();
                while ((Risposta != "EOF") && (Risposta != ""))
                {
                    sw.WriteLine(Risposta);                    
                    Risposta = _owner.InviaRicevi("\r", 1);
                    Risposta = Risposta.Trim();
                }
                sw.Close();
                return true;
            }
            catch
            {
                // The lines already read are written out and the file released.
                if (sw != null) sw.Close();
                return false;
            }
        }


         //Restituisce oggetto dispositivo
        public DDevice GetDDevice()
        {
            return _owner;
        }    
    }
}
