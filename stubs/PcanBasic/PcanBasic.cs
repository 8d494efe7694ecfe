// Stand-in for the PCAN adapter (PCAN-Basic driver, namespace Peak.Can.Basic): only the frame types that
// CalvoVia's IsoCommands and MessageStatus use and the calls its analyser makes. The adapter's bus is a
// loopback TCP link to the unit stand-in (host:port from PCAN_LOOPBACK, default 127.0.0.1:29536).
// Link format, both directions, 14 bytes a frame: uint32 ID little-endian, MSGTYPE, LEN, 8 DATA bytes.
using System;
using System.Net.Sockets;

namespace Peak.Can.Basic
{
    [Flags]
    public enum TPCANMessageType : byte
    {
        PCAN_MESSAGE_STANDARD = 0x00,
        PCAN_MESSAGE_RTR = 0x01,
        PCAN_MESSAGE_EXTENDED = 0x02,
        PCAN_MESSAGE_FD = 0x04,
        PCAN_MESSAGE_BRS = 0x08,
        PCAN_MESSAGE_ESI = 0x10,
        PCAN_MESSAGE_STATUS = 0x80
    }

    public struct TPCANMsg
    {
        public uint ID;
        public TPCANMessageType MSGTYPE;
        public byte LEN;
        public byte[] DATA;
    }

    public struct TPCANMsgFD
    {
        public uint ID;
        public TPCANMessageType MSGTYPE;
        public byte DLC;
        public byte[] DATA;
    }

    /// <summary>One adapter channel, reached over the loopback link.</summary>
    public static class PCANBasic
    {
        static TcpClient client;
        static NetworkStream bus;
        static readonly byte[] rx = new byte[14];
        static readonly object txLock = new object();

        static TcpClient Connect()
        {
            string[] hp = (Environment.GetEnvironmentVariable("PCAN_LOOPBACK") ?? "127.0.0.1:29536").Split(':');
            try
            {
                TcpClient c = new TcpClient();
                c.Connect(hp[0], int.Parse(hp[1]));
                c.NoDelay = true;
                return c;
            }
            catch (SocketException) { return null; }
        }

        /// <summary>The channel's name, "" when no adapter answers.</summary>
        public static string GetChannelName()
        {
            TcpClient c = Connect();
            if (c == null) return "";
            c.Close();
            return "PCAN_USBBUS1";
        }

        /// <summary>
        /// Opens the channel; only 250 kbit/s, the ISOBUS rate, is served. One channel has one owner:
        /// false while it is open.
        /// </summary>
        public static bool Initialize(int bitRate)
        {
            if (client != null || bitRate != 250000) return false;
            client = Connect();
            if (client == null) return false;
            bus = client.GetStream();
            return true;
        }

        /// <summary>Takes one received frame; false when none is waiting.</summary>
        public static bool Read(out TPCANMsg msg)
        {
            msg = new TPCANMsg();
            TcpClient c = client;
            if (c == null || c.Available < 14) return false;
            int n = 0;
            while (n < 14) n += bus.Read(rx, n, 14 - n);
            msg.ID = BitConverter.ToUInt32(rx, 0);
            msg.MSGTYPE = (TPCANMessageType)rx[4];
            msg.LEN = rx[5];
            msg.DATA = new byte[8];
            Array.Copy(rx, 6, msg.DATA, 0, 8);
            return true;
        }

        public static bool Write(ref TPCANMsg msg)
        {
            NetworkStream s = bus;
            if (s == null) return false;
            byte[] tx = new byte[14];
            BitConverter.GetBytes(msg.ID).CopyTo(tx, 0);
            tx[4] = (byte)msg.MSGTYPE;
            tx[5] = msg.LEN;
            Array.Copy(msg.DATA, 0, tx, 6, Math.Min(8, msg.DATA.Length));
            try
            {
                lock (txLock) s.Write(tx, 0, 14);
            }
            catch (Exception) { return false; }
            return true;
        }

        public static void Uninitialize()
        {
            if (client != null) client.Close();
            client = null;
            bus = null;
        }
    }
}
