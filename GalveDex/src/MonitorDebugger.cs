/*
 * Builds and maintains a watch list of RAM variables for a device debugger.
 * AnalizzaFileMapFujitsu16Bit first reloads the user's saved variable definitions from XML. It
 * then scans a linker map file into ListaVar, copying type and size from matching saved entries
 * and writing the map address back into them. LeggiVariabile and ScriviVariabile move raw hex text
 * between a Variabile and the DDevice, and Variabile turns that hex into a character view and a
 * numeric value for its declared type. ListaVarUser feeds the UI controls and is persisted with
 * SaveListaUserToFile.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using ZedGraph;

namespace GalveDex
{
    // esempio di implementazione Debugger a monitor di Variabili di Stato
    public class MonitorDebugger
    {
        private DDevice ddevice;
        /// <summary>
        /// ListaVar holds the symbols from the last map scan. ListaVarUser holds the variables the
        /// user chose, and LoadListaUserFromFile replaces it with a new list object, so a reference
        /// kept across a reload goes stale.
        /// </summary>
        public List<Variabile> ListaVar;
        public List<Variabile> ListaVarUser;
        private string FileNameUser;
        private string FileNameMap;

        public MonitorDebugger(DDevice dd, string fileNameMap, string filenameUser)
        {
            ListaVar = new List<Variabile>();
            ListaVarUser = new List<Variabile>();
            ddevice = dd;
            FileNameUser = filenameUser;
            FileNameMap = fileNameMap;
        }

        private static Predicate<Variabile> BySymbol(string symbol)
        {
            // Uses string ==, so the match is exact and case-sensitive.
            return o =>
            {
                return o.Simbolo == symbol;
            };
        }

        public bool AnalizzaFileMapFujitsu16Bit(String filename)
        {
            // Stores the path, so later parameterless calls rescan the same file.
            FileNameMap = filename;
            return AnalizzaFileMapFujitsu16Bit();
        }
        // analizza il file e carica nella lista delle variabili solo quelle in ram con indirizzo che inizia con 00
        // e non inizianti con _ (underscore)
        public bool AnalizzaFileMapFujitsu16Bit()
        {
            bool ret = true;
            string rec, ssym, saddres;
            StreamReader SR = null;
            try
            {
                // The reader is opened before anything is cleared, so a missing map file returns
                // false with both lists untouched.
                SR = new StreamReader(FileNameMap);
                ListaVar.Clear();
                // The user list is loaded before the scan so that the address back-fill below
                // lands on the objects now in ListaVarUser. Its own errors go to a message box,
                // leave the previous list in place and do not stop the scan.
                LoadListaUserFromFile(FileNameUser);

                while (!SR.EndOfStream)
                {
                    rec = SR.ReadLine();
                    // A line shorter than 36 characters cannot reach the symbol column at 35. This
                    // guard also keeps the fixed Substring offsets below in range.
                    if (rec.Length < 36) continue;

                    // The expected layout has a blank first column, the text "(ABS)" at columns 9
                    // to 13, the address at columns 3 to 8 and the symbol from column 35 to the
                    // end.
                    if ((rec[0] == ' ') && (rec.Substring(9, 5) == "(ABS)"))  // trovata linea formato state file ABS
                    {
                        ssym = rec.Substring(35, rec.Length - 35); //simbolo variabile
                        ssym = ssym.Trim();
                        saddres = rec.Substring(3, 6); // indirizzo in RAM
                        saddres = saddres.Trim();

                        // A symbol that is empty after trimming, or an address shorter than two
                        // characters, throws here. The catch below then ends the scan and returns
                        // false, and ListaVar keeps the entries added so far.
                        if ((ssym[0] != '_') && (saddres.Substring(0, 2) == "00"))
                        {
                            Variabile var = new Variabile();
                            var.Simbolo = ssym;
                            var.IndirizzoStr = saddres;
                            // tipo di default
                            var.Tipo = Variabile.TypeVar.Byte;
                            // trova il simbolo nella lista caricata da file XML
                            Variabile vardef = ListaVarUser.Find(BySymbol(var.Simbolo));
                            if (vardef != null)
                            {
                                var.Tipo = vardef.Tipo;
                                // Size is copied after Tipo because the Tipo setter resets Size
                                // when the type changes. For example, a saved String entry with
                                // Size 20 first gets 15 from Tipo, and this line restores 20.
                                var.Size = vardef.Size;
                                // Keeps the saved entry's address in step with the current map, so
                                // it follows the symbol if the map moves it.
                                vardef.IndirizzoStr = var.IndirizzoStr;
                            }
                            ListaVar.Add(var);
                        }
                    }
                }

                SR.Close();
            }
            catch
            {
                ret = false;
            }
            finally
            {
                if (SR != null) SR.Close();
            }

            return ret;
        }

        public bool LeggiVariabile(Variabile var)
        {
            // Asks the device for Size bytes at the text address and receives hex text. An empty
            // reply is treated as failure below.
            string sval = ddevice.Get(var.IndirizzoStr, var.Size);
            var.ValHex = sval;
            // Runs even on an empty reply. The conversion of zero bytes then throws inside
            // AggiornaDaHex and is swallowed, so Valore keeps its previous value.
            var.AggiornaDaHex();

            if (sval != "") return true;
            else return false;
        }

        public bool ScriviVariabile(Variabile var)
        {
            // ValHex must already hold the bytes to write, for example from AggiornaDaDouble; this
            // call only refreshes ValAscii and Valore. Set takes the value before the address, the
            // reverse of Get.
            var.AggiornaDaHex();
            return ddevice.Set(var.ValHex, var.IndirizzoStr);
        }

        public void CaricaControlli(Control.ControlCollection cc)
        {
            // Existing controls are removed first. Each user variable then gets one control, which
            // is added to the collection before Read is called on it.
            cc.Clear();
            foreach (Variabile var in ListaVarUser)
            {
                UserControlVarDbg nuova = new UserControlVarDbg(this, var);
                cc.Add(nuova);
                nuova.Read();
            }
        }
        public void AggiungiVarUser(Variabile var)
        {
            ListaVarUser.Add(var);
        }
        public void TogliVarUser(Variabile var)
        {
            ListaVarUser.Remove(var);
        }
        public bool CaricaBindingSource(BindingSource bs)
        {
            // Appends without clearing the binding source, so repeated calls add each entry again.
            // ResetBindings(false) refreshes the bound items but not the schema, and the method
            // returns true in every case.
            foreach (Variabile var in ListaVar)
            {
                bs.Add(var);
            }
            bs.ResetBindings(false);

            return true;
        }
        public void SalvaListaAggiornata()
        {
            SaveListaUserToFile(FileNameUser);
        }
        public void SaveListaUserToFile(string fileName)
        {
            try
            {
                // svuota campi non serializzabili
                foreach (Variabile var in ListaVarUser)
                {
                    var.ValAscii = "";
                }
                // Serializza lista su file xml
                XmlSerializer SerializerObj = new XmlSerializer(ListaVarUser.GetType());
                TextWriter WriteFileStream = new StreamWriter(fileName);
                SerializerObj.Serialize(WriteFileStream, ListaVarUser);
                WriteFileStream.Close();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        public void LoadListaUserFromFile(string fileName)
        {
            try
            {
                XmlSerializer DeSerializerObj = new XmlSerializer(ListaVarUser.GetType());
                using (TextReader ReadFileStream = new StreamReader(fileName))
                    ListaVarUser = (List<Variabile>)DeSerializerObj.Deserialize(ReadFileStream);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }

        }

        public void AggiornaListaPerIndirizzo()
        {
            // Compares the addresses as text, which matches numeric order only for hex strings of
            // equal width and letter case, for example "0012A0" before "001300". List.Sort is not
            // stable, so equal keys may swap places.
            ListaVar.Sort((p1, p2) => p1.IndirizzoStr.CompareTo(p2.IndirizzoStr));
        }
        public void AggiornaListaPerNome()
        {
            ListaVar.Sort((p1, p2) => p1.Simbolo.CompareTo(p2.Simbolo));
        }

        /// <summary>
        /// XmlSerializer persists this class through its public read/write properties and needs the
        /// parameterless constructor.
        /// </summary>
        [Serializable]
        public class Variabile
        {
            private string _Simbolo;
            private string _IndirizzoStr;
            private double _Valore;
            private string _ValHex;
            private string _ValDec;
            private string _ValAscii;
            private int _Indirizzo;
            private int _Size;
            private TypeVar _Tipo;
            private bool _Modificato;

            public Variabile()
            {
                _Simbolo = "none";
                _IndirizzoStr = "";
                _ValHex = "";
                _ValDec = "";
                _ValAscii = "";
                _Valore = 0;
                _Modificato = false;
                // A Size of 1 matches the default Byte type.
                _Size = 1;
                _Tipo = TypeVar.Byte;
            }

            //proprieta
            public string Simbolo
            {
                get { return _Simbolo; }
                set { _Simbolo = value; }
            }
            public string IndirizzoStr
            {
                get { return _IndirizzoStr; }
                set { _IndirizzoStr = value; }
            }

            public double Valore
            {
                get { return _Valore; }
                set
                {
                    // Setting the property marks the variable as modified. AggiornaDaHex writes
                    // _Valore directly, so values read from the device do not set the flag.
                    _Valore = value;
                    _Modificato = true;
                }
            }

            public string ValDec
            {
                get { return _ValDec; }
                set { _ValDec = value; }
            }

            public string ValHex
            {
                get { return _ValHex; }
                set { _ValHex = value; }
            }

            public string ValAscii
            {
                get { return _ValAscii; }
                set { _ValAscii = value; }
            }

            public enum TypeVar
            {
                Byte, Int, UInt, Long, ULong, Float, Double, String, Struct
            }

            public TypeVar Tipo
            {
                get { return _Tipo; }
                set
                {
                    // Size is recomputed only on a real type change, so assigning the same type
                    // keeps a custom Size. Any code that sets both Tipo and Size must set Size
                    // last.
                    if (_Tipo != value)
                    {
                        switch (value)
                        {
                            case TypeVar.Byte: _Size = 1; break;
                            case TypeVar.Int: _Size = 2; break;
                            case TypeVar.UInt: _Size = 2; break;
                            case TypeVar.Long: _Size = 4; break;
                            case TypeVar.ULong: _Size = 4; break;
                            case TypeVar.Float: _Size = 4; break;
                            case TypeVar.Double: _Size = 8; break;
                            case TypeVar.String: _Size = 15; break;
                            case TypeVar.Struct: _Size = 4; break;
                        }
                    }
                    _Tipo = value;
                }
            }
            public int Size
            {
                get { return _Size; }
                set { _Size = value; }
            }

            // aggiorna valori rappresentazioni secono stringa HEX
            // calcolata con il valore

            public void AggiornaDaDouble()
            {
                byte[] brec;

                // Casts the value to the chosen width and takes its bytes in host order. For
                // example, Int with 300 gives Int16 0x012C, which on a little-endian host becomes
                // bytes 2C 01 and ValHex "2C01".
                switch (_Tipo)
                {
                    case TypeVar.Byte: brec = new byte[1]; brec[0] = (byte)_Valore; _ValHex = ByteArrayToHex(brec); break;
                    case TypeVar.Int: brec = System.BitConverter.GetBytes((Int16)_Valore); _ValHex = ByteArrayToHex(brec); break;
                    case TypeVar.UInt: brec = System.BitConverter.GetBytes((UInt16)_Valore); _ValHex = ByteArrayToHex(brec); break;
                    case TypeVar.Long: brec = System.BitConverter.GetBytes((Int32)_Valore); _ValHex = ByteArrayToHex(brec); break;
                    case TypeVar.ULong: brec = System.BitConverter.GetBytes((UInt32)_Valore); _ValHex = ByteArrayToHex(brec); break;
                    case TypeVar.Float: brec = System.BitConverter.GetBytes((Single)_Valore); _ValHex = ByteArrayToHex(brec); break;
                    case TypeVar.Double: brec = System.BitConverter.GetBytes((Double)_Valore); _ValHex = ByteArrayToHex(brec); break;
                    // String and Struct have no numeric form, so ValHex is left as it is.
                    case TypeVar.String: break;
                    case TypeVar.Struct: break;
                }
            }

            public void AggiornaDaHex()
            {
                string recs = "";

                for (int i = 0; i < ValHex.Length; i += 2)
                    recs += ((char)(DDevice.HexToIntDef(ValHex.Substring(i, 2), 0)));


                _ValAscii = recs;

                try
                {
                    // Conversion errors are swallowed, so Valore keeps its previous value.
                    _Valore = HexToType();
                }
                catch { }
            }


            string ByteArrayToHex(byte[] buf)
            {
                string rs = "";
                for (int i = 0; i < buf.Length; i++)
                    rs += buf[i].ToString("X2");     // "X" format: "A0 CC" hex   "X2" 2 digits "05"

                return rs;
            }

            // Converte i valori di ValAscii (da Hex) nel tipo di dato scelto
            private double HexToType()
            {
                int count = _ValAscii.Length;
                byte[] brec = new byte[count];
                double ddata = 0;

                for (int i = 0; i < count; i++)
                {
                    // On a big-endian host the bytes are reversed, so the byte string is always
                    // read as little-endian whatever the host.
                    if (BitConverter.IsLittleEndian)
                    {
                        brec[i] = (byte)_ValAscii[i];
                    }
                    else
                        brec[count - 1 - i] = (byte)_ValAscii[i];
                }

                // BitConverter reads from offset 0 and needs at least the type's width. Fewer
                // bytes throw, for example Long with only 2 bytes, and extra bytes are ignored.
                switch (_Tipo)
                {
                    case TypeVar.Byte:
                        byte receiveddatabyte;
                        receiveddatabyte = brec[0];
                        ddata = receiveddatabyte;
                        break;

                    case TypeVar.Int:
                        Int16 iSigned = BitConverter.ToInt16(brec, 0);
                        ddata = iSigned;
                        break;
                    case TypeVar.UInt:
                        UInt16 receivedDataUnsInt16;
                        receivedDataUnsInt16 = BitConverter.ToUInt16(brec, 0);
                        ddata = receivedDataUnsInt16;
                        break;
                    case TypeVar.Long:
                        Int32 receivedInt32Data;
                        receivedInt32Data = BitConverter.ToInt32(brec, 0);
                        ddata = receivedInt32Data;
                        break;
                    case TypeVar.ULong:
                        UInt32 receivedDatauint;
                        receivedDatauint = BitConverter.ToUInt32(brec, 0);
                        ddata = receivedDatauint;
                        break;
                    case TypeVar.Float:
                        float receivedDatafloat;
                        receivedDatafloat = BitConverter.ToSingle(brec, 0);
                        ddata = receivedDatafloat;                        
                        break;
                    case TypeVar.Double:
                        double receivedDatadouble;
                        receivedDatadouble = BitConverter.ToDouble(brec, 0) ;
                        ddata = receivedDatadouble;
                        break;
                    // String and Struct yield 0 because they have no numeric value.
                    case TypeVar.String: ddata = 0; break;
                    case TypeVar.Struct: ddata = 0; break;
                }
                return ddata;
            }
        }
    }
}
