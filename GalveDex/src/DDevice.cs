/*
 * Exchanges line-based text commands of the form "DD.xxx", ending in a carriage return, with a
 * connected controller. The transport is whichever one last set ddStream: an open serial port, a
 * TCP client or an ISOBUS control function stream. Nearly every public operation formats a command
 * and passes it to InviaRicevi, which adds the optional address frame, writes the command and
 * gathers a set number of reply lines; the caller then trims and parses the reply, usually
 * treating "OK" as success. CreateActualDDevice reads the version reply and swaps a generic
 * instance for a type-specific one that shares the same transport references. A checksummed framed
 * mode (InviaDDPuntoTab), XModem firmware send and receive in ThreadXModem, and the Bundle
 * snapshot of parameters, structures and I/O settings all build on that one command path, sharing
 * ddStream, its timeouts, the data buffer and the aggFirmware flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.IO;
using System.Net.Sockets;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Management;
using System.Xml.Serialization;
using System.Drawing;
using CalvoVia;

namespace GalveDex
{

    /// <summary>
    /// Base for all device kinds: CreateActualDDevice stores WBox, Five, Icon and the other typed
    /// instances in a DDevice variable, so they inherit this whole command set, and the virtual
    /// members here (screen capture, report, statistics, feeder mixer) supply the generic
    /// behaviour.
    /// </summary>
    public class DDevice : System.ComponentModel.Component
    {
        // enumerativo per la definizione dei livelli di accesso
        public enum LivelliDiAccesso
        {
            /// <summary>
            /// The numbers are used directly: ImpostaAccesso casts the integer the device returns
            /// for a password to this enum, so 1 to 3 must stay aligned with the device's own
            /// levels, and 0 is what every failure falls back to.
            /// </summary>
            NONE = 0,
            USER = 1,
            INSTALLER = 2,
            SUPERVISOR = 3
        }
        private const int NUM_MAX_DISP_LIN = 15;
        public DDFontConverter fontConverter;
        // Livello di accesso attuale

        private LivelliDiAccesso _LivelloDiAccesso = LivelliDiAccesso.NONE;
   
        /// <summary>
        /// Base address used by GetDeviceType and, plus one, by GetHwVer; "X5" only sets a minimum
        /// width, so this value is sent as the six-digit text "F80000" or "F80001".
        /// </summary>
        public int FW_ADDR_BASE = 0x00F80000;

        /// <summary>
        /// Character subset passed to fontConverter on every conversion of names, units, enum lists
        /// and text values, in both directions, so it must match the device's language set before
        /// parameters are read or written.
        /// </summary>
        public int SubSetLingua = 0;
        // Fixed passwords of older units: none (0) unless the installation sets them (Properties.Settings)
        protected int PasswordInstallatore = Properties.Settings.Default.PasswordInstallatore;
        protected int PasswordSupervisor = Properties.Settings.Default.PasswordSupervisor;
        private int PasswordUtente = Properties.Settings.Default.PasswordUtente;


        /// <summary>
        /// Cached results of GetHwVer and GetDeviceType; they stay 0 until those methods are
        /// called.
        /// </summary>
        public int HW_VER = 0;
        public int DEVICE_TYPE = 0;
        public string VersioneFirmware;
        public string VersioneText;
        public string SwName;
        public string DevName;
        /// <summary>
        /// Firmware version as a single integer, built by LeggiVersioneHwSw from the digits of
        /// VersioneFirmware.
        /// </summary>
        public long NumRelSw;
        public string NumeroSeriale;
        public string CodCliente;
        public string LogoCliente;
        public string NomeVisore;
        public string SysTypeStr;
        /// <summary>
        /// Device address: 255, as set by Init, sends commands bare, and any other value makes
        /// InviaRicevi put STX, two hex digits and ETX in front of each command.
        /// </summary>
        public int IdPesa;
        /// <summary>
        /// Set by LeggiVersioneHwSw from the type code in the version reply; CreateActualDDevice
        /// picks the subclass from it and ParDatFileName picks the parameter file name.
        /// </summary>
        public DDevices DeviceType;
        public string _UnitaMisura;


        protected bool IsDataValida;
        public bool IsOperazioneTerminata;
        /// <summary>
        /// Reentry guard of the framed exchange in InviaDDPuntoTab: it is 1 while a frame is
        /// written and its reply read, and it is put back to 0 on each way out of that branch.
        /// </summary>
        private int Semaforo = 0;
        /// <summary>
        /// When true, FirmwareUpdate starts the XModem transfer without the presence test and
        /// ThreadProc skips the command that switches the device to its loader.
        /// </summary>
        public bool XModemDirect = false;

        public int StatusVisore;

        public bool IsWBOX2;
        public double PesoIst;

        /// <summary>
        /// ddStream is the stream every exchange reads and writes. It comes from the serial port's
        /// BaseStream (only if the port is open when assigned), from the ISOBUS control function or
        /// from the TCP client, whichever was set last.
        /// </summary>
        protected SerialPort serialPort;
        protected Stream ddStream;
        public int TimeoutRx;
        /// <summary>
        /// Absolute Environment.TickCount deadline written by SetTimeout and compared by IsTimeout.
        /// </summary>
        protected int CopiaTimer;
        /// <summary>
        /// When 1, the XModem senders read back one byte for each byte written; Init sets it to 0.
        /// </summary>
        private byte Echo;
        /// <summary>
        /// Receive timeout restored by DefaultTimeoutRicevi; it is captured from an open serial
        /// port's ReadTimeout, and 2000 ms is used when it was never set.
        /// </summary>
        private int SerialPortDefaultTimeout;

        /// <summary>
        /// BufferRx collects the framed reply of InviaDDPuntoTab up to its carriage return, so this
        /// size bounds how long that reply may be.
        /// </summary>
        private const uint MAX_BUFFER_DIM = 4096;
        private byte[] BufferRx;

        /// <summary>
        /// Chooses how InviaDDPuntoTab sends: true after StartProtocolloPuntoTab for raw
        /// checksummed frames, false to wrap the message in a "DD.LIN=2" text command.
        /// </summary>
        private bool PuntoTabEsclusivo;

        private string IPaddress = "";
        /// <summary>
        /// Default TCP port used by TCPconnect unless Porta is changed.
        /// </summary>
        private int porta = 50101;
        /// <summary>
        /// client and stream are the TCP connection. TCPconnect also points ddStream at stream,
        /// while ReadByte and Write use stream directly, whatever transport ddStream holds.
        /// </summary>
        public TcpClient client;
        public NetworkStream stream;
		
		/// <summary>
		/// True while an XModem firmware transfer runs; bgw_streamNet_DoWork skips reconnection
		/// then, so a reconnect cannot replace the stream in the middle of the transfer.
		/// </summary>
		public bool aggFirmware=false;
		
        public BackgroundWorker bgw_streamNet;
	
	    /// <summary>
	    /// Set to true before every byte read in InviaRicevi and InviaRiceviAsync; nothing in this
	    /// class sets it back to false.
	    /// </summary>
	    public bool attivitàTCP=false;


        private string output = "";
        private string message = "";
        private string responseData = "";
        /// <summary>
        /// Scratch buffer shared by Invia, InviaRicevi and InviaRiceviAsync: each send replaces it
        /// with the encoded command and each receive with a one-byte array.
        /// </summary>
        private Byte[] data = new Byte[10000];

        private IContainer components=null;

        /// <summary>
        /// Set by SetControlFunction; when present, FirmwareUpdate and FirmwareUpdate_IsInProgress
        /// go through it instead of XModem.
        /// </summary>
        private CalvoVia.ControlFunction IsobusCF;

        /// <summary>
        /// I/O description filled by LeggiInOutSettings: NomiInOut holds the selectable function
        /// names indexed by InOut.Valore, and NumeroIn and NumeroOut come from DD.STAT=6.
        /// </summary>
        public List<InOut> ListaInOut;
        public string[] NomiGruppi;
        public string[] NomiInOut;
        public int NumeroIn;
        public int NumeroOut;
        /// <summary>
        /// Counts from DD.STAT=8 via LeggiStats(8); NumeroTotaleParametri bounds the parameter loop
        /// in LeggiListaParametri.
        /// </summary>
        public int NumeroChPeso;
        public int NumeroParComuni;
        public int NumeroTotaleParametri;
        public int NumeroTotaleStrutture = 0;

        public DDevice()
        {
            InitializeComponent();
            Init();
        }

        public DDevice(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            InitializeComponent();
            Init();
        }
        /// <summary>
        /// Shared by both constructors. It resets the identity fields to placeholders, sets IdPesa
        /// to 255 (no address prefix) and access to NONE, and creates the reconnection worker,
        /// which runs only when a caller starts it.
        /// </summary>
        private void Init()
        {
            BufferRx = new byte[MAX_BUFFER_DIM];
            CopiaTimer = 0;
            PuntoTabEsclusivo = false;
            Echo = 0;
            DeviceType = DDevices.Standard;
            DevName = "-Unknown-";
            _UnitaMisura = "kg";
            NomeVisore = "-none-";
            SysTypeStr = "-null-";
            CodCliente = null;
            IdPesa = 255;
            NumeroIn = 0;
            NumeroOut = 0;
            NumeroChPeso = 0;
            NumeroParComuni = 0;
            NumeroTotaleParametri = 0;
            _LivelloDiAccesso = LivelliDiAccesso.NONE;
            fontConverter = new DDFontConverter();
            ListaInOut = new List<InOut>();
			bgw_streamNet=new BackgroundWorker();
            bgw_streamNet.WorkerSupportsCancellation = true;
            bgw_streamNet.DoWork+=bgw_streamNet_DoWork;
        }

        [System.ComponentModel.Category("Permessi")]
        public LivelliDiAccesso LivelloDiAccesso
        {
            get { return _LivelloDiAccesso; }
            set { _LivelloDiAccesso = value; }
        }

        [System.ComponentModel.Category("Communication")]
        public string IndirizzoIP
        {
            get { return IPaddress; }
            set { IPaddress = value; }
        }
        
         [System.ComponentModel.Category("Communication")]
        public int Porta
        {
            get { return porta; }
            set { porta = value; }
        }

        /// <summary>
        /// Assigning a port changes ddStream and the saved default timeout only if the port is
        /// already open. A closed port or null leaves ddStream on the previous transport, so the
        /// port must be opened before it is handed over.
        /// </summary>
        [System.ComponentModel.Category("Communication")]
        public SerialPort SerialPort
        {
            get { return serialPort; }
            set
            {
                serialPort = value;
                if (value != null)
                {
                    if (serialPort.IsOpen)
                    {
                        ddStream = serialPort.BaseStream;
                        SettaDefaultTimeoutRicevi(serialPort.ReadTimeout);
                    }
                }
            }
        }
        [System.ComponentModel.Category("Communication")]
        public int Id
        {
            get { return IdPesa; }
            set { IdPesa = value; }
        }

        [System.ComponentModel.Category("Format")]
        public string UnitaMisura
        {
            get { return _UnitaMisura; }
            set { _UnitaMisura = value; }
        }
        /// <summary>
        /// Switches the transport to the ISOBUS stream with a fixed 1000 ms read timeout; cf must
        /// not be null.
        /// </summary>
        public void SetControlFunction(CalvoVia.ControlFunction cf)
        {
            IsobusCF = cf;
            ddStream = cf.GetStream();
            ddStream.ReadTimeout = 1000;
        }
        /// <summary>
        /// Returns false when no control function is set, so serial and TCP updates never show as
        /// in progress here.
        /// </summary>
        public bool FirmwareUpdate_IsInProgress()
        {
            bool ris = false;
            if (IsobusCF != null)
            {
                ris = IsobusCF.FirmwareUpdate_IsInProgress();
            }
            return ris;
        }

        /// <summary>
        /// Copies references, not connections: both objects then use the same stream, port and TCP
        /// client. ddStream is copied first, and the SerialPort setter can then replace it with the
        /// port's BaseStream when the donor's port is open.
        /// </summary>
        public static void CopyCommunicationSettings(DDevice ddReceiver, DDevice ddDonor)
        {
            ddReceiver.ddStream = ddDonor.ddStream;
            ddReceiver.IsobusCF = ddDonor.IsobusCF;
            ddReceiver.SerialPort = ddDonor.SerialPort;
            ddReceiver.Id = ddDonor.Id;
            ddReceiver.stream =  ddDonor.stream ;
            ddReceiver.client = ddDonor.client;
            ddReceiver.LivelloDiAccesso = ddDonor.LivelloDiAccesso;
        }

        /// <summary>
        /// Sends DD.VER on the generic device to learn its type, builds the matching subclass,
        /// gives it the same transport, and sends DD.VER again so the new object fills its own
        /// name, version and counts. An unknown or unreadable type returns deviceIn itself after
        /// that second read; deviceIn is never reassigned even though it is passed by ref.
        /// </summary>
        public static DDevice CreateActualDDevice(ref DDevice deviceIn)
        {
            // questa routine è da usare dopo il CreateDDevice per attualizzare
            // il DDevice esatto e per finalizzare la connessione seriale
            deviceIn.LeggiVersioneHwSw();
            DDevice ddevRis;
            switch (deviceIn.DeviceType)
            {
                case DDevices.WBox:
                    bool isW = false;
                    // The WIDE and WBOX codes both map to DDevices.WBox; the "WIDE" text in SwName
                    // is what selects the wide variant here.
                    if (deviceIn.SwName.Contains("WIDE"))
                        isW = true;
                    WBox wb = new WBox();
                    wb.SetWBox(isW);
                    ddevRis = wb;
                    break;
                case DDevices.Five:
                    ddevRis = new Five();
                    break;
                case DDevices.Next:
                    ddevRis = new Next();
                    break;
                case DDevices.Smart:
                    ddevRis = new Smart();
                    break;
                case DDevices.Icon:
                    Icon icon = new Icon();
                    ddevRis = icon;
                    // Only a system type containing "Muck" gets a spreader, and that spreader is
                    // built from the generic deviceIn rather than from icon.
                    if (deviceIn.SysTypeStr.Contains("Muck"))
                    {
                        Spreader sprMuck = new Spreader(deviceIn);
                        sprMuck.isMuck = true;
                        icon.Spreader = sprMuck;

                    }
                    else
                    {
                    }
                    break;
                case DDevices.WM:
                    WeightModule wm = new WeightModule();
                    wm.SetWM(false);
                    ddevRis = wm;
                    break;
                case DDevices.WBlock:
                    WeightModule wbl = new WeightModule();
                    wbl.SetWM(true);
                    ddevRis = wbl;
                    break;
                case DDevices.Hydra:
                    ddevRis = new Hydra();
                    break;
                case DDevices.HBlock:
                    ddevRis = new HBlock();
                    break;
                case DDevices.BigBlock:
                    ddevRis = new BigBlock();
                    break;
                case DDevices.XBlock:
                    ddevRis = new XBlock();
                    break;
                // Qu485 and Hub485 share one class and differ only in the number passed to the
                // constructor, 16 or 4.
                case DDevices.Qu485:
                    ddevRis = new Qu485(16);
                    break;
                case DDevices.Hub485:
                    ddevRis = new Qu485(4);
                    break;
                case DDevices.EasyTronic:
                case DDevices.EasyTronic2018:
                    Easy easy = new Easy();
                    ddevRis = easy;
                    // Both Easy types share one class, so the type read from the device is copied
                    // over to keep them apart.
                    easy.DeviceType = deviceIn.DeviceType;

                    break;
                default:
                    ddevRis = deviceIn;
                    break;
            }
            // The transport is copied before the second version read, so that read goes over the
            // same connection as the first.
            CopyCommunicationSettings(ddevRis, deviceIn);
            ddevRis.LeggiVersioneHwSw();
            return ddevRis;
        }


        /// <summary>
        /// Maps the type to a fixed eight-character base name. Types without a case here, such as
        /// Next, XBlock, Hub485, WBlock, the two Easy types and Standard, all get "DD00-PAR".
        /// </summary>
        public string ParDatFileName()
        {
            string fileName;
            switch (DeviceType)
            {
                case DDevices.Smart:
                    fileName = "SMRT-PAR";
                    break;
                case DDevices.Icon:
                    fileName = "ICON-PAR";
                    break;
                case DDevices.WBox:
                    fileName = "WBOX-PAR";
                    break;
                case DDevices.WM:
                    fileName = "WMOD-PAR";
                    break;
                case DDevices.Five:
                    fileName = "FIVE-PAR";
                    break;
                case DDevices.Hydra:
                    fileName = "HYDR-PAR";
                    break;
                case DDevices.HBlock:
                    fileName = "HBLK-PAR";
                    break;
                case DDevices.Qu485:
                    fileName = "Q485-PAR";
                    break;
                case DDevices.BigBlock:
                    fileName = "BBLK-PAR";
                    break;
                default:
                    fileName = "DD00-PAR";
                    break;
            }
            return fileName;
        }


        /// <summary>
        /// Reads one byte at FW_ADDR_BASE+1 through Get, which passes the reply on only when it is
        /// exactly two characters, and parses it as hex; a reply of "0A" gives 10.
        /// </summary>
        public int GetHwVer()
        {
            HW_VER = Convert.ToInt16(Get((FW_ADDR_BASE + 1).ToString("X5"), 1), 16);

            return HW_VER;
        }


        /// <summary>
        /// Same read as GetHwVer, one address lower, at FW_ADDR_BASE.
        /// </summary>
        public int GetDeviceType()
        {
            DEVICE_TYPE = Convert.ToInt16(Get((FW_ADDR_BASE).ToString("X5"), 1), 16);

            return DEVICE_TYPE;
        }

        public void TerminaOperazione()
        {
            IsOperazioneTerminata = true;
        }


        #region String utils
        // --------------------------------------------------
        // Funzioni di utilità
        public static double StrToDouble(string s)
        {
            double d;
            try
            {
                // en-US with "." forces a dot decimal whatever the PC's culture, so "12.5" gives
                // 12.5. The comma is that culture's group separator, so "12,5" parses as 125
                // rather than failing. Any parse failure returns 0.0.
                NumberFormatInfo nfi = new CultureInfo("en-US", false).NumberFormat;
                nfi.NumberDecimalSeparator = ".";
                d = Convert.ToDouble(s, nfi);
            }
            catch
            {
                d = 0.0d;
            }

            return d;
        }

        /// <summary>
        /// Same parsing as StrToDouble, but returns def instead of 0.0 on failure, so a caller can
        /// tell a bad reply from a real zero.
        /// </summary>
        public static double StrToDoubleDef(string s, double def)
        {
            double d;
            try
            {
                NumberFormatInfo nfi = new CultureInfo("en-US", false).NumberFormat;
                nfi.NumberDecimalSeparator = ".";
                d = Convert.ToDouble(s, nfi);
            }
            catch
            {
                d = def;
            }

            return d;
        }


        /// <summary>
        /// Uses the current culture and accepts only whole numbers, so "12.5" returns def.
        /// </summary>
        public static int StrToIntDef(string s, int def)
        {
            int i;
            try
            {
                i = Convert.ToInt32(s);
            }
            catch
            {
                i = def;
            }

            return i;
        }

        /// <summary>
        /// Blocks the calling thread in 10 ms sleeps without pumping messages, so on the UI thread
        /// the window freezes for the whole wait. Comparing the elapsed difference keeps the wait
        /// correct when TickCount wraps.
        /// </summary>
        public void AttendiTempo(int Millisec)
        {
            int StartTime;

            StartTime = Environment.TickCount;
            while ((Environment.TickCount - StartTime) < Millisec) System.Threading.Thread.Sleep(10);
        }

        /// <summary>
        /// Pairs with IsTimeout: SetTimeout(500) stores now+500, and IsTimeout turns true once
        /// TickCount passes that value.
        /// </summary>
        public void SetTimeout(int Millisec)
        {
            CopiaTimer = Environment.TickCount + Millisec;
        }

        public bool IsTimeout()
        {
            bool ris = false;
            if (Environment.TickCount > CopiaTimer) ris = true;
            return ris;
        }

        /// <summary>
        /// Parses base 16: "1F" gives 31, while "G1" or any other text that fails to parse gives
        /// def.
        /// </summary>
        public static int HexToIntDef(string s, int def)
        {
            int i;
            try
            {
                i = Convert.ToInt32(s, 16);
            }
            catch
            {
                i = def;
            }
            return i;
        }

        /// <summary>
        /// "X2" only sets a minimum width: 5 gives "05", 255 gives "FF" and 300 gives "12C".
        /// </summary>
        private string ByteToHex(int i)
        {
            string s;
            try
            {
                s = i.ToString("X2");
            }
            catch
            {
                s = "00";
            }

            return s;
        }
        private string WordToHex(int i)
        {
            string s;
            try
            {
                s = i.ToString("X4");
            }
            catch
            {
                s = "0000";
            }

            return s;
        }
        private string LongToHex(int i)
        {
            string s;
            try
            {
                s = i.ToString("X8");
            }
            catch
            {
                s = "00000000";
            }

            return s;
        }
        #endregion

        #region Comms
        /// <summary>
        /// Sets the per-read timeout of the current stream until DefaultTimeoutRicevi is called;
        /// long commands such as SystemSetup raise it and then restore it.
        /// </summary>
        public void TimeoutRicevi(Int32 MSec)
        {
            ddStream.ReadTimeout = MSec;
        }

        public void DefaultTimeoutRicevi()
        {
            // A default never captured from a serial port is 0, which is not a usable timeout, so
            // 2000 ms is used instead.
            if (SerialPortDefaultTimeout <= 0) SerialPortDefaultTimeout = 2000;
            if (ddStream != null) ddStream.ReadTimeout = SerialPortDefaultTimeout;
        }

        public void SettaDefaultTimeoutRicevi(int TOutRx)
        {
            SerialPortDefaultTimeout = TOutRx;
        }

        /// <summary>
        /// Writes without reading a reply and without the address prefix that InviaRicevi adds.
        /// Code page 1252 maps each character to one byte, and an empty string sends nothing.
        /// </summary>
        public void Invia(string StrIn)
        {
            int Semaforo = 0;
            if (Semaforo == 1) return;
            Semaforo = 1;
            if (StrIn != "")
            {
                data = Encoding.GetEncoding(1252).GetBytes(StrIn);
                ddStream.Write(data, 0, data.Length);
            }
            Semaforo = 0;
        }

        /// <summary>
        /// Central request/reply call. A NumLineeRx above zero stops after that many LF-terminated
        /// lines, zero reads until a read times out, fails or the stream ends, and a negative value
        /// only sends. The reply comes back raw with its CR/LF, so callers Trim it; write errors
        /// are swallowed and show up only as an empty or timed-out reply.
        /// </summary>
        public string InviaRicevi(string StrIn, int NumLineeRx)
        {
            string Str,StrAdd;
            int NumLineeLette = 0;

            int Semaforo = 0;

            int NumCharLetti = 0;
            int NumZeriLetti = 0;

            // With no transport set it returns "" at once, which callers treat like a failed or
            // missing reply.
            if (ddStream == null) return "";
            if (Semaforo == 1) return "";
            Semaforo = 1;

            // Drops bytes already waiting on the serial line, so a late reply to an earlier
            // command is not read as the answer to this one.
            if (serialPort != null)
            {
                if (serialPort.IsOpen) serialPort.DiscardInBuffer();
            }
            ddStream.Flush();
            if (StrIn != "")
            {
                try
                {
                    // With IdPesa 5 the bytes sent are STX, "05", ETX and then the command.
                    if (IdPesa != 255)
                    {
                        StrAdd = "\x02" + ByteToHex(IdPesa) + "\x03";
                        System.Threading.Thread.Sleep(10);
                    }
                    else
                        StrAdd = "";
                    data = Encoding.GetEncoding(1252).GetBytes(StrAdd + StrIn);
                    ddStream.Write(data, 0, data.Length);
                }
                catch
                {
                }
            }

            NumLineeLette = 0;
            // Reading one byte per call lets the loop stop right after the last expected line,
            // leaving any later bytes in the stream.
            data = new byte[1];
            Str = "";
            System.Text.StringBuilder sb = new StringBuilder();
            sb.Clear();
            if (NumLineeRx >= 0)
            {
                // With NumLineeRx 0 the condition stays true, so the loop ends only through the
                // break on an empty read or on a read exception, usually the timeout.
                while ((NumLineeLette < NumLineeRx) || NumLineeRx == 0)
                {
                    try
                    {
                        attivitàTCP = true;
                        int nByte = ddStream.Read(data, 0, 1);
                        if (nByte == 0)
                        {
                            break;
                        }
                        NumCharLetti++;
                        // NUL bytes are counted toward the character total but left out of the
                        // returned text.
                        if (data[0] == 0)
                        {
                            NumZeriLetti++;
                        }
                        else
                            sb.Append(Encoding.GetEncoding(1252).GetString(data, 0, 1));

                        if (data[0] == 0x0A) // Terminatore '\n'
                        {
                            if (NumCharLetti > 2)   // LF non conta come riga
                            {
                                NumLineeLette++;    // ..questo perchè il '\r' viene aggiunto comunque
                            }
                        }
                    }
                    catch
                    {
                        break;
                    }
                }
            }

            Str = sb.ToString();
            Semaforo = 0;
            return Str;
        }
		
		/// <summary>
		/// Same exchange as InviaRicevi with an awaited read. It does not check ddStream for null,
		/// does not discard pending serial input, and keeps NUL bytes in the text.
		/// </summary>
		public async Task<string> InviaRiceviAsync( string StrIn, int NumLineeRx)
        {
            int NumCharLetti = 0;
			
			int Semaforo = 0;
			if (Semaforo == 1) return "";
            Semaforo = 1;

            ddStream.Flush();
			string StrAdd;
            if (StrIn != "")
            {
                try
                {
                    if (IdPesa != 255)
                    {
                        StrAdd = "\x02" + ByteToHex(IdPesa) + "\x03";
                        System.Threading.Thread.Sleep(10);
                    }
                    else
                        StrAdd = "";
                    data = Encoding.GetEncoding(1252).GetBytes(StrAdd + StrIn);
                    ddStream.Write(data, 0, data.Length);
                }
                catch
                {
                }
            }

            int NumLineeLette = 0;
            data = new byte[1];
            string Str = "";
            System.Text.StringBuilder sb = new StringBuilder();
            sb.Clear();
            if (NumLineeRx >= 0)
            {
                while ((NumLineeLette < NumLineeRx) || NumLineeRx == 0)
                {
                    try 
					{
                        attivitàTCP = true;
                        int nByte =  await ddStream.ReadAsync(data, 0, 1);
                        if (nByte == 0)
                        {
                            break;
                        }
                        NumCharLetti++;
                        sb.Append(System.Text.Encoding.GetEncoding(1252).GetString(data, 0, 1));
                        if (data[0] == 0x0A) 
                        {
                            if (NumCharLetti > 2) 
                            {
                                NumLineeLette++;
                            }
                        }
                    }
					catch 
					{
                        break;
                    }
                }
            }

            Str = sb.ToString();

            Semaforo = 0;
            return Str;
        }

        /// <summary>
        /// Runs on the worker thread and reconnects only when no XModem update holds the link and
        /// IsConnected reports the socket gone.
        /// </summary>
        private void bgw_streamNet_DoWork(object sender, DoWorkEventArgs e)
        {
    		if (!aggFirmware)
			{
				if(!IsConnected())
				{
					tentaRiconnessione();				
				}
			}	
        }

        /// <summary>
        /// Closes the connection and reopens it with the current IndirizzoIP and Porta; a failed
        /// connect leaves client and stream pointing at the closed objects.
        /// </summary>
        public void tentaRiconnessione()
        {
            TCPdisconnect();
			TCPconnect();
		}

        /// <summary>
        /// Connected only reflects the last socket operation, so the socket is also polled. Poll
        /// with SelectRead is true when data is waiting or the peer has closed, and a Peek that
        /// returns 0 bytes tells the second case apart without consuming data.
        /// </summary>
        public bool IsConnected()
        {
            try
            {
                if (client != null && client.Client != null && client.Client.Connected)
                {
                    if (client.Client.Poll(0, SelectMode.SelectRead))
                    {
                        byte[] buff = new byte[1];
                        if (client.Client.Receive(buff, SocketFlags.Peek) == 0)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the TCP stream directly, bypassing ddStream and InviaRicevi; it throws when no TCP
        /// connection was ever made, because stream is then null.
        /// </summary>
        public int ReadByte()
        {
            return stream.ReadByte();
        }

        /// <summary>
        /// One raw byte of a screen capture; the end of the stream (-1) fails the capture like a
        /// timeout instead of reading as 0xFF.
        /// </summary>
        protected byte LeggiByteGrezzo()
        {
            int c = ddStream.ReadByte();
            if (c < 0) throw new EndOfStreamException();
            return (byte)c;
        }

        public void Write(byte[] buf,int f,int Count)
        {
            stream.Write(buf, f, Count);
        }

        /// <summary>
        /// Opens a new connection to IPaddress:porta and makes it the active transport for every
        /// exchange. Any failure is swallowed and leaves the previous client and streams as they
        /// were.
        /// </summary>
        public void TCPconnect()
        {
            try
            {
                client = new TcpClient(IPaddress, porta);
                ddStream = stream = client.GetStream();
                DefaultTimeoutRicevi();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Errors, such as no connection ever made, are ignored; the fields keep their closed
        /// objects until TCPconnect replaces them.
        /// </summary>
        public void TCPdisconnect()
        {
            try
            {
                stream.Close();
                client.Close();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Both scheduler methods send a DD.LIN command and discard the one-line reply.
        /// </summary>
        public void Stop_LIN_Scheduler()
        {
            string Risp = InviaRicevi("DD.LIN=0\r", 1);
        }
        public void Start_LIN_Scheduler()
        {
            string Risp = InviaRicevi("DD.LIN=1\r", 1);
        }
        /// <summary>
        /// Sends one message either as a raw checksummed frame or wrapped in a text command,
        /// depending on PuntoTabEsclusivo. It returns the payload of the reply, or "" on any
        /// failure.
        /// </summary>
        public string InviaDDPuntoTab(string s)
        {
            byte a, c;
            int i, j, k, t;
            string Risposta, sTmp;

            if (PuntoTabEsclusivo)
            {
                if (Semaforo == 1) return "";
                Semaforo = 1;
                k = s.Length;
                // Frame layout: ".", the message, a checksum digit (the "0" is overwritten below)
                // and TAB. For "AB", k is 2 and the frame is five bytes.
                s = "." + s + "0\x09";
                byte[] b = Encoding.ASCII.GetBytes(s);
                j = 0;
                c = 0;
                // XOR of the leading dot and the message bytes, b[0] to b[k]; for ".AB" that is
                // 0x2E^0x41^0x42 = 0x2D.
                for (; j < k + 1; j++)
                {
                    c ^= b[j];
                }
                // Folds the two nibbles into one hex digit: 0xD^0x2 = 0xF, and '0'+15 lies past
                // '9', so +7 turns it into 'F'. "AB" therefore goes out as ".ABF" followed by TAB.
                a = (byte)(((c & 0x0F) ^ (c >> 4)) + '0');
                if (a > '9') a += 7;
                b[k + 1] = a;
                t = k + 3;
                try
                {
                    // Frame mode uses its own 1000 ms read timeout and leaves it set after the
                    // call.
                    ddStream.ReadTimeout = 1000;
                    ddStream.Flush();
                    ddStream.Write(b, 0, t);
                }
                catch
                {
                    Semaforo = 0;
                    return "";
                }
                // Reads single bytes into BufferRx up to and including the carriage return; a
                // timeout ends the reply early.
                j = 0;
                while (true)
                {
                    try
                    {
                        a = (byte)ddStream.ReadByte();
                        BufferRx[j++] = a;
                        if (a == 0x0D)
                        {
                            break;
                        }
                        else if (j > MAX_BUFFER_DIM)
                        {
                            break;
                        }
                    }
                    catch
                    {
                        a = 0x00;
                        break;
                    }
                }
                BufferRx[j] = 0;
                k = j;
                // The reply is expected to start with the t bytes just sent, echoed back, followed
                // by the payload, a checksum digit and CR. Anything no longer than the echo plus
                // two bytes is treated as no answer.
                if (k > t + 2)
                {
                    // After the echo is dropped, k counts the payload, the checksum and the CR, so
                    // the checksum covers the k-2 payload bytes with the same nibble fold used on
                    // send.
                    k -= t;
                    j = 0;
                    c = 0;
                    for (; j < k - 2; j++)
                    {
                        c ^= BufferRx[t + j];
                    }
                    a = (byte)(((c & 0x0F) ^ (c >> 4)) + '0');
                    if (a > '9') a += 7;
                    // A wrong checksum digit or a missing CR gives "", the same as a timeout.
                    if ((a != BufferRx[t + k - 2]) || BufferRx[t + k - 1] != 0x0D)
                    {
                        Risposta = "";
                    }
                    else
                    {
                        Risposta = "";
                        j = 0;
                        for (; j < k - 2; j++) Risposta += ((char)BufferRx[t + j]).ToString();
                    }
                }
                else Risposta = "";
                Semaforo = 0;
            }
            else
            {
                // Without the framed mode, the message goes through the normal text exchange
                // inside a "DD.LIN=2" command, and the one reply line is trimmed.
                sTmp = "DD.LIN=2 " + s + "\r";
                Risposta = InviaRicevi(sTmp, 1);
                Risposta = Risposta.Trim();
            }
            return Risposta;
        }

        /// <summary>
        /// The flag is set first, but DD.DBGOPEN itself still goes through InviaRicevi; the
        /// one-second wait follows it before any frame is sent.
        /// </summary>
        public void StartProtocolloPuntoTab()
        {
            PuntoTabEsclusivo = true;
            string Risp = InviaRicevi("DD.DBGOPEN\r", 1);
            AttendiTempo(1000);
        }



        /// <summary>
        /// Sends "..." with 1.2 s pauses on both sides and without reading a reply; only after that
        /// are messages wrapped in text commands again.
        /// </summary>
        public void StopProtocolloPuntoTab()
        {
            AttendiTempo(1200);
            Invia("...");
            AttendiTempo(1200);
            PuntoTabEsclusivo = false;
        }


        /// <summary>
        /// The reply is parsed as hex; a failed or missing reply gives 0, which cannot be told
        /// apart from a real 0.
        /// </summary>
        public int GetIntFBUS(string Msg)
        {
            string Risp = InviaDDPuntoTab(Msg);
            int ris;
            try
            {
                ris = Convert.ToInt32(Risp, 16);
            }
            catch
            {
                ris = 0;
            }
            return ris;
        }
        /// <summary>
        /// Only the exact reply "1" is true; "", "0" or any other text is false.
        /// </summary>
        public bool GetBoolFBUS(string Msg)
        {
            string Risp = InviaDDPuntoTab(Msg);
            if (Risp == "1") return true;
            else return false;
        }

        #endregion



        // Testa la presenza del device
        // restituisce false se non c'è risposta corretta
        // restituisce true in caso di tutto corretto...
        public bool TestPresenza()
        {
            string s, r, Resp;
            bool Res = false;

            // DD is sent twice and only the second reply is checked, so an "OK" to the first
            // exchange alone does not count; each exchange reads one line.
            s = "DD\r";
            r = InviaRicevi(s, 1);
            Resp = InviaRicevi(s, 1);
            if (Resp.Trim() == "OK") Res = true;

            return Res;
        }

        /// <summary>
        /// Sends DD.SPSW and reports whether the device answered exactly OK.
        /// </summary>
        public bool SbloccaPassword()
        {
            string s;
            bool Res = false;

            s = "DD.SPSW\r";
            s = InviaRicevi(s, 1);
            if (s.Trim() == "OK") Res = true;

            return Res;
        }

        /// <summary>
        /// Reads three reply lines. The first holds the software name in characters 0 to 9, whose
        /// characters 6 to 9 are the type code, and the version from character 11. The third line
        /// holds the system type in its first 16 characters and the logo text from character 17 on.
        /// </summary>
        public bool LeggiVersioneHwSw()
        {
            string s = "DD.VER\r";
            s = InviaRicevi(s, 3);
            VersioneText = s;
            if (s == "") return false;
            try
            {
                // Splitting on CR and LF with empty entries removed leaves only non-empty lines,
                // so ss[2] is the third line of text.
                string[] ss = s.Split(new char[] { '\n', '\r' },
                    StringSplitOptions.RemoveEmptyEntries);

                SwName = ss[0].Substring(0, 10);
                // The code is trimmed at the end, so a three-letter code such as "WM1" still
                // matches its case.
                string SiglaTipo = SwName.Substring(6).TrimEnd();
                switch (SiglaTipo)
                {
                    case "WIDE":
                    case "WBOX":
                        DeviceType = DDevices.WBox;
                        break;
                    case "FIVE":
                        DeviceType = DDevices.Five;
                        break;
                    case "SMRT":
                        DeviceType = DDevices.Smart;
                        break;
                    case "Sprd":
                        DeviceType = DDevices.HBlock;
                        break;
                    case "ICON":
                        DeviceType = DDevices.Icon;
                        break;
                    case "CTVL":
                        DeviceType = DDevices.Hydra;
                        break;
                    case "Q485":
                        DeviceType = DDevices.Qu485;
                        break;
                    case "H485":
                        DeviceType = DDevices.Hub485;
                        break;
                    case "BBLK":
                        DeviceType = DDevices.BigBlock;
                        break;
                    case "EASY":
                        DeviceType = DDevices.EasyTronic2018;
                        break;
                    case "28x6":
                        DeviceType = DDevices.EasyTronic;
                        break;
                    case "NEXT":
                        DeviceType = DDevices.Next;
                        break;
                    case "XBLK":
                        DeviceType = DDevices.XBlock;
                        break;
                    case "WM1":
                        DeviceType = DDevices.WM;
                        break;
                    case "WMB":
                        // WMB replies are told apart by the full name: only one containing
                        // "Sw067-WMB" is a WBlock.
                        if (SwName.Contains("Sw067-WMB"))
                            DeviceType = DDevices.WBlock;
                        else
                            DeviceType = DDevices.WM;
                        break;
                    default:
                        DeviceType = DDevices.Standard;
                        break;

                }

                // Loads the channel and parameter counts as soon as the type is known; the result
                // is ignored here, so a failed stat leaves whatever LeggiStats left.
                LeggiStats(8);
                DevName = DeviceType.ToString();
                // EasyTronic replies use a different first line and have no usable third line, so
                // their version is everything after position 11 and the system and logo fields get
                // fixed values.
                if (DeviceType != DDevices.EasyTronic) // NON COMPATIBILE CON EASYTRONIC
                {
                    // The version is nine characters from position 11. The digits at 0-1, 3-4 and
                    // 6-8 are joined, so a layout "xx.yy.zzz" becomes the integer xxyyzzz.
                    VersioneFirmware = ss[0].Substring(11, 9);
                    s = VersioneFirmware.Substring(0, 2) +
                        VersioneFirmware.Substring(3, 2) +
                        VersioneFirmware.Substring(6, 3);
                    NumRelSw = Convert.ToInt32(s);
                    SysTypeStr = ss[2].Substring(0, 16);
                    LogoCliente = ss[2].Substring(17, ss[2].Length - 17);
                }
                else
                {
                    VersioneFirmware = ss[0].Substring(11).Trim();
                    s = VersioneFirmware.Substring(0, 2) +
                        VersioneFirmware.Substring(3, 2) +
                        VersioneFirmware.Substring(6, 3);
                    NumRelSw = Convert.ToInt32(s);
                    SysTypeStr = "FBUS_EASY";
                    LogoCliente = "NONE";
                }
            }
            catch
            {
            }
            // Any parsing failure above is swallowed, and the method still returns true for a
            // non-empty reply; LogoCliente becomes "ERROR" only when nothing ever set it.
            if (LogoCliente == null) LogoCliente = "ERROR";
            return true;
        }
        // Legge il numero seriale dalla EEProm restituisce "" se non trovato
        public string LeggiNumeroSeriale()
        {
            string SerN, Risposta, s;
            char ch;
            // Reads the serial number one EEPROM byte per command from addresses 0x0A to 0x15. The
            // first reply that is not hex, or a 0xFF byte, makes the whole result "".
            int LunghezzaSeriale = 0x000C;    // è sempre lungo 12 caratteri
            
            SerN = "";
            for (int i = 0; i < LunghezzaSeriale; i++)
            {
                // For i = 0 the command is "DD.GET=EP000A 01", and the reply is the byte as two
                // hex digits.
                s = string.Format("DD.GET=EP{0:X4} 01\r", 0x0A+i);
                Risposta = InviaRicevi(s, 1);
                Risposta=Risposta.Trim();
                ch=(char)HexToIntDef(Risposta,255);
                if (ch == 255)
                {
                    SerN="";
                    break;
                }
                SerN += ch.ToString();
            }
            NumeroSeriale = SerN;
            return SerN;
        }

        /// <summary>
        /// Writes SerN[0] to SerN[11] to addresses 0x0A to 0x15 as two hex digits each. SerN needs
        /// at least 12 characters, characters past the twelfth are not written, and the replies are
        /// not checked.
        /// </summary>
        public void ScriviNumeroSeriale(string SerN)
        {
            string Risposta, s;
            int LunghezzaSeriale = 0x000C;    // è sempre lungo 12 caratteri
            NumeroSeriale = SerN;

            for (int i = 0; i < LunghezzaSeriale; i++)
            {
                s = string.Format("DD.SET=EP{0:X4} {1:X2}\r", 0x0A+i, (int)SerN[i]);
                Risposta = InviaRicevi(s, 1);
            }
        }

        /// <summary>
        /// Only the first serial byte is set to 0xFF, which is enough for LeggiNumeroSeriale to
        /// stop at once and return "".
        /// </summary>
        public void AnnullaNumeroSeriale()
        {
            string Risposta, s;
            int LunghezzaSeriale = 0x000C;    // è sempre lungo 12 caratteri
            NumeroSeriale = "";

            s = string.Format("DD.SET=EP{0:X4} {1:X2}\r", 0x0A, 255);
            Risposta = InviaRicevi(s, 1);
        }
        /// <summary>
        /// DD.RESET=0 here and DD.RESET=1 in ResetHw differ only in that argument; the reply is
        /// read but not checked.
        /// </summary>
        public void ResetSw()
        {
            string s, r;

            s = "DD.RESET=0\r";
            r = InviaRicevi(s, 1);
        }
        public void ResetHw()
        {
            string s, r;

            s = "DD.RESET=1\r";
            r = InviaRicevi(s, 1);
        }

        public bool SystemSetup()
        {
            string s, r;
            bool Res = false;

            // The reply to this command may take up to six minutes (360000 ms), so the read
            // timeout is raised first and restored afterwards, even when the reply is not OK.
            TimeoutRicevi(360000);
            s = "DD.RESET=9573\r";
            r = InviaRicevi(s, 1);
            if (r.Trim() == "OK") Res = true;
            DefaultTimeoutRicevi();
            return Res;
        }

        public void SalvaInRipristinoImpostazioni()
        {
            string s, r;
            // Same pattern with a 10 s window for the DD.SRIP reply, which is not checked.
            TimeoutRicevi(10000);
            s = "DD.SRIP\r";
            r = InviaRicevi(s, 1);
            DefaultTimeoutRicevi();
        }

        /// <summary>
        /// Parses the fixed layout dd-mm-yy hh:mm:ss by position (0, 3, 6, 9, 12, 15) and adds 2000
        /// to a two-digit year. A reply that begins "00-00-00", is too short or has an invalid
        /// field returns the 1900 sentinel instead of throwing.
        /// </summary>
        public static DateTime ConvertiDataOra(string sIn)
        {
            Int16 g, m, a, hh, mm, ss;
            DateTime Dt, DtOut;
            Boolean IsOk = false;
            Dt = new DateTime(1900, 1, 1, 0, 0, 0);
            DtOut = Dt;
            try
            {
                sIn = sIn.Trim();
                if (sIn.Substring(0, 8) != "00-00-00")
                {
                    g = Convert.ToInt16(sIn.Substring(0, 2));
                    m = Convert.ToInt16(sIn.Substring(3, 2));
                    a = Convert.ToInt16(sIn.Substring(6, 2));
                    if (a < 100) a += 2000;
                    hh = Convert.ToInt16(sIn.Substring(9, 2));
                    mm = Convert.ToInt16(sIn.Substring(12, 2));
                    ss = Convert.ToInt16(sIn.Substring(15, 2));
                    DtOut = new DateTime(a, m, g, hh, mm, ss);
                    IsOk = true;
                }
            }
            catch
            {
                IsOk = false;
            }
            if (IsOk)
            {
                Dt = DtOut;
            }

            return Dt;
        }
        // Legge dal device la data, 
        // restituisce 01-01-1900 in caso di errore
        public DateTime LeggiDataOra()
        {
            string s;
            short s1, s2, s3, s4, s5, s6;

            // Sends DD.GTIME and parses the one-line reply with ConvertiDataOra, so an empty or
            // malformed reply comes back as the 1900 sentinel rather than as an error.
            IsDataValida = false;
            s = "DD.GTIME\r";
            s = InviaRicevi(s, 1);

            DateTime Dt;

            Dt = ConvertiDataOra(s);
            IsDataValida = true;

            return Dt;
        }

        /// <summary>
        /// Builds "dd mm yy hh mm ss w" with two digits each; the year is taken modulo 100, w is
        /// the weekday, and milliseconds are dropped.
        /// </summary>
        public static string FormattaDataOra(DateTime Dt)
        {
            int g, m, a, h, l, s, ms, d;
            string ss;
            Boolean IsErr = false;

            a = Dt.Year;
            m = Dt.Month;
            g = Dt.Day;
            h = Dt.Hour;
            l = Dt.Minute;
            s = Dt.Second;
            ms = Dt.Millisecond;
            d = (int)Dt.DayOfWeek;
            // DayOfWeek numbers Sunday as 0; turning that into 7 makes the range Monday 1 through
            // Sunday 7.
            if (d == 0) d = 7;
            a = a % 100;
            return String.Format("{0:d2} {1:d2} {2:d2} {3:d2} {4:d2} {5:d2} {6:d2}",
                g, m, a, h, l, s, d);
        }
        /// <summary>
        /// Sends the formatted time as DD.STIME and reports whether the device answered OK.
        /// </summary>
        public bool ImpostaDataOra(DateTime Dt)
        {

            string s, r, tt;
            bool Res = false;

            tt = FormattaDataOra(Dt);
            r = "DD.STIME=" + tt + "\r";
            s = InviaRicevi(r, 1);
            if (s.Trim() == "OK") Res = true;
            return Res;
        }
        /// <summary>
        /// The base version leaves bmp untouched and reports success; an override supplies a real
        /// capture.
        /// </summary>
        public virtual bool ScreenSnapshot(ref System.Drawing.Bitmap bmp)
        {
            return true;
        }

        /// <summary>
        /// Same for sending an image: the base reports success without sending anything.
        /// </summary>
        public virtual bool ScreenSend(ref System.Drawing.Bitmap bmp)
        {
            return true;
        }

        // Premi il tasto, 42 per ON/OFF gialloblu
        public bool PremiTasto(int tasto)
        {
            string s;
            bool Res = false;

            // The key code goes straight into "DD.CMD=T n", and only an exact OK reply counts.
            s = InviaRicevi(String.Format("DD.CMD=T {0}\r", tasto), 1);
            if (s.Trim() == "OK") Res = true;

            return Res;
        }

        // Cambia il valore del encoder, positivo una tacca a dx, negativo a sx
        public bool CambiaEncoder(int differenza)
        {
            string s;
            bool Res = false;

            // Sends "DD.CMD=E n" with the signed step count, so -2 sends "DD.CMD=E -2".
            s = InviaRicevi(String.Format("DD.CMD=E {0}\r", differenza), 1);
            if (s.Trim() == "OK") Res = true;

            return Res;
        }

        // Legge le stats di sistema
        public virtual bool LeggiStats(int NoStats)
        {
            string s = "";
            // Res starts true and only the stat 8 branch can set it to false, so any other
            // NoStats, known or not, returns true.
            bool Res = true;

            switch (NoStats)
            {
                // IN morsetti, out morsetti, tipo di visore
                case 0:
                    s = InviaRicevi("DD.STAT=0\r", 1);
                    s = s.Trim();
                    if (s == "" || s == "ERROR\r\n")
                    {
                    }
                    else
                    {
                    }
                    break;
                // numero di moduli visualizzabili, numero di canali peso
                case 1:
                    s = InviaRicevi("DD.STAT=1\r", 1);
                    s = s.Trim();
                    if (s == "" || s == "ERROR\r\n")
                    {
                    }
                    else
                    {
                    }
                    break;
                // parametri settati generici, parametri settati canali Peso, sofware rev
                case 2:
                    s = InviaRicevi("DD.STAT=2\r", 2);
                    s = s.Trim();
                    if (s == "" || s == "ERROR\r\n")
                    {
                    }
                    else
                    {
                    }
                    break;
                // lista strutture, nomi liste strutture, software name, software vers
                case 3:
                    s = InviaRicevi("DD.STAT=3\r", 2);
                    s = s.Trim();
                    if (s == "" || s == "ERROR\r\n")
                    {
                    }
                    else
                    {
                    }
                    break;
                // legge massimo numero di parametri numerici, parametri-canale e parametri.    
                case 8:
                    s = InviaRicevi("DD.STAT=8\r", 1).Trim();
                    // The reply is "channels;common;total[;structures]"; "EOF" marks a device
                    // without this stat, which is treated as 2 weight channels and returns false,
                    // as a reply with fewer than three fields does.
                    if (s != "" && s != "ERROR" && s != "EOF" && s.Split(';').Length >= 3)
                    {
                        string[] ss;
                        ss = s.Split(new char[] { ';' });
                        NumeroChPeso = StrToIntDef(ss[0], 0);
                        NumeroParComuni = StrToIntDef(ss[1], 0);
                        NumeroTotaleParametri = StrToIntDef(ss[2], 0);
                        if (ss.Length>3)
                            NumeroTotaleStrutture = StrToIntDef(ss[3], 0);
                    }
                    else
                    {
                        if (s == "EOF") NumeroChPeso = 2;
                        Res = false;
                    }
                    break;
            }
            return Res;

        }
        /// <summary>
        /// Returns the raw I/O settings list, read until the timeout and trimmed, without parsing
        /// it.
        /// </summary>
        public string LeggiInOutSettings()
        {
            string s = "";
            s = InviaRicevi("DD.STAT=4\r", 0);
            s = s.Trim();
            return s;
        }

        /// <summary>
        /// The reply is "outputs;inputs", outputs first; "", "ERROR" and "EOF" return false and
        /// leave the counts unchanged.
        /// </summary>
        public bool LeggiInOutNumero()
        {
            string s = "";
            int NumIn = 0, NumOu = 0;
            // NumeroOut, NumeroIn
            s = InviaRicevi("DD.STAT=6\r", 1);
            s = s.Trim();
            if (s != "" && s != "ERROR" && s!="EOF")
            {
                string[] ss;
                ss = s.Split(new char[] { ';' });
                NumOu = StrToIntDef(ss[0], 0);
                NumIn = StrToIntDef(ss[1], 0);
                NumeroIn = NumIn;
                NumeroOut = NumOu;
                return true;
            }
            else 
                return false;
        }

        /// <summary>
        /// Reads in three steps, each depending on the one before: the counts (STAT=6), the
        /// selectable function names (STAT=5, one line per input and output plus one), then the
        /// settings (STAT=4, read until timeout). It returns false only when the counts cannot be
        /// read; a settings row that fails to parse clears the whole list but still returns true.
        /// </summary>
        public bool LeggiInOutSettings(ref List<InOut> lista)
        {
            string s = "";
            int NumIn = 0, NumOu = 0;
            string[] ss;
            if (!LeggiInOutNumero()) 
                return false;
                
            NumIn=NumeroIn;
            NumOu=NumeroOut;
            // Waits for exactly NumOu + NumIn + 1 lines; 4 outputs and 6 inputs wait for 11.
            s = InviaRicevi("DD.STAT=5\r", NumOu + NumIn + 1);
            s = s.Trim();
            // Function names are indexed by line position, so InOut.Valore selects
            // NomiInOut[Valore].
            NomiInOut = s.Split(new char[] { '\r', '\n' },
                        StringSplitOptions.RemoveEmptyEntries);

            // leggi lista settings
            s = InviaRicevi("DD.STAT=4\r", 0);
            s = s.Trim();
            if (s != "" && s != "ERROR\r\n")
            {
                try
                {
                    lista.Clear();
                    string[] ss2 = s.Split(new char[] { '\r' });
                    for (int j = 0; j < ss2.GetLength(0); j++)
                    {
                        string ss3 = ss2[j].Trim();
                        InOut par1 = new InOut();
                        // A row such as "O03:5,2" splits into the name "O03", the value 5, the
                        // index 2 and an optional fourth field, the board number.
                        string[] Riga = ss3.Split(new char[] { ':', ',', ';' });
                        par1.Nome = Riga[0].Trim();
                        par1.Valore = Convert.ToInt32(Riga[1]);
                        // A value past the known names is reset to 0, so ValString always reads an
                        // existing name.
                        if (par1.Valore >= NomiInOut.GetLength(0)) par1.Valore = 0;
                        par1.ValString=NomiInOut[par1.Valore];
                        if (Riga.GetLength(0) > 3) par1.NoScheda = Convert.ToInt32(Riga[3]);
                        int fix = 0;
                        // A name starting with '-' is a push-button in group 1; its third
                        // character, A to D, gives the numbers 1 to 4.
                        if (par1.Nome[0] == '-')
                        {	// pulsanti
                            par1.Gruppo = 1;
                            if (par1.Nome[2] == 'A') par1.Numero = 1;
                            if (par1.Nome[2] == 'B') par1.Numero = 2;
                            if (par1.Nome[2] == 'C') par1.Numero = 3;
                            if (par1.Nome[2] == 'D') par1.Numero = 4;
                            fix++;
                        }
                        // Outputs (group 2) and inputs (group 3) take their number from the two
                        // digits after the letter, so "O03" is output 3, and their Indice from the
                        // third field.
                        if (par1.Nome[0] == 'O')
                        {
                            par1.Gruppo = 2;
                            par1.Indice = Convert.ToInt32(Riga[2]);
                            par1.Numero = StrToIntDef(par1.Nome.Substring(1, 2), 0)+fix;
                        }

                        if (par1.Nome[0] == 'I')
                        {
                            par1.Gruppo = 3;
                            par1.Indice = Convert.ToInt32(Riga[2]);
                            par1.Numero = StrToIntDef(par1.Nome.Substring(1, 2), 0)+fix;

                        }

                        par1.Modificato = false;
                        lista.Add(par1);
                    }

                }
                catch
                {
                    // Any row that fails to parse discards every row, leaving an empty list rather
                    // than a partial one.
                    lista.Clear();
                }
            }
            return true;
        }

        // Dati dell'IO, 
        // restituisce false in caso di errore
        public bool ScriviInOutSettings(InOut io)
        {
            bool Res = false;
            // With Nome "O03", Valore 5 and Indice 2 this sends "DD.SIO=O03 05 02"; Modificato is
            // cleared only on an OK reply.
            string s = "DD.SIO=";
            s = s + io.Nome + " " + string.Format("{0:d2}", io.Valore);
            s = s + " " + string.Format("{0:d2}", io.Indice);
            s += "\r";
            string sRisp = InviaRicevi(s, 1);
            if (sRisp.Trim() == "OK")
            {
                io.Modificato = false;
                Res = true;
            }
            else
                Res = false;
            return Res;
        }

        /// <summary>
        /// Upper-case O switches output io.Numero on and lower-case o switches it off. io.Stato
        /// changes only when the device answers OK, so it never records a state the device refused.
        /// </summary>
        public bool SettaOut(InOut io, int NewStato)
        {
            string Risposta;
            int u;
            DefaultTimeoutRicevi();
            //Out On
            if (NewStato > 0)
            {
                Risposta = String.Format("DD.CMD=O {0}\r", io.Numero);
            }
            else
            // Off
            {
                Risposta = String.Format("DD.CMD=o {0}\r", io.Numero);
            }
            Risposta = InviaRicevi(Risposta, 1);

            if (Risposta.Trim() != "OK")
            {
                return false;
            }
            else
            {
                io.Stato = NewStato;
                return true;
            }
        }

        /// <summary>
        /// Same letter-case rule as SettaOut, with V and v for virtual outputs; no local state is
        /// kept.
        /// </summary>
        public bool SettaOutV(int VirtualOutNo, bool NewStato)
        {
            string Risposta;
            DefaultTimeoutRicevi();
            //Out On
            if (NewStato)
            {
                Risposta = String.Format("DD.CMD=V {0}\r", VirtualOutNo);
            }
            else
            // Off
            {
                Risposta = String.Format("DD.CMD=v {0}\r", VirtualOutNo);
            }
            Risposta = InviaRicevi(Risposta, 1);

            if (Risposta.Trim() != "OK")
            {
                return false;
            }
            else 
            {
                return true;
            }        
        }
        /// <summary>
        /// "DD.CMD=j n" reads virtual inputs and LeggIn's "DD.CMD=i n" reads real ones. A reply
        /// that is not an integer returns 0; surrounding CR/LF is accepted by the integer parse.
        /// </summary>
        public int LeggiInV(int VirtualInNo)
        {
            string Risposta;
            DefaultTimeoutRicevi();
            Risposta = String.Format("DD.CMD=j {0}\r", VirtualInNo);
            Risposta = InviaRicevi(Risposta, 1);
            return StrToIntDef(Risposta, 0);
        }

        public int LeggiIn(int InNo)
        {
            string Risposta;
            DefaultTimeoutRicevi();
            Risposta = String.Format("DD.CMD=i {0}\r", InNo);
            Risposta = InviaRicevi(Risposta, 1);
            return StrToIntDef(Risposta,0);
        }

        #region Parametri

        /// <summary>
        /// Full parameter list, read until the timeout and returned untrimmed.
        /// </summary>
        public string ListaParametri()
        {
            string s;

            s = "DD.PLST=0\r";
            s = InviaRicevi(s, 0);

            return s;
        }
        // Restituisce tutti i numeri di parametri modificati dal default
        // restituisce ""  in caso di errore
        // Singoli parametri separati da \r\n
        public string ListaParametriModificati()
        {
            string s;

            // Argument 1 asks for the changed parameters only, in the reply format described
            // above.
            s = "DD.PLST=1\r";
            s = InviaRicevi(s, 0);

            return s;
        }

        /// <summary>
        /// Dato.ToString uses the current culture, so on a comma-decimal PC 12.5 becomes "12,5".
        /// The replace turns it into "12.5" before "DD.WPAR=007 12.5" is sent for parameter 7.
        /// </summary>
        public bool ScriviParametro(int NumPar, double Dato)
        {
            string s, s1, Risp;
            s1 = Dato.ToString();
            bool Res = false;

            System.Text.StringBuilder ss = new StringBuilder(s1, 20);
            ss.Replace(',', '.');
            s1 = ss.ToString();

            s = string.Format("DD.WPAR={0:d3} {1}\r\n", NumPar, s1);
            Risp = InviaRicevi(s, 1);
            if (Risp.Trim() == "OK")
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// The value text depends on the unit: "Text" is converted to the device character set with
        /// SubSetLingua, "Date" is sent as stored, and anything else is sent as a number with a dot
        /// decimal. The parameter is addressed by its ID when it has one, otherwise by its
        /// three-digit number, and Modificato is cleared only on OK.
        /// </summary>
        public bool ScriviParametro(Parametro par)
        {
            string s, Risp;
            string ss;

            if (par.UnitaMisura == "Text")
            {
                ss = fontConverter.UnicodeToDigidevice(par.ValoreStringa,
                SubSetLingua);
            }
            else
            {
                if (par.UnitaMisura == "Date") ss = par.ValoreStringa;
                else
                {
                    ss = par.Valore.ToString();
                    System.Text.StringBuilder s1 = new StringBuilder(ss, 20);
                    s1.Replace(',', '.');
                    ss = s1.ToString();
                }
            }
            if (par.ID.Trim() == "")
                s = string.Format("DD.WPAR={0:d3} {1}\r\n", par.Numero, ss);
            else
                s = string.Format("DD.WPAR={0} {1}\r\n", par.ID, ss);
            Risp = InviaRicevi(s, 1);
            if (Risp.Trim() == "OK")
            {
                par.Modificato = false;
                return true;
            }
            else
                return false;

        }
        // Legge il parametro segnato a destra della relativa scritta,
        // numero parametro assoluto
        // restituisce false in caso di errore
        public bool LeggiParametro(int NumPar, ref double Dato)
        {
            string s, r;
            bool Res = false;
            // The reply layout is "name;unit;value;...", as decoded in DecodeParametro; only the
            // third field is used here.
            s = string.Format("DD.RPAR={0:###}\r\n", NumPar);
            r = InviaRicevi(s, 1);
            r = r.Trim();
            try
            {
                // A reply starting "ER" returns false with Dato unchanged; an empty reply or one
                // with too few fields throws inside the try and returns false with Dato set to 0.
                if (r.Substring(0, 2) != "ER")
                {
                    string[] DatiPar;
                    DatiPar = r.Split(new char[] { ';' });

                    Dato = StrToDouble(DatiPar[2]);

                    Res = true;
                }
            }
            catch
            {
                Dato = 0.0d;
            }

            return Res;
        }

        // Decodifica la risposta del parametro
        // restituisce false in caso di errore
        private bool DecodeParametro(string Str, ref Parametro par)
        {
            string[] DatiPar;
            string s;
            bool Res = false;
            try
            {
                // Rejects "ER..." and "EOF" replies. A reply shorter than three characters,
                // including "", throws on Substring and returns false, which is how the list reads
                // find their end.
                if (Str.Substring(0, 2) != "ER" && Str.Substring(0, 3) != "EOF")
                {
                    DatiPar = Str.Split(new char[] { ';' });
                    // Fields: 0 name, 1 unit, 2 value, 3 minimum, 4 maximum, 5 default, 6 step, 7
                    // group, then the optional 8 channel and 9 ID.
                    if (DatiPar.GetLength(0) >= 8)
                    {
                        par.Nome = fontConverter.DigideviceToUnicode(DatiPar[0], SubSetLingua);
                        par.UnitaMisura = fontConverter.DigideviceToUnicode(DatiPar[1].Trim(), SubSetLingua);
                        par.Minimo = StrToDouble(DatiPar[3]);
                        par.Massimo = StrToDouble(DatiPar[4]);
                        par.Default = StrToDouble(DatiPar[5]);
                        par.Step = StrToDouble(DatiPar[6]);
                        par.Gruppo = StrToIntDef(DatiPar[7], 0);
                        par.Valore = StrToDouble(DatiPar[2]);
                        // A reply without an ID field clears par.ID, so later reads and writes of
                        // this parameter use its number.
                        if (DatiPar.GetLength(0)> 8)
                        {
                            par.Ch = StrToIntDef(DatiPar[8],0);
                        }
                        if (DatiPar.GetLength(0) > 9)
                        {
                            par.ID = DatiPar[9].Trim();
                        }
                        else
                            par.ID = "";
                        // An ENUM value is an index into a list of names fetched now: Massimo + 1
                        // lines are read, one per value from 0 to Massimo, so Massimo 3 waits for
                        // four names. Structure members use DD.FPIND with the structure and
                        // parameter numbers; other parameters use DD.FPAR, by ID or by number.
                        if (par.UnitaMisura == "ENUM")
                        {
                            if (par.Struttura == 0)
                            {
                                if (par.ID != "")
                                    s = string.Format("DD.FPAR={0}\r\n", par.ID);
                                else
                                    s = string.Format("DD.FPAR={0:d3}\r\n", par.Numero);

                            }
                            else
                            {
                                s = string.Format("DD.FPIND={0:d2} {1:d3}\r\n",
                                    par.Struttura, par.Numero);
                            }
                            Str = InviaRicevi(s, (int)par.Massimo+1);
                            Str = Str.Trim();
                            Str= fontConverter.DigideviceToUnicode(Str, SubSetLingua);
                            par.ListaValori = Str.Split(new char[] { '\r', '\n' },
                                StringSplitOptions.RemoveEmptyEntries);
                        }
                        if (par.UnitaMisura == "Text")
                        {
                            par.Valore = 0;
                            par.ValoreStringa = fontConverter.DigideviceToUnicode(DatiPar[2], SubSetLingua);
                        }
                        if (par.UnitaMisura == "Date")
                        {
                            par.Valore = 0;
                            par.ValoreStringa = DatiPar[2].Trim();
                        }
                        // Text and Date replace the numeric value with 0 and keep the raw field as
                        // a string; every decoded parameter starts out unmodified.
                        par.Modificato = false;
                    }
                    Res = true;
                }
            }
            catch
            {
                Res = false;
            }
            return Res;
        }



        // Legge il parametro segnato a destra della relativa scritta,
        // numero parametro assoluto
        // restituisce false in caso di errore
        public bool LeggiParametro(int NumPar, ref Parametro par)
        {
            string s, r;
            // par.Numero is set before sending, so the ENUM request in DecodeParametro names the
            // same parameter.
            par.Numero = NumPar;
            s = string.Format("DD.RPAR={0:###}\r\n", par.Numero);
            r = InviaRicevi(s, 1);
            r = r.Trim();
            return DecodeParametro(r, ref par);
        }

        // Legge il parametro segnato a destra della relativa scritta,
        // numero parametro assoluto
        // restituisce false in caso di errore
        public bool LeggiParametro(ref Parametro par)
        {
            string s, r;
            // The ID takes priority over Numero, the same rule ScriviParametro uses.
            if (par.ID != "")
                s = string.Format("DD.RPAR={0}\r\n", par.ID);
            else
                s = string.Format("DD.RPAR={0:###}\r\n", par.Numero);
            r = InviaRicevi(s, 1);
            r = r.Trim();
            return DecodeParametro(r, ref par);
        }

        public bool LeggiListaParametri(ref List<Parametro> lista)
        {
            // 300 is the upper bound used when DD.STAT=8 fails; a successful stat replaces it with
            // the device's own total.
            this.NumeroTotaleParametri = 300;
            // legge nomi gruppi
            LeggiNomiGruppi();
            LeggiStats(8);
            lista.Clear();
            for (int i = 0; i < this.NumeroTotaleParametri; i++)
            {
                Parametro par1 = new Parametro();
                par1.Numero = i;
                // The first parameter that cannot be read ends the list, so a gap in the numbering
                // cuts the list short.
                if (!LeggiParametro(ref par1))
                {
                    break;
                }
                try
                {
                    // Group names are looked up by group number; a group without a name leaves
                    // NomeGruppo as it was instead of failing the read.
                    par1.NomeGruppo = NomiGruppi[par1.Gruppo];
                }
                catch { }
                lista.Add(par1);
            }
            return true;
        }

        /// <summary>
        /// Asks for group names 0 to 9 and stops at the first empty or EOF reply. The return value
        /// is always false, so callers use NomiGruppi, not the result.
        /// </summary>
        public bool LeggiNomiGruppi()
        {
            string s;
            string NomiIn = "";

            // legge nomi gruppi
            for (int i = 0; i < 10; i++)
            {
                s = "DD.GPAR=" + string.Format("{0:###}", i) + "\r\n";
                s = InviaRicevi(s, 1);
                s = s.Trim();
                if (s == "" || s == "EOF")
                {
                    break;
                }
                NomiIn = NomiIn + this.fontConverter.DigideviceToUnicode(s, SubSetLingua) + "\r\n";
            }

            // The names are joined with CRLF and split again with empty entries removed, so
            // NomiGruppi[i] is group i only while no converted name is empty or contains a line
            // break.
            NomiGruppi = NomiIn.Split(new char[] { '\r', '\n' },
                StringSplitOptions.RemoveEmptyEntries);
            return false;
        }

        #region Strutture
        /// <summary>
        /// Same value encoding as ScriviParametro, addressed by structure, instance index and
        /// parameter number, e.g. "DD.WPIND=01 00 005 12.5".
        /// </summary>
        public bool ScriviParametroStruttura(Parametro par)
        {
            string s, Risp;
            string ss;

            if (par.UnitaMisura == "Text")
            {
                ss = this.fontConverter.UnicodeToDigidevice(par.ValoreStringa,
                SubSetLingua);
            }
            else
            {
                if (par.UnitaMisura == "Date") ss = par.ValoreStringa;
                else
                {
                    ss = par.Valore.ToString();
                    System.Text.StringBuilder s1 = new StringBuilder(ss, 20);
                    s1.Replace(',', '.');
                    ss = s1.ToString();
                }
            }
            s = string.Format("DD.WPIND={0:d2} {1:d2} {2:d3} {3}\r\n",
                par.Struttura, par.IndiceStruttura, par.Numero, ss);
            Risp = InviaRicevi(s, 1);
            if (Risp.Trim() == "OK")
            {
                par.Modificato = false;
                return true;
            }
            else
                return false;

        }

        public bool LeggiParametroStruttura(ref Parametro par)
        {
            string s, r;

            // Reads one member of one structure instance with "DD.RPIND=ss ii nnn" and decodes it
            // as a normal parameter.
            s = string.Format("DD.RPIND={0:d2} {1:d2} {2:d3}\r\n",
                par.Struttura, par.IndiceStruttura, par.Numero);

            r = InviaRicevi(s, 1);
            r = r.Trim();
            return DecodeParametro(r, ref par);
        }


        /// <summary>
        /// Reads parameters 0, 1, 2 and so on of one structure instance until the first failure,
        /// and returns how many were read. 0 means that structure or instance does not exist, which
        /// CaricaDatiBundle relies on to stop.
        /// </summary>
        public int LeggiListaStruttura(int nStruttura, int indice, ref List<Parametro> lista)
        {
            LeggiNomiGruppi();
            lista.Clear();
            int i = 0;
            while (true)
            {
                Parametro par1 = new Parametro();
                par1.Numero = i;
                par1.Struttura = nStruttura;
                par1.IndiceStruttura = indice;
                if (!LeggiParametroStruttura(ref par1))
                {
                    break;
                }
                try
                {
                    par1.NomeGruppo = NomiGruppi[par1.Gruppo];
                }
                catch { }
                lista.Add(par1);
                i++;
            }
            return lista.Count;
        }

        // esegue soltanto solo quelli modificati o tutti sempre con ID
        public int ScriviListaStruttura(int nStruttura, int indice,
            ref List<Parametro> lista, bool SoloModificati)
        {
            int NoImpostati = 0;
            int NoScritti = 0;

            // The structure and index are written into each entry before sending, so a list can be
            // written to a different instance than the one it was read from.
            foreach (Parametro par in lista)
            {
                par.Struttura = nStruttura;
                par.IndiceStruttura = indice;
                // SoloModificati=true writes only modified entries and false writes
                // all of them. The return value counts the writes that succeeded.
                if ((par.Modificato == true) || (SoloModificati == false))
                {
                    NoImpostati++;
                    if (ScriviParametroStruttura(par)) NoScritti++;
                }
            }
            return NoScritti;
        }

        /// <summary>
        /// Reads parameter 0 of instances 0 to 199 as the instance name and stops at the first
        /// failure. Instance 0 named "ABC" gives "01 - ABC", and an empty name gives "01 - ( free
        /// )".
        /// </summary>
        public List<string> LeggiListaNomiStruttura(int strutt)
        {
            List<string> lista = new List<string>();
            lista.Clear();
            Parametro par;
            par = new Parametro();
            par.Struttura = strutt;
            par.Numero = 0;
            
            for (int i = 0; i < 200; i++)
            {
                par.IndiceStruttura = i;
                if (LeggiParametroStruttura(ref par))
                {
                    string s= par.ValoreStringa;
                    if (s == "") s = "( free )";
                    lista.Add(string.Format("{0:d2} - {1}", i + 1, s));
                }
                else
                {
                    break;
                }
            }
            return lista;
        }

        #endregion

        #endregion
        #region Eventi

        /// <summary>
        /// Reads the event log until the timeout. The next four methods send DD.EVNT with 1 to 4 to
        /// clear the log, clear the user counters, clear the global counters and read the counters.
        /// </summary>
        public string LeggiListaEventi()
        {
            string s;

            s = "DD.EVNT=0\r";
            s = InviaRicevi(s, 0);
            return s;
        }
        public bool AzzeraListaEventi()
        {
            string s, Risp;

            s = "DD.EVNT=1\r";
            Risp = InviaRicevi(s, 1);
            if (Risp.Trim() == "OK") return true;
            else return false;
        }
        public bool AzzeraContatoriEventiUtente()
        {
            string s, Risp;

            s = "DD.EVNT=2\r";
            Risp = InviaRicevi(s, 1);
            if (Risp.Trim() == "OK") return true;
            else return false;
        }
        public bool AzzeraContatoriEventiGlobali()
        {
            string s, Risp;

            s = "DD.EVNT=3\r";
            Risp = InviaRicevi(s, 1);
            if (Risp.Trim() == "OK") return true;
            else return false;
        }
        public string LeggiContatoriEventi()
        {
            string s;

            s = "DD.EVNT=4\r";
            s = InviaRicevi(s, 0);
            return s;
        }
        /// <summary>
        /// The base report reads DD.WBOX until the timeout; device types can override it.
        /// </summary>
        public virtual string LeggiReport()
        {
            string s;
            s = "DD.WBOX\r";
            s = InviaRicevi(s, 0);
            return s;
        }
        /// <summary>
        /// Builds the report in section order, each section needing its own exchange: the serial
        /// number (which also updates NumeroSeriale), the identity, the parameter list, the event
        /// list, and finally the device time next to the PC time.
        /// </summary>
        public virtual string GeneraReport()
        {
            string Crlf = "\r\n";
            StringBuilder sr = new StringBuilder();

            LeggiNumeroSeriale();
            sr.Append(Crlf + Crlf + "[Dati Generali]" + Crlf + Crlf);
            sr.Append("VIS=" + NumeroSeriale +  Crlf);
            sr.Append(Crlf);
            sr.Append(NomeVisore + Crlf + VersioneText + Crlf);

            sr.Append(Crlf + Crlf + "[Parametri]" + Crlf + Crlf);
            sr.Append(ListaParametri() + Crlf);

            sr.Append(Crlf + Crlf + "[Eventi]" + Crlf + Crlf);
            sr.Append(LeggiListaEventi() + Crlf);

            sr.Append(Crlf + Crlf + "[DataOra]" + Crlf + Crlf);
            sr.Append("System DateTime: " + LeggiDataOra().ToString() + Crlf);
            sr.Append("Report DateTime: " + DateTime.Now.ToString() + Crlf);
            return sr.ToString();

        }
        #endregion
        // Uploader più generico, da usare con la FBUS direttamente, non necesita il puntoTab aperto
        // inoltre apre sempre la barra di avanzamento automaticamente.
        public void FirmwareUpdate(string FileName)
        {
            // k remembers the last progress value drawn, so the bar is redrawn only when the value
            // changes.
            long k = -2;
              if (IsobusCF != null)
            {
                // ISOBUS path: starts the update with argument 0xfd through the control function,
                // then polls it, pumping window messages with DoEvents so the progress form stays
                // responsive.
                IsobusCF.FirmwareUpdate(FileName, 0xfd);
                FormProg fm = new FormProg();
                fm.Show();
                fm.Testo("Wait please.");
                while (IsobusCF.FirmwareUpdate_IsInProgress())
                {
                    Application.DoEvents();
                    if (k !=
                        IsobusCF.ETP_Progress)
                    {
                        // The bar range is the size in KiB plus one, and the position is the
                        // progress in KiB.
                        fm.SettaBarra((int)(IsobusCF.ETP_Size / 1024) + 1);
                        fm.Barra((int)(IsobusCF.ETP_Progress / 1024));
                    }
                    k = IsobusCF.ETP_Progress;
                }
                fm.Testo("Ok - Programmed.");
                DefaultTimeoutRicevi();
                aggFirmware = false;
                fm.Close();
            }
            else
            {
                // The serial/TCP path needs the device to answer DD first unless XModemDirect is
                // set; otherwise nothing happens and no message is shown.
                if (TestPresenza() || XModemDirect == true)
                {
                    // Set before the thread starts, so the background reconnect cannot swap the
                    // stream during the transfer.
                    aggFirmware = true;
                    ThreadXModem xMod;

                    xMod = new ThreadXModem(FileName, this);
                    Thread recThread = new Thread(xMod.ThreadProc);
                    FormProg fm = new FormProg();
                    fm.Show();
                    fm.Testo("Wait please.");
                    // A 300000-byte file gives 300000 >> 10 = 292, so the bar range is 293.
                    fm.SettaBarra((int)(xMod.DataFileLength >> 10) + 1);
                    recThread.Start();
                    // The UI thread spins here until the worker changes bResult. DoEvents runs
                    // only when ProgressKb changes, so the form is not repainted between changes.
                    while (xMod.bResult == ThreadXModem.XM_IN_CORSO)
                    {
                        if (k != xMod.ProgressKb)
                        {
                            fm.Barra(xMod.ProgressKb);
                            Application.DoEvents();
                        }
                        k = xMod.ProgressKb;
                    }
                    // XM_FINE_USER is reported as ended by the user, and any value other than it
                    // and XM_FINE_OK is reported as an error.
                    switch (xMod.bResult)
                    {
                        case ThreadXModem.XM_FINE_OK:
                            fm.Testo("Ok - Programmed.");
                            break;
                        case ThreadXModem.XM_FINE_USER:
                            fm.Testo("Terminate by user.");
                            break;
                        default:
                            fm.Testo("Error.");
                            break;
                    }
                    // Both paths restore the default receive timeout, because GetByte leaves
                    // ddStream with the last XModem timeout.
                    DefaultTimeoutRicevi();
                    aggFirmware = false;
                    fm.Close();
                }
            }
        }

        // legge nomi dei set di impianti
        public string LeggiNomeImpianto(int NumCanale)
        {
            string s, Risp;
            // The channel number is formatted with at least one digit, e.g. "DD.NAME=G2".
            s = string.Format("DD.NAME=G{0:d1}\r", NumCanale);
            Risp = InviaRicevi(s, 1);
            return Risp.Trim();
        }

        // scrive nomi dei set di impianti
        public bool ScriviNomeImpianto(int NumCanale, string NomeImpianto)
        {
            string s, Risp, dd;
            bool Res = false;

            // The name is always 18 characters: longer names are cut without trimming, and shorter
            // ones are trimmed and padded with spaces, so "Line" becomes "Line" plus 14 spaces.
            if (NomeImpianto.Length > 18)
            {
                NomeImpianto = NomeImpianto.Substring(0, 18);
            }
            else
            {
                dd = NomeImpianto.Trim();
                NomeImpianto = dd.PadRight(18, ' ');
            }
            s = String.Format("DD.NAME=S{0:d1} {1:s}\r",
                NumCanale, NomeImpianto);
            Risp = InviaRicevi(s, 1);
            if (Risp.Trim() == "OK") Res = true;
            return Res;
        }

        /// <summary>
        /// Sends "DD.GET=EPaaaa nn", and the reply must be exactly two hex digits per byte. For 4
        /// bytes at 0x0100 the command is "DD.GET=EP0100 04", and a reply of "0A1B2C3D" fills
        /// buffer[0..3] with 0A, 1B, 2C, 3D. buffer must hold NumDati bytes, and a non-hex pair
        /// becomes 0.
        /// </summary>
        public bool LeggiEEProm(ref byte[] buffer, int Indirizzo, int NumDati)
        {
            string Risp, s;

            s = string.Format("DD.GET=EP{0:X4} {1:d2}\r", Indirizzo, NumDati);
            Risp = InviaRicevi(s, 1).Trim();
            if (Risp.Length == NumDati + NumDati)
            {
                for (int i = 0, j = 0; i < NumDati; i++, j = j + 2)
                {
                    buffer[i] = (byte)HexToIntDef(Risp.Substring(j, 2), 0);
                }
                return true;
            }
            else return false;
        }
        public float LeggiEEPromFloat(int Indirizzo)
        {
            byte[] buffer = new byte[9];
            LeggiEEProm(ref buffer, Indirizzo, 4);
            MemoryStream ms = new MemoryStream(buffer, false);
            BinaryReader br = new BinaryReader(ms);
            // BinaryReader reads little-endian, so the first byte of the reply is the least
            // significant. On a failed read the buffer stays zero and the value is 0; the same
            // holds for the Double, Int32 and Int16 readers.
            return br.ReadSingle();
        }
        public double LeggiEEPromDouble(int Indirizzo)
        {
            byte[] buffer = new byte[17];
            LeggiEEProm(ref buffer, Indirizzo, 8);
            MemoryStream ms = new MemoryStream(buffer, false);
            BinaryReader br = new BinaryReader(ms);
            return br.ReadDouble();
        }
        public Int32 LeggiEEPromInt32(int Indirizzo)
        {
            byte[] buffer = new byte[9];
            LeggiEEProm(ref buffer, Indirizzo, 4);
            MemoryStream ms = new MemoryStream(buffer, false);
            BinaryReader br = new BinaryReader(ms);
            return br.ReadInt32();
        }
        /// <summary>
        /// A reply of "3412" gives the bytes 0x34 and 0x12 and the value 0x1234 = 4660.
        /// </summary>
        public Int16 LeggiEEPromInt16(int Indirizzo)
        {
            byte[] buffer = new byte[5];
            LeggiEEProm(ref buffer, Indirizzo, 2);
            MemoryStream ms = new MemoryStream(buffer, false);
            BinaryReader br = new BinaryReader(ms);
            return br.ReadInt16();
        }
        /// <summary>
        /// A failed read returns 0, which cannot be told apart from a stored zero.
        /// </summary>
        public byte LeggiEEPromByte(int Indirizzo)
        {
            byte[] buffer = new byte[1];
            LeggiEEProm(ref buffer, Indirizzo, 1);
            return buffer[0];
        }
        /// <summary>
        /// Sends the first NumDati bytes as one hex string, so {0x0A, 0xFF} at 0x0010 becomes
        /// "DD.SET=EP0010 0AFF".
        /// </summary>
        public bool ScriviEEProm(ref byte[] buffer, int Indirizzo, int NumDati)
        {
            string s, Risp, ss;

            ss = "";
            for (int i = 0; i < NumDati; i++)
            {
                ss += ByteToHex(buffer[i]);
            }

            s = String.Format("DD.SET=EP{0:X4} {1:s}\r", Indirizzo, ss);
            Risp = InviaRicevi(s, 1).Trim();
            if (Risp.Trim() == "OK")
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Generic read at an address given as text; it returns the hex reply only when that reply
        /// has exactly 2 * NumDati characters, and "" otherwise.
        /// </summary>
        public string Get(string Indirizzo, int NumDati)
        {
            string Risp, s;

            s = string.Format("DD.GET={0} {1:d2}\r", Indirizzo, NumDati);
            Risp = InviaRicevi(s, 1).Trim();
            if (Risp.Length == NumDati + NumDati)
            {
                return Risp;
            }
            else return "";
        }

        /// <summary>
        /// The argument order is data first and address second, the reverse of the command text
        /// "DD.SET=address data".
        /// </summary>
        public bool Set(string dati, string indirizzo)
        {
            string s, Risp;
            s = string.Format("DD.SET={0} {1:s}\r", indirizzo, dati);
            Risp = InviaRicevi(s, 1).Trim();

            if (Risp.Trim() == "OK")
            {
                return true;
            }
            else return false;
        }

        // VediForm: se true chiede la password con il dialog

        public LivelliDiAccesso ImpostaAccesso(string password, bool VediForm)
        {
            string Risp, s;
            LivelliDiAccesso Livello;
            int jj;
            // Any reply other than ERROR takes the path where the device checks the password
            // itself; ERROR takes the path with a local challenge.
            Risp = InviaRicevi("DD.PSW=I\r", 1).Trim();

            if (Risp != "ERROR")
            {
                try
                {
                    // new dd
                    jj = Convert.ToInt32(Risp.Substring(0, 5));

                    // The first five characters of the challenge reply are shown in the dialog
                    // title; a reply that is too short or not numeric falls to NONE through the
                    // catch.
                    s = password;
                    Livello = LivelliDiAccesso.NONE;
                    if (VediForm)
                    {
                        string s1 = "Password -" + jj.ToString();
                        FormPassword fp = new FormPassword("0000", s1, true);
                        fp.ShowDialog();
                        s = fp.Valore;
                        fp.Dispose();
                    }
                    // The device returns the granted level as an integer. Values below 0 become
                    // NONE, and a non-numeric reply also gives NONE.
                    Risp = InviaRicevi(String.Format("DD.PSW=L {0}\r", s), 1);
                    int kk = Convert.ToInt16(Risp.Trim());
                    if (kk <= 0) kk = 0;
                    Livello = (LivelliDiAccesso)kk;
                }
                catch
                {
                    Livello = LivelliDiAccesso.NONE;
                }
            }
            else
            {

                // old dd
                string truePassword1, truePassword2, truePassword3;

                s = password;
                Livello = LivelliDiAccesso.NONE;
                if (VediForm)
                {
                    // Local challenge from the random generator: CasualeSicuro is below 1, so the
                    // value lies between 652 and 82970 and the modulo never changes it.
                    jj = ((int)(CasualeSicuro() * 82319) + 652) % 100000;
                    string s1 = "Password -" + jj.ToString();
                    FormPassword fp = new FormPassword("0000", s1, true);
                    fp.ShowDialog();
                    s = fp.Valore;
                    fp.Dispose();
                    // Each level's answer is a different function of the challenge, reduced modulo
                    // 100000 and compared as decimal text without leading zeros. The checks run in
                    // order, so a match on a later one wins.
                    truePassword1 = Convert.ToString(((jj + 567) * 2873 % 100000));
                    truePassword2 = Convert.ToString(((jj + 599) * 1987 % 100000));
                    truePassword3 = Convert.ToString(((jj + 323) * 1777 % 100000));
                    if (s == truePassword1)
                        Livello = LivelliDiAccesso.USER;
                    if (s == truePassword2)
                        Livello = LivelliDiAccesso.INSTALLER;
                    if (s == truePassword3)
                        Livello = LivelliDiAccesso.SUPERVISOR;
                }
                try
                {
                    // Fixed numeric passwords set by the installation are checked as well, whether or
                    // not the form was shown; non-numeric input is ignored and leaves the level from
                    // the challenge.
                    int j = Convert.ToInt32(s);
                    if (j != 0 && j == PasswordUtente)
                        Livello = LivelliDiAccesso.USER;
                    if (j != 0 && j == PasswordInstallatore)
                        Livello = LivelliDiAccesso.INSTALLER;
                    if (j != 0 && j == PasswordSupervisor)
                        Livello = LivelliDiAccesso.SUPERVISOR;
                }
                catch
                {
                }
            }


            return Livello;
        }

        /// <summary>
        /// Four bytes from the cryptographic generator are read as an unsigned integer and divided
        /// by 2^32, giving a value from 0 up to but not including 1.
        /// </summary>
        private static double CasualeSicuro()
        {
            byte[] buf = new byte[4];
            using (System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                rng.GetBytes(buf);
            }
            return BitConverter.ToUInt32(buf, 0) / 4294967296.0;
        }

        public bool InviaDatiBundle(Bundle b)
        {
            // A bundle saved from different software triggers an OK/Cancel prompt; a bundle with
            // no name is written without asking.
            if (b.SwName != "" && b.SwName != null)
            {
                if (b.SwName != SwName)
                {
                    string msg = string.Format("This file is for {0} {1}. Continue?", b.SwName, b.SwVersion);
                    if (MessageBox.Show(msg, "Warning", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                        return false;
                }
            }
            // Writes the parameters, then the structure members, then the I/O settings. Individual
            // failures are not counted, so true only means the user did not cancel.
            foreach (Parametro par in b.ListaPar)
            {
                ScriviParametro(par);
            }
            foreach (Parametro par in b.ListaStrutt)
            {
                ScriviParametroStruttura(par);
            }
            foreach (InOut io in b.ListaInOut)
            {
                ScriviInOutSettings(io);
            }
            return true;
        }

        /// <summary>
        /// Fills b from the device: the parameter list, then every structure instance, then the I/O
        /// settings. ListaStrutt is appended to, not cleared, so a reused bundle keeps its earlier
        /// entries.
        /// </summary>
        public void CaricaDatiBundle(Bundle b)
        {
            List<Parametro> lista = new List<Parametro>();
            lista.Clear();
            LeggiListaParametri(ref b.ListaPar);
            // Structures are numbered from 1 and instances from 0. Instances are read until one is
            // empty, and a structure whose instance 0 is empty ends the scan.
            int nStruttura = 1;
            int indice = 0;
            while (true)
            {
                indice = 0;
                if (LeggiListaStruttura(nStruttura, indice, ref lista) > 0)
                {
                    // AddRange copies the references before the next LeggiListaStruttura clears
                    // lista; the objects themselves are new on each read.
                    b.ListaStrutt.AddRange(lista);
                    while (true)
                    {
                        indice++;
                        if (LeggiListaStruttura(nStruttura, indice, ref lista) > 0)
                        {
                            b.ListaStrutt.AddRange(lista);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                else
                {
                    break;
                }
                nStruttura++;
            }
            // The I/O list is replaced only when the device returns settings; if the counts cannot
            // be read, it is left as it was.
            LeggiInOutSettings(ref b.ListaInOut);
        }

        /// <summary>
        /// The base has no feeder mixer and returns null, so callers must check for null.
        /// </summary>
        public virtual GalveDex.Classes.FeederMixer GetFeederMixer()
        {
            return null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }


        /// <summary>
        /// Serializable snapshot of a device configuration; its public fields and lists are what
        /// XmlSerializer writes and reads.
        /// </summary>
        [Serializable()]
        public class Bundle
        {
            public string SwName;
            public string SwVersion;
            public List<Parametro> ListaPar;
            public List<Parametro> ListaStrutt;
            public List<InOut> ListaInOut;

            /// <summary>
            /// The lists start out empty, so a bundle loaded or filled from scratch never has null
            /// lists.
            /// </summary>
            public Bundle()
            {
                ListaPar = new List<Parametro>();
                ListaPar.Clear();
                ListaStrutt = new List<Parametro>();
                ListaStrutt.Clear();
                ListaInOut = new List<InOut>();
                ListaInOut.Clear();
            }

            /// <summary>
            /// The result is a new instance built by XmlSerializer from the file; a malformed file
            /// throws to the caller.
            /// </summary>
            public static Bundle GetFromXMLFile(string fileName)
            {
                Bundle BB = new Bundle();

                TextReader textReader = new StreamReader(fileName);
                XmlSerializer serializer = new XmlSerializer(BB.GetType());
                BB = (Bundle)serializer.Deserialize(textReader);
                textReader.Close();
                return BB;
            }

            /// <summary>
            /// Stamps the device's software name and firmware version into the bundle before
            /// writing; InviaDatiBundle later compares these with the target device.
            /// </summary>
            public void SaveToXMLFile(string fileName, DDevice ddevice)
            {
                SwName = ddevice.SwName;
                SwVersion = ddevice.VersioneFirmware;
                XmlSerializer serializer = new XmlSerializer(this.GetType());
                TextWriter textWriter = new StreamWriter(fileName);
                serializer.Serialize(textWriter, this);
                textWriter.Close();
            }

            // Salvato il bundle su un .dat in un formato specifco dove il primo elemento è metadato sul dispositivo
            // e gli altri sono la lista dei parametri
            public void SaveBundleToDat(string nome, DDevice ddevice)
            {
                TextWriter textWriter = new StreamWriter(nome);
                // The first line is "*DEV;type;systype;swname", with the type as its enum number,
                // followed by one line per parameter and per structure member from EncodeForUSB;
                // I/O settings are not written.
                textWriter.WriteLine(string.Format("*DEV;{0};{1};{2}", (int)ddevice.DeviceType, ddevice.SysTypeStr, ddevice.SwName));
                foreach (Parametro p in this.ListaPar) textWriter.WriteLine(p.EncodeForUSB());
                foreach (Parametro p in this.ListaStrutt) textWriter.WriteLine(p.EncodeForUSB());
                textWriter.Close();
            }

        }

        /// <summary>
        /// XModem transfer over the parent's ddStream: ThreadProc sends a loaded file to the device
        /// in 128-byte blocks, and ThreadProcUpload receives a file from it. Another thread follows
        /// the progress through bResult and ProgressKb.
        /// </summary>
        public class ThreadXModem
        {
            // Costanti necessarie alla comunicazione Xmodem
            const byte SOH = 0x01;
            const byte SOH2 = 0x02;      // Blocco 1024
            const byte EOT = 0x04;
            const byte XACK = 0x06;
            const byte XNAK = 0x15;
            const byte CAN = 0x18;
            /// <summary>
            /// Per-block retry limit in ThreadProc, and also the number of reads allowed while
            /// waiting for the receiver's start byte.
            /// </summary>
            const byte RETRIES = 12;         //number of retries
            const byte CRCTRIES = 2;         //number of CRC retries before checksum
            /// <summary>
            /// Fills the last block past the end of the file.
            /// </summary>
            const byte PADCHAR = 0x1A;       // 0x1A=CPMEOF, 0x20=' '
            const byte CRC = 0x43;           //'C' for CRC request
            const byte LINEFEED = 0x0A;
            const byte CARRIAGE_RETURN = 0x0d;
            const byte OK = 0;
            const byte ERRORX = 1;
            const byte TIMEOUT = 2;



            // Costanti per flusso prog 

            public const byte XM_NON_DEFINITO = 0xff;
            /// <summary>
            /// Overall outcome in bResult, polled by FirmwareUpdate: 0 while running, then 1, 2 or
            /// 3.
            /// </summary>
            public const byte XM_IN_CORSO = 0x00;
            public const byte XM_FINE_ERROR = 0x01;
            public const byte XM_FINE_USER = 0x02;
            public const byte XM_FINE_OK = 0x03;

            // Costanti per Errore in ricezione singolo pacchetto XModem
            public const byte XM_OK = 3;
            /// <summary>
            /// Outcome codes set by ThreadProcUpload on timeout or comms error; XM_OK shares the
            /// value 3 with XM_FINE_OK.
            /// </summary>
            public const byte XM_ADDRESS_ERROR = 1;
            public const byte XM_COMMS_ERROR = 2;
            public const byte XM_TIMEOUT = 4;
            public const byte XM_PROG_FAIL = 8;

            public const byte PROG_PASS = 0x01;



            private string FileNameU;
            // Oggetto File in memoria
            private byte[] DataFile;
            /// <summary>
            /// DataFileLength is the byte count to send, or the expected count to receive. bResult
            /// and ProgressKb are written by the worker and read by another thread.
            /// </summary>
            public long DataFileLength;
            public int bResult;
            public UInt16 ProgressKb;
            // Oggetto DDevice passato
            private DDevice outDDevice;
            public string IDModulo;
            /// <summary>
            /// When true, ThreadProc skips the loader command, as with XModemDirect.
            /// </summary>
            public bool NoCommand = false;



            /// <summary>
            /// Loads the whole file into memory with 128 spare bytes. If the file cannot be read,
            /// the length is 0 and ThreadProc ends with XM_FINE_ERROR.
            /// </summary>
            public ThreadXModem(string FileName, DDevice parent)
            {
                // Carico in memoria il file
                outDDevice = parent;
                try
                {
                    Stream inFile = File.OpenRead(FileName);
                    DataFileLength = inFile.Length;
                    DataFile = new byte[DataFileLength + 128];
                    inFile.Read(DataFile, 0, (int)DataFileLength);
                    inFile.Close();
                }
                catch
                {
                    DataFileLength = 0;
                }
                bResult = 0;
            }

            /// <summary>
            /// Receive setup: FileName is the file to create and FLen the exact number of bytes it
            /// will get; SAdd is not used.
            /// </summary>
            public ThreadXModem(string FileName, DDevice parent, int SAdd, int FLen)
            {
                outDDevice = parent;
                DataFileLength = FLen;
                FileNameU = FileName;
                bResult = 0;
            }


            #region Seriale

            /// <summary>
            /// Writes Count bytes. With Echo 1 it then reads back up to Count bytes at 300 ms each,
            /// stopping at the first failure.
            /// </summary>
            private void SendByte(ref byte[] buf, int Count)
            {
                byte aa;
                byte Esito;
                Esito = 0;
                outDDevice.ddStream.Write(buf, 0, Count);
                if (outDDevice.Echo == 1)
                {
                    while (Count > 0)
                    {
                        Count--;
                        aa = GetByte(300, ref Esito);
                        if (Esito != OK)
                        {
                            break;
                        }

                    }
                }
            }

            private void SendByte(byte b)
            {

                byte[] bb = new byte[1];
                bb[0] = b;
                
                outDDevice.ddStream.Write(bb, 0, 1);
                if (outDDevice.Echo == 1)
                {
                    byte aa;
                    byte Esito = 0;
                    aa = GetByte(300, ref Esito);
                }
            }


            // slightly modified from sample found on Microsoft support forums
            private byte GetByte(ulong timeout, ref byte Esito)
            {
                // Sets the read timeout on every call, so after the transfer the timeout stays at
                // the last value used.
                byte rtnValue = 0;

                try
                {
                    // Imposta timeout di ricezione
                    outDDevice.ddStream.ReadTimeout = (int)timeout;
                    int letto = outDDevice.ddStream.ReadByte();
                    // No byte (-1: the stream's end, or the ISOBUS stream's timeout) is no data.
                    if (letto < 0) throw new TimeoutException();
                    rtnValue = (byte)letto;
                    Esito = OK;
                }
                catch (TimeoutException)
                {
                    // A timeout returns 0, which callers must not take as data; they check Esito
                    // first.
                    rtnValue = 0x00;
                    Esito = TIMEOUT;
                }
                catch
                {
                    rtnValue = 0x00;
                    Esito = ERRORX;
                }
                return rtnValue;

            }

            /// <summary>
            /// Reads and discards bytes until a read times out or fails, so it returns only once
            /// the line has been quiet for timeout ms.
            /// </summary>
            private void PurgeComms(ulong timeout)
            {
                byte aa;
                byte Esito = TIMEOUT;
                while (true)
                {
                    aa = GetByte(timeout, ref Esito);
                    if (Esito == TIMEOUT) break;
                    else if (Esito == ERRORX) break;
                }

            }

            #endregion Seriale

            /// <summary>
            /// Sender: checks the size, switches the device to its loader, and waits for NAK
            /// (checksum mode) or 'C' (CRC mode). It then sends blocks numbered from 1 until the
            /// file is covered and finishes with EOT.
            /// </summary>
            public void ThreadProc()
            {
                UInt16 Crc, Checksum, Loop, RxDimBlocco;
                byte aa; 			//char to Tx
                byte bb = PROG_PASS;
                byte Riga = 1;
                int RetryCount;
                byte bg, Esito;
                byte[] BufferTxRx = new byte[133];

                long FLen;
                long lTotLetti;
                bResult = XM_IN_CORSO;
                FLen = DataFileLength;
                lTotLetti = 0;

                // Empty or unreadable files, and files over 0x200000 bytes (2 MiB), are refused.
                if (FLen == 0 || FLen > 0x200000)
                {
                    bResult = XM_FINE_ERROR;
                }
                else
                {
                    // Sequenza di erase - Read Version - Go Programming
                    #region Sequenza di attivazione bootloader
                    // Reset Seriale
                    if (!NoCommand && outDDevice.XModemDirect == false)
                    {
                        outDDevice.DefaultTimeoutRicevi();
                        if (outDDevice.TestPresenza())
                        {
                            // Sends DD.PROG=9573 and reads until the timeout; a unit that does not
                            // answer DD first ends the transfer with an error.
                            outDDevice.InviaRicevi("DD.PROG=9573\r", 0);
                        }
                        else
                        {
                            bResult = XM_FINE_ERROR;
                            return;
                        }
                    }
                    // Allows two seconds for the device to switch to the loader; buffered bytes
                    // are then flushed and discarded, so the wait below sees only fresh bytes.
                    System.Threading.Thread.Sleep(2000);
                    outDDevice.ddStream.Flush();

                    if (outDDevice.SerialPort != null)
                    {
                        outDDevice.SerialPort.DiscardInBuffer();
                        outDDevice.SerialPort.DiscardOutBuffer();
                    }

                    // Leggo la sequenza e verifico la risposta
                    RetryCount = 0;
                    bg = 0;
                    Esito = ERRORX;
                    // Up to 12 reads of 6 s each, waiting for NAK or 'C'; any other byte is
                    // skipped.
                    while ((RetryCount++ < RETRIES) && (bg != XNAK) && (bg != CRC))
                    {
                        bg = GetByte(6000, ref Esito);
                    }
                    // Ends the transfer when the last read timed out or failed.
                    if (Esito == TIMEOUT || Esito == ERRORX)
                    {
                        RetryCount = RETRIES;
                        bResult = XM_FINE_ERROR;
                    }
                    else
                    {
                        // Se giusto ------------------------------
                        RetryCount = 0;
                        // Verifica CRC o Checksum
                        if (bg == CRC) Crc = CRC;
                        else Crc = XNAK;
                        #endregion Sequenza di attivazione bootloader
                        #region Inizio dei pacchetti
                        // Only 128-byte blocks headed by SOH are sent.
                        RxDimBlocco = 128;
                        while ((RetryCount < RETRIES) && (bb != CAN))
                        {
                            for (Loop = 0; Loop < RxDimBlocco; ++Loop)
                            {
                                // Invio Bytes, se dopo EOF invio il riempitivo
                                long tt = lTotLetti + Loop;
                                // Past the end of the file the block is filled with PADCHAR, so a
                                // 300-byte file sends three blocks, the last holding 44 file bytes
                                // and 84 padding bytes.
                                if (tt < FLen)
                                    aa = DataFile[tt];
                                else
                                    aa = PADCHAR;
                                BufferTxRx[Loop+3] = aa;
                            }
                            BufferTxRx[0] = SOH;
                            BufferTxRx[1] = Riga;
                            // Block number and its complement, e.g. 1 and 0xFE; Riga is a byte, so
                            // block 255 is followed by block 0.
                            BufferTxRx[2] = (byte)~Riga;
                                          
                            // The 8-bit checksum of NAK mode is the sum of the 128 data bytes, of
                            // which only the low byte is sent.
                            Checksum = 0;
                            for (Loop = 0; Loop < RxDimBlocco; ++Loop)
                            {
                                Checksum = (UInt16)(Checksum + BufferTxRx[3 + Loop]);
                            }

                            // NAK mode ends the frame with the 8-bit checksum; 'C' mode with the
                            // 16-bit CRC (polynomial 0x1021), high byte first, in a 133-byte frame.
                            if (Crc == XNAK)
                                BufferTxRx[RxDimBlocco + 3] = (byte)(Checksum & 0xFF);
                            else
                            {
                                Checksum = 0;
                                for (Loop = 0; Loop < RxDimBlocco; ++Loop)
                                {
                                    Checksum ^= (UInt16)(BufferTxRx[3 + Loop] << 8);
                                    for (int k = 0; k < 8; k++)
                                        Checksum = (UInt16)((Checksum & 0x8000) != 0 ? (Checksum << 1) ^ 0x1021 : Checksum << 1);
                                }
                                BufferTxRx[RxDimBlocco + 3] = (byte)(Checksum >> 8);
                                BufferTxRx[RxDimBlocco + 4] = (byte)Checksum;
                            }
                            // 132 bytes go out in checksum mode and 133 with CRC.
                            SendByte(ref BufferTxRx, RxDimBlocco + (Crc == XNAK ? 4 : 5));
                            // Waits up to 20 s for the answer to each block.
                            aa = GetByte(20000, ref Esito);
                            bb = aa;

                            // Only ACK moves on. NAK, any other byte or a timeout resend the same
                            // block, and 12 failures in a row end with XM_FINE_ERROR; a CAN reply
                            // stops the loop at once.
                            if (bb == XACK && Esito != TIMEOUT && Esito != ERRORX)
                            {
                                ++Riga;
                                RetryCount = 0;
                                lTotLetti += RxDimBlocco;
                                // ProgressKb moves every 1024 bytes, that is, every eighth block.
                                if ((lTotLetti & 0x3ff) == 0)
                                {
                                    ProgressKb = (UInt16)(lTotLetti >> 10);
                                }
                                System.Threading.Thread.Sleep(1);
                                // se File finito esco 
                                if (lTotLetti >= FLen)
                                {
                                    // After the last block, EOT is sent and its answer is awaited
                                    // for up to 10 s, but not checked, before success is reported.
                                    BufferTxRx[0] = EOT;
                                    SendByte(ref BufferTxRx, 1);
                                    aa = GetByte(10000, ref Esito);
                                    bResult = XM_FINE_OK;
                                    return;
                                }
                            }
                            else
                            {
                                RetryCount++;
                            }
                        }
                        bResult = XM_FINE_ERROR;
                        #endregion  Inizio dei pacchetti
                    }
                }
            }

            /// <summary>
            /// Receiver: sends NAK to ask for checksum mode, then takes 132-byte blocks, checks
            /// each one, copies new ones into DataFile and ACKs them, until EOT arrives and the
            /// file is written.
            /// </summary>
            public void ThreadProcUpload()
            {
                byte[] BufferTxRx;
                byte Byte1 = XNAK;
                byte RxDimBlocco;
                byte Crc = 0, Loop, Riga = 1;
                byte Esito;
                byte Stato;
                byte RetryCount;
                int lTotLetti = 0;
                int bSendX = 0;


                BufferTxRx = new byte[133];
                // Received data goes into a buffer of the expected length plus one spare block.
                DataFile = new byte[DataFileLength + 128];

                PurgeComms(1000);
                while (true)
                {
                    // Up to 10 tries for the first byte of each block. During the first wait each
                    // try sends NAK and waits 10 s; later waits try for 1 s each without sending
                    // anything.
                    RetryCount = 10;
                    Esito = TIMEOUT;
                    do
                    {
                        if (bSendX == 0)
                        {
                            SendByte(XNAK);
                            Byte1 = GetByte(10000, ref Esito);
                        }
                        else
                        {
                            Byte1 = GetByte(1000, ref Esito);
                        }
                        RetryCount--;
                    }
                    while ((RetryCount > 0) && (Esito == TIMEOUT));

                    bSendX = 1;
                    // A timeout or a comms error ends the receive with XM_TIMEOUT or
                    // XM_COMMS_ERROR.
                    if (Esito == TIMEOUT)
                    {
                        bResult = XM_TIMEOUT;
                        return;
                    }
                    if (Esito == ERRORX)
                    {
                        bResult = XM_COMMS_ERROR;
                        return;
                    }

                    if (Byte1 == EOT)
                    {
                        SendByte(XACK);
                        try
                        {
                            Stream outFile = File.Create(FileNameU);
                            // Exactly DataFileLength bytes are written, so padding in the last
                            // block is dropped and a shorter transfer leaves zeros at the end of
                            // the file.
                            outFile.Write(DataFile, 0, (int)DataFileLength);
                            outFile.Close();

                        }
                        catch
                        {
                            // The file could not be saved: the upload ends in error, not as done.
                            DataFileLength = 0;
                            bResult = XM_FINE_ERROR;
                            return;
                        }
                        bResult = XM_FINE_OK;
                        return;
                    }
                    // Overwrite del primo dato
                    RxDimBlocco = 132;
                    // The block is stored from index 1: [1] SOH, [2] block number, [3] complement,
                    // [4..131] data, [132] checksum.
                    Loop = 1;
                    Stato = 3;
                    BufferTxRx[Loop++] = Byte1;
                    RxDimBlocco--;
                    while (RxDimBlocco > 0)
                    {
                        Byte1 = GetByte(1000, ref Esito);
                        // A timeout in the middle of a block drains the line and sends NAK, so the
                        // sender repeats the block.
                        if (Esito == TIMEOUT || Esito == ERRORX)
                        {
                            Stato = 4;
                            PurgeComms(1000);
                            SendByte(XNAK);
                            RxDimBlocco = 0;
                        }
                        else
                        {
                            BufferTxRx[Loop++] = Byte1;
                            RxDimBlocco--;

                        }
                    }
                    if (Stato == 4)
                    {

                    }
                    else
                    {
                        // Svolge controlli e solo se corretto ricopia dati e invia
                        Crc = 0;
                        Loop = 0;
                        for (; Loop < 128; Loop++)
                        {
                            // Crc is a byte, so the sum wraps modulo 256, like the sender's
                            // checksum.
                            Crc += BufferTxRx[Loop + 4];
                        }
                        // A block is accepted only with SOH, the expected or the previous block
                        // number, a complement that adds to 255 and a matching checksum; anything
                        // else gets NAK.
                        if ((BufferTxRx[1] != SOH) ||
                            ((BufferTxRx[2] != Riga) && (BufferTxRx[2] != Riga - 1)) ||
                            ((BufferTxRx[3] + BufferTxRx[2]) != 255) ||
                            (BufferTxRx[132] != Crc))
                        {
                            SendByte(XNAK);
                        }
                        else
                        {
                            // Allora riscrive i dati in memoria.
                            if (BufferTxRx[2] == Riga)
                            {
                                // copio in memoria
                                Array.Copy(BufferTxRx, 4, DataFile, lTotLetti, 128);
                                // A new block moves the offset and the block number on, and
                                // ProgressKb moves every 1024 bytes.
                                lTotLetti += 128;

                                Riga++;
                                if ((lTotLetti & 1023) == 0)
                                {
                                    ProgressKb = (UInt16)(lTotLetti >> 10);
                                }
                                SendByte(XACK);
                                System.Threading.Thread.Sleep(1);
                            }
                            else
                            {
                                // A repeat of the previous block, sent again because its ACK was
                                // lost, is acknowledged without being stored twice.
                                SendByte(XACK);
                            }
                        }
                    }
                }
            }
        }

       
    }

}
