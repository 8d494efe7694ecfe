/*
 * Talks to a tank device over a serial link inherited from WBox. It sends text commands, mostly in
 * the "DD.SYS=" form, and parses the trimmed replies. Init sets the channel count from the device
 * type string and gives channels the silo ids 1 to 4. The Leggi methods read per-channel MIN, MAX
 * and CAP values and the STH value, and the Scrivi methods write them back, succeeding only on an
 * "OK" reply. Channel numbers passed in are zero-based and become one-based inside the commands.
 * LeggiPrimoRecord reads the first stored record as one RecordTank per channel in the reply, and
 * CancellaPrimoRecord deletes that record.
 */
using System;
using System.IO.Ports;
using System.Collections.Generic;

namespace GalveDex
{
    public class TANK : WBox
    {
        /// <summary>
        /// Stays 1 unless Init finds a "Tank 2", "Tank 3" or "Tank 4" type prefix.
        /// </summary>
        public int NumCanali;
        /// <summary>
        /// Indexed by zero-based channel; LeggiPrimoRecord copies entry i into the record for
        /// channel i+1.
        /// </summary>
        public int[] IdSilo;

        /// <summary>
        /// Holds one channel's values at one timestamp; LeggiPrimoRecord fills NumCanale one-based,
        /// from 1 to 4.
        /// </summary>
        public class RecordTank
        {
            public int NumCanale;
            public int IdSilo;
            public int IdGruppo;
            public DateTime DataOra;
            public double Peso;
            public double Consumo;
            public double Carico;
            public int Litri = 0;
        }

        public TANK() { Init(); }
        /// <summary>
        /// Sets the port before Init runs, so any device query Init makes comes after the port is
        /// in place.
        /// </summary>
        public TANK(SerialPort sp) { SerialPort = sp; Init(); }

        /// <summary>
        /// Resets the defaults first, so the channel count stays 1 when there is no stream or the
        /// type string does not match.
        /// </summary>
        public void Init()
        {
            NumCanali = 1;
            IdSilo = new int[4];
            IdSilo[0] = 1;
            IdSilo[1] = 2;
            IdSilo[2] = 3;
            IdSilo[3] = 4;
            if (ddStream != null)
            {
                LeggiVersioneHwSw();
                // The first six characters of the trimmed type string (padded when shorter); any
                // prefix other than the three listed keeps one channel.
                String S = SysTypeStr.Trim().PadRight(6).Substring(0, 6);
                if (S == "Tank 2") NumCanali = 2;
                if (S == "Tank 3") NumCanali = 3;
                if (S == "Tank 4") NumCanali = 4;
            }

        }

        /// <summary>
        /// An empty or "ERROR" reply returns false and leaves Minimo untouched. Any other reply
        /// returns true even if it is not numeric, in which case Minimo becomes 0. Channel 0 sends
        /// "DD.SYS=MIN1\r".
        /// </summary>
        public bool LeggiMinimo(int NumCanale, ref double Minimo)
        {
            DefaultTimeoutRicevi();
            String S = InviaRicevi(String.Format("DD.SYS=MIN{0}\r", NumCanale + 1), 1);
            S = S.Trim();

            if ((S != "") && (S != "ERROR"))
            {
                Minimo = DDevice.StrToDoubleDef(S, 0);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Uses the same pattern as LeggiMinimo with MAX; for example channel 2 sends
        /// "DD.SYS=MAX3\r".
        /// </summary>
        public bool LeggiMassimo(int NumCanale, ref double Massimo)
        {
            DefaultTimeoutRicevi();
            String S = InviaRicevi(String.Format("DD.SYS=MAX{0}\r", NumCanale + 1), 1);
            S = S.Trim();

            if ((S != "") && (S != "ERROR"))
            {
                Massimo = DDevice.StrToDoubleDef(S, 0);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Uses the same pattern with CAP, so a non-numeric reply still succeeds and gives Portata
        /// 0.
        /// </summary>
        public bool LeggiPortata(int NumCanale, ref double Portata)
        {
            DefaultTimeoutRicevi();
            String S = InviaRicevi(String.Format("DD.SYS=CAP{0}\r", NumCanale + 1), 1);
            S = S.Trim();

            if ((S != "") && (S != "ERROR"))
            {
                Portata = DDevice.StrToDoubleDef(S, 0);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Not per channel; the reply is parsed as an integer, with 0 when it cannot be parsed.
        /// </summary>
        public bool LeggiOrarioMemorizzazione(ref int Orario)
        {
            DefaultTimeoutRicevi();
            String S = InviaRicevi("DD.SYS=STH\r", 1);
            S = S.Trim();

            if ((S != "") && (S != "ERROR"))
            {
                Orario = DDevice.StrToIntDef(S, 0);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Succeeds only on an exact "OK" after trimming. String.Format formats Minimo with the
        /// current culture, so 2.5 is sent as "2,5" under a culture that uses a decimal comma.
        /// </summary>
        public bool ScriviMinimo(int NumCanale, double Minimo)
        {
            DefaultTimeoutRicevi();
            String S = InviaRicevi(String.Format("DD.SYS=MIN{0}={1}\r", NumCanale + 1, Minimo), 1);
            S = S.Trim();

            if (S == "OK")
            {
                Minimo = DDevice.StrToDoubleDef(S, 0);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Channel 0 with value 10 sends "DD.SYS=MAX1=10\r"; any reply other than "OK" gives false.
        /// </summary>
        public bool ScriviMassimo(int NumCanale, double Massimo)
        {
            DefaultTimeoutRicevi();
            String S = InviaRicevi(String.Format("DD.SYS=MAX{0}={1}\r", NumCanale + 1, Massimo), 1);
            S = S.Trim();

            if (S == "OK")
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Writes CAP for the channel, using the same culture-dependent number formatting as
        /// ScriviMinimo.
        /// </summary>
        public bool ScriviPortata(int NumCanale, double Portata)
        {
            DefaultTimeoutRicevi();
            String S = InviaRicevi(String.Format("DD.SYS=CAP{0}={1}\r", NumCanale + 1, Portata), 1);
            S = S.Trim();

            if (S == "OK")
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Writes the STH value as an integer, needing "OK" back.
        /// </summary>
        public bool ScriviOrarioMemorizzazione(int Orario)
        {
            DefaultTimeoutRicevi();
            String S = InviaRicevi(String.Format("DD.SYS=STH={0}\r", Orario), 1);
            S = S.Trim();

            if (S == "OK")
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Sends "OGGI" plus the one-based channel, without the DD.SYS prefix. It splits the reply
        /// on ';' and reads fields 0, 1 and 2 as peso, consumo and carico.
        /// </summary>
        public bool LeggiDatiOggi(int NumCanale, ref double peso, ref double consumo, ref double carico)
        {
            String S = "";
            String[] SS;
            bool Result = false;

            S = InviaRicevi(String.Format("OGGI{0}\r", NumCanale + 1), 1);
            S = S.Trim();

            if ((S != "") && (S != "ERROR"))
            {
                SS = S.Split(';');
                peso = DDevice.StrToDoubleDef(SS[0], 0);
                consumo = DDevice.StrToDoubleDef(SS[1], 0);
                carico = DDevice.StrToDoubleDef(SS[2], 0);
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// Returns false for an empty reply, an "EOF" reply, or a reply too short for the first
        /// channel. On success the list holds one record per complete triplet of values, all
        /// sharing one timestamp.
        /// </summary>
        public bool LeggiPrimoRecord(List<RecordTank> Lista)
        {
            String S = "";
            String[] SS;
            bool Result = false;
            // Fallback timestamp: if the date field fails to parse, every record gets the current
            // time.
            DateTime D = DateTime.Now;

            DefaultTimeoutRicevi();

            // Cleared up front so that a failed read leaves the list empty.
            Lista.Clear();
            S = InviaRicevi("DD.SYS=GFR\r", 1);
            S = S.Trim();

            if ((S != "") && (S != "EOF"))
            {
                SS = S.Split(';');
                int dimSS = SS.GetLength(0);

                try
                {
                    // Field 0 is read by fixed positions: day from 0 to 1, month 3 to 4, year 6 to
                    // 7, hour 9 to 10, minute 12 to 13. The separator characters are not checked.
                    short g = Convert.ToInt16(SS[0].Substring(0, 2));
                    short m = Convert.ToInt16(SS[0].Substring(3, 2));
                    short a = Convert.ToInt16(SS[0].Substring(6, 2));
                    // A two-digit year has 2000 added to it.
                    if (a < 100) a += 2000;
                    short h = Convert.ToInt16(SS[0].Substring(9, 2)); ;
                    short n = Convert.ToInt16(SS[0].Substring(12, 2)); ;
                    // Seconds are always 0, since the field carries none.
                    short s = 0;
                    D = new DateTime(a, m, g, h, n, s);
                }
                catch { }

                try
                {
                    RecordTank R = new RecordTank();
                    R.DataOra = D;
                    R.NumCanale = 1;
                    R.IdSilo = IdSilo[0];
                    // With fewer than four fields this throws before Add, so the list stays empty
                    // and Result stays false.
                    R.Peso = DDevice.StrToDoubleDef(SS[1], 0);
                    R.Consumo = DDevice.StrToDoubleDef(SS[2], 0);
                    R.Carico = DDevice.StrToDoubleDef(SS[3], 0);
                    int index = 4;
                    Lista.Add(R);

                    // Each extra channel needs three more fields: 7 fields give two records, 10
                    // give three, 13 give four. With 9 fields only two records are made, because
                    // the third triplet is incomplete.
                    if (dimSS >= 7)
                    {
                        R = new RecordTank();
                        R.DataOra = D;
                        R.NumCanale = 2;
                        R.IdSilo = IdSilo[1];
                        R.Peso = DDevice.StrToDoubleDef(SS[4], 0);
                        R.Consumo = DDevice.StrToDoubleDef(SS[5], 0);
                        R.Carico = DDevice.StrToDoubleDef(SS[6], 0);
                        Lista.Add(R);
                        index = 7;
                    }

                    if (dimSS >= 10)
                    {
                        R = new RecordTank();
                        R.DataOra = D;
                        R.NumCanale = 3;
                        R.IdSilo = IdSilo[2];
                        R.Peso = DDevice.StrToDoubleDef(SS[7], 0);
                        R.Consumo = DDevice.StrToDoubleDef(SS[8], 0);
                        R.Carico = DDevice.StrToDoubleDef(SS[9], 0);
                        Lista.Add(R);
                        index = 10;
                    }

                    if (dimSS >= 13)
                    {
                        R = new RecordTank();
                        R.DataOra = D;
                        R.NumCanale = 4;
                        R.IdSilo = IdSilo[3];
                        R.Peso = DDevice.StrToDoubleDef(SS[10], 0);
                        R.Consumo = DDevice.StrToDoubleDef(SS[11], 0);
                        R.Carico = DDevice.StrToDoubleDef(SS[12], 0);
                        Lista.Add(R);
                        index = 13;
                    }

                    Result = true;
                }
                catch { }
            }
            return Result;
        }

        /// <summary>
        /// Deletes the device's first stored record; returns true only on "OK".
        /// </summary>
        public bool CancellaPrimoRecord()
        {
            DefaultTimeoutRicevi();
            String S = InviaRicevi("DD.SYS=CFR\r", 1);
            S = S.Trim();

            if (S == "OK")
            {
                return true;
            }
            else return false;
        }
    }
}
