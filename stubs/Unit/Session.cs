// Part of the unit stand-in (stubs/Unit), which stands in for the unit (weighing terminal, mixer
// indicator, ECU or hub): one connection's byte stream (TCP, or the ISOBUS byte stream). It cuts the
// requests at CR (a LF after it is no request), drops the STX hh ETX address prefix, lets the unit
// answer each, and runs the modes that read raw bytes: the Icon image upload, XModem (firmware and
// file download to the unit, file upload from it) and the dotted-tab debug framing.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace UnitStandIn
{
    /// <summary>Answers the unit's text protocol on one byte stream (TCP, or the ISOBUS byte stream).</summary>
    public class Session
    {
        const int SOH = 0x01, EOT = 0x04, ACK = 0x06, NAK = 0x15, CAN = 0x18, TAB = 0x09;
        const int Chiuso = -1, Scaduto = -2;

        readonly Unit unit;
        readonly Stream stream;
        readonly BlockingCollection<int> ingresso = new BlockingCollection<int>();
        bool chiuso;

        public Session(Unit unit, Stream stream)
        {
            this.unit = unit;
            this.stream = stream;
        }

        /// <summary>Reads requests and answers them until the stream ends.</summary>
        public void Run()
        {
            new Thread(Pompa) { IsBackground = true }.Start();
            var riga = new StringBuilder();
            int b;
            while ((b = Leggi(Timeout.Infinite)) != Chiuso)
            {
                if (b == '\r' || (b == '\n' && riga.Length > 0))
                {
                    Esegui(riga.ToString());
                    riga.Clear();
                }
                else if (b != '\n' && b != 0) riga.Append((char)b);
            }
        }

        void Pompa()
        {
            var buf = new byte[512];
            try
            {
                int n;
                while ((n = stream.Read(buf, 0, buf.Length)) > 0)
                    for (int i = 0; i < n; i++) ingresso.Add(buf[i]);
            }
            catch (Exception) { }
            ingresso.Add(Chiuso);
        }

        /// <summary>The next byte, Scaduto after ms milliseconds, Chiuso once the stream has ended.</summary>
        int Leggi(int ms)
        {
            int b;
            if (chiuso) return Chiuso;
            if (!ingresso.TryTake(out b, ms)) return Scaduto;
            chiuso = b == Chiuso;
            return b;
        }

        void Scrivi(string s)
        {
            Scrivi(s.Select(c => (byte)c).ToArray());
        }

        void Scrivi(params byte[] b)
        {
            try
            {
                stream.Write(b, 0, b.Length);
                stream.Flush();
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }

        void Esegui(string riga)
        {
            if (riga.Length >= 4 && riga[0] == '\x02' && riga[3] == '\x03') riga = riga.Substring(4);
            string arg;
            string[] t;
            switch (Unit.Parola(riga, out arg))
            {
                case "DD.SCRPASTE":
                    var img = new List<byte>();
                    for (int b = 0; img.Count < 1920 && (b = Leggi(3000)) >= 0; ) img.Add((byte)b);
                    lock (unit) unit.Incolla(img.ToArray());
                    return;
                case "DD.PROG":
                    if (arg.Trim() != "9573") break;
                    byte[] fw = RiceviXModem();
                    lock (unit) if (fw != null) { unit.Firmware = fw; unit.Evento(8); }
                    return;
                case "DD.DWLOAD":
                    t = arg.Split(' ');
                    int f, lunghezza;
                    if (t.Length < 4 || !int.TryParse(t[0], out f) || f < 0 || f >= unit.Files.Count) break;
                    lunghezza = Convert.ToInt32(t[3], 16);
                    byte[] dati = RiceviXModem();
                    lock (unit)
                        if (dati != null)
                        {
                            FileSlot s = unit.Files[f];
                            s.Dati = dati.Take(lunghezza).ToArray();
                            s.Used = 0xAA;
                            s.Media = Convert.ToInt32(t[1], 16);
                            unit.Evento(9);
                        }
                    return;
                case "DD.UPLOAD":
                    t = arg.Split(' ');
                    if (t.Length < 3) break;
                    int media = Convert.ToInt32(t[0], 16), inizio = Convert.ToInt32(t[1], 16), n = Convert.ToInt32(t[2], 16);
                    byte[] uscita;
                    lock (unit)
                    {
                        FileSlot s = unit.Files.FirstOrDefault(x => x.Media == media && x.Start == inizio);
                        uscita = (s == null ? new byte[0] : s.Dati).Concat(Enumerable.Repeat((byte)0xFF, n)).Take(n).ToArray();
                    }
                    InviaXModem(uscita);
                    return;
                case "DD.DBGOPEN":
                    Scrivi("OK\r\n");
                    PuntoTab();
                    return;
            }
            Scrivi(Risposta(riga));
        }

        string Risposta(string riga)
        {
            lock (unit)
            {
                try
                {
                    return unit.Esegui(riga);
                }
                catch (Exception)
                {
                    return "ERROR\r\n";
                }
            }
        }

        /// <summary>XModem receiver in CRC mode (16-bit CRC): 'C' every 3 s until the first block, then NAK; ACK each block and the EOT.</summary>
        byte[] RiceviXModem()
        {
            var dati = new List<byte>();
            int atteso = 1, attese = 0;
            while (true)
            {
                int b = Leggi(3000);
                if (b == Chiuso || b == CAN) return null;
                if (b == Scaduto)
                {
                    if (++attese > 20) return null;
                    Scrivi(atteso == 1 ? (byte)'C' : (byte)NAK);
                    continue;
                }
                if (b == EOT)
                {
                    Scrivi(ACK);
                    return dati.ToArray();
                }
                if (b != SOH) continue;
                var blocco = new int[132];
                int i = 0;
                while (i < blocco.Length && (blocco[i] = Leggi(1000)) >= 0) i++;
                if (i < blocco.Length || blocco[0] + blocco[1] != 255 || Crc16(blocco.Skip(2).Take(128)) != (blocco[130] << 8 | blocco[131]))
                {
                    Scrivi(NAK);
                    continue;
                }
                if (blocco[0] == atteso % 256)
                {
                    dati.AddRange(blocco.Skip(2).Take(128).Select(x => (byte)x));
                    atteso++;
                }
                attese = 0;
                Scrivi(ACK);
            }
        }

        /// <summary>XModem sender: waits for the receiver's NAK, sends 128-byte blocks with the 8-bit checksum, then EOT.</summary>
        void InviaXModem(byte[] dati)
        {
            int b;
            while ((b = Leggi(15000)) >= 0 && b != NAK) { }
            if (b != NAK) return;
            for (int blocco = 0, tentativi = 0; blocco * 128 < dati.Length; )
            {
                byte[] d = dati.Skip(blocco * 128).Concat(Enumerable.Repeat((byte)0x1A, 128)).Take(128).ToArray();
                Scrivi(new[] { (byte)SOH, (byte)(blocco + 1), (byte)~(blocco + 1) }.Concat(d).Concat(new[] { (byte)d.Sum(x => x) }).ToArray());
                b = Leggi(5000);
                if (b == ACK) { blocco++; tentativi = 0; }
                else if (b == Chiuso || b == CAN || ++tentativi > 10) return;
            }
            Scrivi(EOT);
            Leggi(5000);
        }

        /// <summary>
        /// The dotted-tab framing opened by DD.DBGOPEN: a frame is '.', the payload, a check digit and
        /// TAB; the unit echoes it, then answers the payload's reply, its check digit and CR. "..." ends it.
        /// </summary>
        void PuntoTab()
        {
            while (true)
            {
                int b = Leggi(Timeout.Infinite);
                if (b == Chiuso) return;
                if (b != '.') continue;
                var frame = new List<byte> { (byte)'.' };
                while ((b = Leggi(1000)) >= 0 && b != TAB && frame.Count < 4096)
                {
                    frame.Add((byte)b);
                    if (frame.Count == 3 && frame.All(x => x == '.')) return;
                }
                if (b == Chiuso) return;
                if (b != TAB || frame.Count < 3 || Cifra(frame.Take(frame.Count - 1)) != frame[frame.Count - 1]) continue;
                string r = Risposta(new string(frame.Skip(1).Take(frame.Count - 2).Select(x => (char)x).ToArray()));
                byte[] risposta = r.TakeWhile(c => c != '\r').Select(c => (byte)c).ToArray();
                frame.Add(TAB);
                Scrivi(frame.Concat(risposta).Concat(new[] { Cifra(risposta), (byte)'\r' }).ToArray());
            }
        }

        /// <summary>The XModem CRC-16: polynomial 0x1021, starting from 0.</summary>
        static int Crc16(IEnumerable<int> dati)
        {
            int crc = 0;
            foreach (int d in dati)
            {
                crc ^= d << 8;
                for (int k = 0; k < 8; k++) crc = (crc & 0x8000) != 0 ? (crc << 1 ^ 0x1021) & 0xFFFF : crc << 1 & 0xFFFF;
            }
            return crc;
        }

        /// <summary>The check digit: XOR of the bytes, high nibble folded onto the low one, as a hex digit.</summary>
        static byte Cifra(IEnumerable<byte> b)
        {
            int c = b.Aggregate(0, (x, y) => x ^ y);
            int a = ((c & 0x0F) ^ (c >> 4)) + '0';
            return (byte)(a > '9' ? a + 7 : a);
        }
    }
}
