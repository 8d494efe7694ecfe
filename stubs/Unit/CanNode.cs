// Part of the unit stand-in (stubs/Unit): the unit as an ISOBUS node on the bus of the PCAN adapter
// stand-in (stubs/PcanBasic), one loopback TCP connection a bus. Link format, both directions, 14 bytes
// a frame: uint32 ID little-endian, MSGTYPE, LEN, 8 DATA bytes. Not the real unit's firmware.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace UnitStandIn
{
    /// <summary>The unit as an ISOBUS node on the PCAN stand-in's loopback bus.</summary>
    public static class CanNode
    {
        public static void Serve(Unit unit, TcpListener listener)
        {
            while (true)
            {
                TcpClient c = listener.AcceptTcpClient();
                c.NoDelay = true;
                new Thread(() => { using (c) new Nodo(unit, c.GetStream()).Run(); }) { IsBackground = true }.Start();
            }
        }
    }

    /// <summary>The unit on one bus: address claim, the byte stream to a Session, software ident,
    /// firmware by ETP, and the broadcasts of its state.</summary>
    class Nodo
    {
        public const byte SA = 0xD8;
        static readonly byte[] NAME = { 0x01, 0x00, 0x40, 0x69, 0x00, 0x00, 0x00, 0xA0 };

        readonly Unit unit;
        readonly Stream bus;
        readonly FlussoCan flusso;
        byte[] etp, etpPgn;
        int etpPacchetti, etpRicevuti, etpFinestra;
        byte etpDa, flussoDa = 0xFD;
        volatile bool chiuso;

        public Nodo(Unit unit, Stream bus)
        {
            this.unit = unit;
            this.bus = bus;
            flusso = new FlussoCan(this);
        }

        public void Run()
        {
            new Thread(() => new Session(unit, flusso).Run()) { IsBackground = true }.Start();
            new Thread(Trasmetti) { IsBackground = true }.Start();
            byte[] f = new byte[14];
            try
            {
                while (true)
                {
                    for (int n = 0; n < 14; )
                    {
                        int r = bus.Read(f, n, 14 - n);
                        if (r == 0) return;
                        n += r;
                    }
                    byte[] data = new byte[8];
                    Array.Copy(f, 6, data, 0, 8);
                    Ricevi(BitConverter.ToUInt32(f, 0), f[5], data);
                }
            }
            catch (IOException) { }
            finally
            {
                chiuso = true;
                flusso.Chiudi();
            }
        }

        public void Invia(uint id, int len, params byte[] data)
        {
            byte[] f = new byte[14];
            BitConverter.GetBytes(id).CopyTo(f, 0);
            f[4] = 2; // extended
            f[5] = (byte)len;
            Array.Copy(data, 0, f, 6, Math.Min(8, data.Length));
            lock (bus) bus.Write(f, 0, 14);
        }

        void Ricevi(uint id, int len, byte[] d)
        {
            byte pf = (byte)(id >> 16), da = (byte)(id >> 8), sa = (byte)id;
            uint risposta = (uint)sa << 8 | SA;
            if (pf == 0xEA && d[0] == 0x00 && d[1] == 0xEE && (da == 0xFF || da == SA))
                Invia(0x18EEFF00u | SA, 8, NAME);
            if (da != SA) return;
            if (pf == 0xEF && d[0] == 0xF9)
            {
                flussoDa = sa;
                flusso.Riempi(d, 2, len - 2);
            }
            else if (pf == 0xEF && d[0] == 0xFD)
                Invia(0x18EF0000 | risposta, 8, IdentSoftware());
            else if (pf == 0xEF && d[0] == 0xFA)
                Invia(0x18EF0000 | risposta, 8, 0xFB, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF);
            else if (pf == 0xC8 && d[0] == 0x14)
            {
                // ETP RTS: size in bytes 1-4, PGN in 5-7; the unit grants 255 packets a window
                etp = new byte[BitConverter.ToInt32(d, 1)];
                etpPacchetti = (etp.Length + 6) / 7;
                etpRicevuti = 0;
                etpDa = sa;
                etpPgn = new[] { d[5], d[6], d[7] };
                Cts();
            }
            else if (pf == 0xC7 && etp != null && sa == etpDa)
            {
                int i = etpRicevuti * 7;
                Array.Copy(d, 1, etp, i, Math.Min(7, etp.Length - i));
                etpRicevuti++;
                if (etpRicevuti == etpPacchetti)
                {
                    Invia(0x1CC80000 | risposta, 8, 0x17, (byte)etp.Length, (byte)(etp.Length >> 8), (byte)(etp.Length >> 16), (byte)(etp.Length >> 24), etpPgn[0], etpPgn[1], etpPgn[2]);
                    FirmwareRicevuto(etp);
                    etp = null;
                }
                else if (etpRicevuti == etpFinestra) Cts();
            }
        }

        void Cts()
        {
            int n = Math.Min(255, etpPacchetti - etpRicevuti), prossimo = etpRicevuti + 1;
            etpFinestra = etpRicevuti + n;
            Invia(0x1CC80000 | (uint)etpDa << 8 | SA, 8, 0x15, (byte)n, (byte)prossimo, (byte)(prossimo >> 8), (byte)(prossimo >> 16), etpPgn[0], etpPgn[1], etpPgn[2]);
        }

        // Sends the unit's answer on the byte stream: up to 6 bytes a frame, numbered from 1.
        byte tan;
        public void Rispondi(byte[] buffer, int offset, int count)
        {
            for (int i = 0; i < count; i += 6)
            {
                int n = Math.Min(6, count - i);
                byte[] d = new byte[8];
                d[0] = 0xF8;
                d[1] = ++tan;
                for (int k = 0; k < n; k++) d[2 + k] = buffer[offset + i + k] == 0 ? (byte)0xFF : buffer[offset + i + k];
                Invia(0x18EF0000u | (uint)flussoDa << 8 | SA, 2 + n, d);
            }
        }

        // Software identification: FE devType hwType hwBoot hi mi loL loH, from the unit's name and version.
        byte[] IdentSoftware()
        {
            lock (unit)
            {
                string[] v = unit.Versione.Split('.');
                int lo = int.Parse(v[2]);
                return new byte[] { 0xFE, byte.Parse(unit.SwName.Substring(2)), 1, 1, byte.Parse(v[0]), byte.Parse(v[1]), (byte)lo, (byte)(lo >> 8) };
            }
        }

        void FirmwareRicevuto(byte[] fw)
        {
            lock (unit)
            {
                unit.Firmware = fw;
                unit.Evento(8);
            }
        }

        // The state broadcasts (PF 0xFF), every 200 ms while the bus is connected: inputs (PS 0x40
        // digital, 0x41 analog), outputs (0x42), motors (0x44), weight (0x02) and channels 1-2 (0x0A).
        void Trasmetti()
        {
            while (!chiuso)
            {
                Thread.Sleep(200);
                var frames = new List<byte[]>();
                lock (unit)
                {
                    for (int i = 0; i < unit.Ingressi.Count; i++)
                    {
                        Io io = unit.Ingressi[i];
                        frames.Add(Dati(0x40, i + 1, io.Tipo << 4 | (io.Attivo ? 1 : 0), io.Frequenza, io.Impulsi, io.Impulsi >> 16));
                        frames.Add(Dati(0x41, i + 1, io.Tipo << 4, io.Analogico, 0, io.Analogico));
                    }
                    for (int i = 0; i < unit.Uscite.Count; i++)
                    {
                        Io io = unit.Uscite[i];
                        frames.Add(Dati(0x42, i + 1, (io.Pwm > 0 ? 4 : 0) | (io.Attivo ? 1 : 0), io.Pwm, io.Corrente, io.SetPoint));
                    }
                    for (int i = 0; i < unit.Motori.Count; i++)
                    {
                        Motore m = unit.Motori[i];
                        frames.Add(Dati(0x44, i + 1, m.Flags, m.Direzioni | m.Pwm << 8, m.Corrente, m.SpazioSet));
                    }
                    if (unit.NumeroCanali > 0)
                    {
                        int peso = Intero(0);
                        frames.Add(Dati(0x02, peso & 0xFF, peso >> 8 & 0xFF, peso >> 16, 0x80, 0));
                        int p2 = unit.NumeroCanali > 1 ? Intero(1) : 0;
                        frames.Add(Dati(0x0A, peso & 0xFF, peso >> 8 & 0xFF, peso >> 16, p2, p2 >> 16));
                    }
                }
                try
                {
                    foreach (byte[] f in frames) Invia(0x18FF0000u | (uint)f[8] << 8 | SA, 8, f);
                }
                catch (IOException) { return; }
                catch (ObjectDisposedException) { return; }
            }
        }

        // The weight of a channel as the digits it shows (decimal point left out).
        int Intero(int ch)
        {
            return int.Parse(unit.PesoTesto(ch).Replace(".", ""));
        }

        // 8 data bytes from a byte and a byte followed by three 16-bit values little-endian; byte 8 keeps the PS.
        static byte[] Dati(int ps, int b0, int b1, int w2, int w4, int w6)
        {
            return new byte[] { (byte)b0, (byte)b1, (byte)w2, (byte)(w2 >> 8), (byte)w4, (byte)(w4 >> 8), (byte)w6, (byte)(w6 >> 8), (byte)ps };
        }
    }

    /// <summary>The byte stream that the PC sends in PF 0xEF frames, read by a Session; what the
    /// Session writes goes back in answer frames.</summary>
    class FlussoCan : Stream
    {
        readonly Nodo nodo;
        readonly Queue<byte> ricevuti = new Queue<byte>();
        bool chiuso;

        public FlussoCan(Nodo nodo) { this.nodo = nodo; }

        public void Riempi(byte[] d, int offset, int count)
        {
            lock (ricevuti)
            {
                for (int i = 0; i < count; i++) ricevuti.Enqueue(d[offset + i]);
                Monitor.PulseAll(ricevuti);
            }
        }

        public void Chiudi()
        {
            lock (ricevuti)
            {
                chiuso = true;
                Monitor.PulseAll(ricevuti);
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            lock (ricevuti)
            {
                while (ricevuti.Count == 0 && !chiuso) Monitor.Wait(ricevuti);
                int n = 0;
                while (n < count && ricevuti.Count > 0) buffer[offset + n++] = ricevuti.Dequeue();
                return n;
            }
        }

        public override void Write(byte[] buffer, int offset, int count) { nodo.Rispondi(buffer, offset, count); }

        public override bool CanRead { get { return true; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
