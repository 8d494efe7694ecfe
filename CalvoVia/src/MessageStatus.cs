/*
 * Keeps the latest CAN frame for one row of a receive list and turns it into display and log text.
 * The caller builds an instance for the first frame, calls Update for each later frame, then reads
 * the string properties and clears MarkedAsUpdated after a repaint. Time text is either absolute
 * or the gap to an earlier timestamp; a static field links each new row to the row created before
 * it. GetDebugInfo splits the identifier into PF, PS, SA and DP bytes in the J1939 layout and
 * switches on PF to describe FS, ACK, request, TP/ETP, ISOTP, VT, TC and other payloads from fixed
 * byte positions. GetFullString joins time, identifier, data bytes and that description into one
 * CRLF-terminated line.
 */
namespace CalvoVia {

    using System;
    using Peak.Can.Basic;
    using TPCANMsg = Peak.Can.Basic.TPCANMsgFD;
    using TPCANTimestamp = System.UInt64;

    /// <summary>
    /// Mutable per-row state. It changes only through the constructor, Update, the two property
    /// setters and GetDebugInfo, which rewrites the identifier bytes on every call.
    /// </summary>
    public class MessageStatus {
        /// <summary>
        /// Holds only the most recent frame, because Update replaces it whole. Every decoder below
        /// therefore describes the last frame received and never an earlier one.
        /// </summary>
        private TPCANMsg m_Msg;
        /// <summary>
        /// Timestamp of the current frame. GetTimeString and GetTimeAbsString divide it by 1000
        /// before printing.
        /// </summary>
        private TPCANTimestamp m_TimeStamp;
        /// <summary>
        /// Timestamp the period is measured from. At construction it comes from the shared static
        /// below; after that, Update fills it with this row's previous timestamp.
        /// </summary>
        private TPCANTimestamp m_oldTimeStamp;
        /// <summary>
        /// Shared by every instance and starting at 0. Each constructor reads it as its own
        /// previous time and then overwrites it with its own timestamp. A new row's first period is
        /// therefore measured from the row created just before it, whatever its identifier, and the
        /// very first row measures from zero. Update leaves this field untouched.
        /// </summary>
        private static UInt64 Global_m_oldTimeStamp=0;
        /// <summary>
        /// List row index passed to the constructor. Nothing in this class changes it afterwards.
        /// </summary>
        private int m_iIndex;
        /// <summary>
        /// Set to 1 by the constructor and raised by one in each Update. Nothing here resets it, so
        /// it counts every frame since the row was created.
        /// </summary>
        private int m_Count;
        /// <summary>
        /// When true, TimeString prints the gap to m_oldTimeStamp instead of the absolute time. It
        /// starts true.
        /// </summary>
        private bool m_bShowPeriod;
        /// <summary>
        /// Dirty flag for the repaint logic. Update and a real change of ShowingPeriod set it; only
        /// the MarkedAsUpdated setter clears it.
        /// </summary>
        private bool m_bWasChanged;

        /// <summary>
        /// These identifier bytes are filled only as a side effect of GetDebugInfo, which
        /// GetFullString also calls. Until one of them has run, PF, PS, SA and DP read 0, and
        /// afterwards they reflect the frame present at the last call.
        /// </summary>
        private byte m_pf;
        private byte m_ps;
        private byte m_sa;
        private byte m_dp;
        private ushort m_pgn;

        

        /// <summary>
        /// Captures the first frame of a row. The period baseline comes from whichever instance was
        /// constructed before this one.
        /// </summary>
        public MessageStatus( TPCANMsg canMsg, TPCANTimestamp canTimestamp, int listIndex ) {
            this.m_Msg = canMsg;
            this.m_TimeStamp = canTimestamp;
            // The read must come before the write on the next line. Reversed, this row would take
            // its own timestamp as its previous one, and its first period would print as 0.0.
            m_oldTimeStamp = Global_m_oldTimeStamp;
            Global_m_oldTimeStamp = m_TimeStamp;
            this.m_iIndex = listIndex;
            // The first frame counts as one. The row starts in period mode and not dirty, so the
            // caller paints a new row through its own insert path rather than through
            // MarkedAsUpdated.
            this.m_Count = 1;
            this.m_bShowPeriod = true;
            this.m_bWasChanged = false;
        }

        //Updates the status of the message
        public void Update( TPCANMsg canMsg, TPCANTimestamp canTimestamp ) {
            this.m_Msg = canMsg;
            // The current timestamp moves into the old slot before the new one is stored. Swapping
            // these two lines would make every period 0.0.
            m_oldTimeStamp = m_TimeStamp;
            this.m_TimeStamp = canTimestamp;
            // Marks the row for repaint even if the new frame is byte-for-byte identical to the
            // old one.
            this.m_bWasChanged = true;
            this.m_Count += 1;
        }

        //The CAN message
        public TPCANMsg CANMsg {
            // Returns the stored frame value. The decoders below read it through this property.
            get { return this.m_Msg; }
        }

        //The timestamp of the message
        public TPCANTimestamp Timestamp {
            get { return this.m_TimeStamp; }
        }

        //The position of the message ih the List-View
        public int Position {
            // This is the list position given at construction, used to locate the row to repaint.
            get { return this.m_iIndex; }
        }

        //The type of the message, as String
        public string TypeString {
            // Rebuilt from the current frame's MSGTYPE flags on every read; nothing is cached.
            get { return GetMsgTypeString(); }
        }

        //The CAN-ID of the message, as String
        public string IdString {
            get { return GetIdString(); }
        }

        //The data of the message, as String
        public string DataString {
            get { return GetDataString(); }
        }

        //The amount of messages received since the last update
        public int Count {
            // The total since construction, because Update never resets the counter.
            get { return this.m_Count; }
        }

        //Determines if the Time/Timestamp string will show the period or the Timestamp of the message
        public bool ShowingPeriod {
            get { return this.m_bShowPeriod; }

            set {
                // The XOR is true only when the new value differs from the current one. Setting
                // the same value twice therefore does not mark the row for a repaint.
                if ( this.m_bShowPeriod ^ value ) {
                    this.m_bShowPeriod = value;
                    this.m_bWasChanged = true;
                }
            }
        }

        //Indicates if the message was updated and the list need a repaint action
        public bool MarkedAsUpdated {
            // The caller reads this to find rows that need redrawing.
            get { return this.m_bWasChanged; }

            // The caller sets this false after repainting. The next Update or a real period toggle
            // sets it true again.
            set { this.m_bWasChanged = value; }
        }
        /// <summary>
        /// Builds one log line: the absolute time padded to 10 characters, a tab and space, the
        /// identifier, the data bytes, then padding to 50 characters and the GetDebugInfo text.
        /// Because GetDebugInfo runs here, calling this also refreshes the PF, PS, SA and DP
        /// properties.
        /// </summary>
        public string GetFullString() {
            // Example: timestamp 1234567 gives "1234.6", padded to ten characters, then "\t
            // 18EAFF00h 00 EE 00 ". PadRight only lengthens a string, so fields already longer
            // than the width are not cut.
            string str = this.GetTimeAbsString().PadRight(10) + "\t " + this.GetIdString() + " " + this.GetDataString();
            // Padding to 50 lines up the decoded description in a column. It is skipped when the
            // first part is already 50 characters or longer, for example with 64 FD data bytes.
            return str.PadRight(50) + " " + this.GetDebugInfo()+"\r\n";
        }

        //The Time/Timestamp of the message, relative to the system start (TIMMER_FREQUENCY/1000 miliseconds).
        //if the Period is shown, the Timestamp is the difference between this and the last message
        public string TimeString {
            // The mode depends on ShowingPeriod. Example: current 1234567 and previous 1200000
            // print "34.6" in period mode and "1234.6" otherwise.
            get { return GetTimeString(); }
        }


        //Get the Time/Timestamp string
        private string GetTimeString() {

            double dblTimeStamp;
            // Both timestamps are divided by 1000 as doubles before subtraction. Fractional parts
            // survive, and the unsigned values are never subtracted directly.
            dblTimeStamp = (m_TimeStamp / 1000.0);
            // In period mode the previous value is subtracted: 1234.567 - 1200.000 = 34.567. When
            // the previous value is 0, as for the first row ever created, the period equals the
            // absolute time.
            if (m_bShowPeriod)
                dblTimeStamp = dblTimeStamp - (m_oldTimeStamp / 1000.0);
            // "F1" rounds to one decimal using the current culture's decimal separator, so 34.567
            // prints as 34.6.
            return dblTimeStamp.ToString("F1");
        }
        private string GetTimeAbsString() {
            // Always absolute, whatever ShowingPeriod is. GetFullString uses it so log lines carry
            // absolute times.
            return ( m_TimeStamp/1000.0 ).ToString("F1");
        }

        //Get the Data string, depending on the type of the message
        private string GetDataString() {
            // Accumulates "XX " pieces, two hex digits and a space per byte, for each payload
            // byte.
            String strTemp = "";

            //Is a RTR msg, there is no data
            if ((m_Msg.MSGTYPE & TPCANMessageType.PCAN_MESSAGE_RTR) == TPCANMessageType.PCAN_MESSAGE_RTR) {
                // A remote request carries no payload, so the DLC is not used to print any bytes.
                return "Remote Request";
            } else {
                //Is a small or large Message
                for (int i = 0; i < MessageStatus.GetLengthFromDLC(m_Msg.DLC, (m_Msg.MSGTYPE& TPCANMessageType.PCAN_MESSAGE_FD) ==0); i++)
                    strTemp += String.Format("{0:X2} ", m_Msg.DATA[i]);
                // The byte count comes from GetLengthFromDLC, which treats the frame as classic
                // unless the FD flag is set. DLC 13 prints 32 bytes on an FD frame but 8 on a
                // classic one. Bytes 01 A0 FF give "01 A0 FF " with a trailing space, and DLC 0
                // gives an empty string.
                return strTemp;
            }
        }

        //Get the ID string, depending on the type of the message
        private string GetIdString() {
            // An extended frame prints as eight hex digits plus "h", for example 0x18EAFF00 as
            // "18EAFF00h".
            if ((m_Msg.MSGTYPE & TPCANMessageType.PCAN_MESSAGE_EXTENDED) == TPCANMessageType.PCAN_MESSAGE_EXTENDED)
                return String.Format("{0:X8}h", m_Msg.ID);
            // A standard frame uses at least three digits: 0x123 prints "123h" and 0x05 prints
            // "005h".
            return String.Format("{0:X3}h", m_Msg.ID);
        }


        //Returns the type of CAN message received
        private string GetMsgTypeString() {
            // Builds a short type label from the MSGTYPE flags. Status takes priority over
            // everything; otherwise the label starts as EXT or STD, then adds either /RTR or a
            // bracketed list of FD options.
            string strTemp;

            // A status frame returns at once, so no other flag it carries is shown.
            if ((m_Msg.MSGTYPE & TPCANMessageType.PCAN_MESSAGE_STATUS) == TPCANMessageType.PCAN_MESSAGE_STATUS)
                return "STATUS";

            if ((m_Msg.MSGTYPE & TPCANMessageType.PCAN_MESSAGE_EXTENDED) == TPCANMessageType.PCAN_MESSAGE_EXTENDED)
                strTemp = "EXT";
            else
                strTemp = "STD";

            // RTR and the FD bracket exclude each other. A remote frame never shows FD, BRS or ESI
            // here.
            if ((m_Msg.MSGTYPE & TPCANMessageType.PCAN_MESSAGE_RTR) == TPCANMessageType.PCAN_MESSAGE_RTR)
                strTemp += "/RTR";
            else {
                //Data message is FD
                if ((byte)m_Msg.MSGTYPE > (byte)TPCANMessageType.PCAN_MESSAGE_EXTENDED) {
                    // The bracket appears when the flag byte is numerically larger than the
                    // extended flag, meaning some higher flag is set. With FD and BRS on a
                    // standard frame the pieces join as "STD" + " [ " + " FD" + " BRS" + " ]" =
                    // "STD [  FD BRS ]", with two spaces before FD.
                    strTemp += " [ ";
                    if ((m_Msg.MSGTYPE & TPCANMessageType.PCAN_MESSAGE_FD) == TPCANMessageType.PCAN_MESSAGE_FD)
                        strTemp += " FD";
                    if ((m_Msg.MSGTYPE & TPCANMessageType.PCAN_MESSAGE_BRS) == TPCANMessageType.PCAN_MESSAGE_BRS)
                        strTemp += " BRS";
                    if ((m_Msg.MSGTYPE & TPCANMessageType.PCAN_MESSAGE_ESI) == TPCANMessageType.PCAN_MESSAGE_ESI)
                        strTemp += " ESI";
                    strTemp += " ]";
                }
            }

            // Possible results include "STD", "EXT/RTR" and "EXT [  FD ]".
            return strTemp;
        }

        //Help Function used to get an UInt16 value out of an array of bytes
        private UInt16 GetInt16(int index) {
            // Returns 0 when the read fails, so a decoded field shows 0 rather than throwing out
            // of GetDebugInfo.
            UInt16 iTemp = 0;
            try {
                // BitConverter reads two bytes from index in host byte order. On little-endian
                // machines DATA[index] is the low byte, so bytes 2C 01 give 300.
                iTemp = BitConverter.ToUInt16(m_Msg.DATA, index);
            } catch {
            }
            return iTemp;
        }
        //Help Function used to get an UInt24 value out of an array of bytes
        private UInt32 GetInt24(int index) {
            // Returns 0 if any of the three reads fails; the exception is swallowed.
            UInt32 iTemp = 0;
            try {
                // Assembles a 24-bit value low byte first, independent of host byte order. Bytes
                // D0 FE 00 give 0x00FED0.
                iTemp = ((UInt32)m_Msg.DATA[index] + ((UInt32)m_Msg.DATA[index+1] << 8) + ((UInt32)m_Msg.DATA[index+2] << 16));
            } catch {
            }
            return iTemp;
        }
        //Help Function used to get an UInt32 value out of an array of bytes
        private UInt32 GetInt32(int index) {
            // Returns 0 when the read fails, like GetInt16.
            UInt32 iTemp = 0;
            try {
                // Reads four bytes from index in host byte order. On little-endian machines, bytes
                // E8 03 00 00 give 1000.
                iTemp = (BitConverter.ToUInt32(m_Msg.DATA, index));
            } catch {
            }
            return iTemp;
        }

        /// <summary>
        /// These return values cached by the last GetDebugInfo call, not values computed from the
        /// current frame.
        /// </summary>
        public byte PF {get {return m_pf;}}
        public byte PS { get { return m_ps; } }
        public byte SA { get { return m_sa; } }
        public byte DP { get { return m_dp; } }


        /// <summary>
        /// Decodes the identifier into PF, PS, SA and DP, stores them in the fields, then chooses a
        /// description by PF. Each branch reads payload bytes at fixed offsets from the current
        /// frame. A PF with no case, or a sub-code no branch handles, leaves an empty string or
        /// just the branch prefix. Standard 11-bit identifiers have PF 0, so they get an empty
        /// description.
        /// </summary>
        public string GetDebugInfo() {
            UInt32 CanId;
            string sTmp = "";
            CanId = CANMsg.ID;
            // Example: ID 0x18EAFF00 gives PF 0xEA, PS 0xFF, SA 0x00 and DP 0, since bit 24 is
            // clear in 0x18. The priority bits above bit 25 are ignored by these masks.
            m_pf = (byte)((CanId & 0xFF0000) >> 16);
            m_ps = (byte)((CanId & 0xFF00) >> 8);
            m_sa = (byte)((CanId & 0xFF));
            m_dp = (byte)((CanId & 0x1000000) >> 24);
            m_pgn = (ushort)((CanId & 0xFFFF00) >> 8);
            if(m_pf >= 240)  m_pgn &= 0xFF00;

            // Widened copies used by the switch statements and format calls below; DP is not read
            // again.
            UInt32 pf = ((UInt32)m_pf) ;
            UInt32 ps = ((UInt32)m_ps);
            UInt32 sa = ((UInt32)m_sa) ;
            UInt32 DP = ((UInt32)m_dp);
            // Branch on PF. Each case sets sTmp once, and the value of sTmp at the end is the
            // result.
            switch(pf) {
                case 0xab: {
                        //FS ECU  - Server
                        string sCmd = "";
                        // The FS server reply keeps its function code in byte 0. Codes not listed
                        // below leave sCmd empty, so only the "FS Server: " prefix appears.
                        UInt32 fcode = (UInt32)(CANMsg.DATA[0] & 0xFF);
                        switch (fcode) {
                            case 0x10:
                                sCmd = "Get Current Dir Resp";
                                break;
                            case 0x20: {
                                    // Byte 2 is the error code. Zero means success, and in that
                                    // case byte 3 is the file handle.
                                    UInt32 err = (UInt32)(CANMsg.DATA[2] & 0xFF);
                                    if (err == 0) {
                                        UInt32 handle = (UInt32)CANMsg.DATA[3] & 0xFF;
                                        sCmd = "Open File Resp: OK Handle=" + String.Format("{0}", handle);
                                    } else {
                                        sCmd = "Open File Resp: ERROR " + System.Convert.ToString(err);
                                    }
                                    break;
                                }
                            case 0x23: {
                                    UInt32 err = (UInt32)(CANMsg.DATA[2] & 0xFF);
                                    if (err == 0) {
                                        // On success the byte count is read from bytes 3-4. For
                                        // example, 00 02 gives 512 on a little-endian host.
                                        UInt32 len = (UInt32)(GetInt16(3));
                                        sCmd = "Write File Resp: OK Bytes=" + String.Format("{0}", len);
                                    } else {
                                        sCmd = "Write File Resp: ERROR " + System.Convert.ToString(err);
                                    }
                                    break;
                                }
                            case 0x24: {
                                    UInt32 err = (UInt32)(CANMsg.DATA[2] & 0xFF);
                                    if (err == 0) {
                                        UInt32 handle = (UInt32)CANMsg.DATA[3] & 0xFF;
                                        sCmd = "Close File Resp: OK Handle=" + String.Format("{0}", handle);
                                    } else {
                                        sCmd = "Close File Resp: ERROR " + System.Convert.ToString(err);
                                    }
                                    break;
                                }
                            case 0x32:
                                sCmd = "Get File Attribute Resp";
                                break;
                            // Codes 0x21, 0x22 and any other code fall through to an empty command
                            // text.
                            case 0x21:
                            case 0x22:
                            default:
                                break;
                        }
                        // Prefix shared by every FS server result, including unknown codes.
                        sTmp = "FS Server: " + sCmd;
                        break;
                    }
                case 0xAA: {
                        //FS Client
                        string sCmd="";
                        // FS client requests also keep the function code in byte 0. Unlisted codes
                        // give just "FS Client: ".
                        UInt32 fcode = (UInt32)(CANMsg.DATA[0] & 0xFF);
                        switch(fcode) {
                        case 0x10:
                                sCmd = "Get Current Dir Req";
                                break;
                        case 0x20:
                                sCmd = "Open File Req";
                                break;
                        case 0x24: {
                                    // In the close request the handle sits in byte 2, one byte
                                    // earlier than in the server's reply.
                                    UInt32 handle = (UInt32)CANMsg.DATA[2] & 0xFF;
                                    sCmd = "Close File Req: Handle=" + String.Format("{0}",  handle);
                                    break;
                                }
                        case 0x32:
                                sCmd = "Get File Attribute Req";
                                break;
                        }
                        sTmp = "FS Client: "+sCmd;
                        break;
                    }
                case 0xE8:  
                    //ACK - 0/NACK
                    switch(CANMsg.DATA[0]) {
                        // Byte 0 selects one of four texts. Any other value leaves the description
                        // empty.
                        case 0x00: sTmp = "ACKM"; break;
                        case 0x01: sTmp = "NACK"; break;
                        case 0x02: sTmp = "DENY"; break;
                        case 0x03: sTmp = "BUSY"; break;
                    }
                    break;
                case 0xEA:
                    // Bytes 0-1 are read as the requested number. Byte 2 is not included, so at
                    // most four hex digits print. Data 00 EE 00 with PS 255 gives "RQST - Request
                    // PGN=EE00 from 255".
                    UInt32 requestedPgn = (UInt32)(GetInt16(0));
                    sTmp = String.Format("RQST - Request PGN={0:X4} from {1}", requestedPgn, ps);
                    break;
                case 0xEB:
                    // Data packets are not decoded further; sequence number and payload are not
                    // shown.
                    sTmp = "TP.DT Data";
                    break;
                case 0xEC:
                    String cmsg = "";
                    // Byte 0 selects the connection-management message. Multi-byte fields are read
                    // with GetInt16 from fixed offsets.
                    switch (CANMsg.DATA[0])
                    {
                        // Layout: size in bytes 1-2, packet count in byte 3, the value printed as
                        // MaxP in byte 4, and a 16-bit number in bytes 5-6. Data 10 2C 01 2B FF 00
                        // EF gives "TP.CM_RTS size=300 pack#=43 MaxP=255 PGN=EF00".
                        case 0x10: {
                                //0x10 c0 00 36 05 ff f9 ff 00 D0 FE 00 - TP Connection management, RTS, byte 0 = function codethe 
                                UInt32 size = (UInt32)(GetInt16(1));
                                UInt32 nPack = CANMsg.DATA[3];
                                UInt32 MaxP = CANMsg.DATA[4];
                                UInt32 pgn = (UInt32)(GetInt16(5));
                                sTmp = String.Format("TP.CM_RTS size={0} pack#={1} MaxP={2} PGN={3:X4}", size, nPack, MaxP, pgn);
                                break;
                        }
                        // Byte 1 is printed as MaxP and byte 2 as next. The trailing number again
                        // comes from bytes 5-6.
                        case 0x11:{
                                //0x11 05 01 01 ff ff 00 ff - TP Connection management, CTS, byte 0= function code, clear to send
                                UInt32 MaxP = CANMsg.DATA[1];
                                UInt32 next = CANMsg.DATA[2];
                                UInt32 pgn = (UInt32)(GetInt16(5));
                                sTmp = String.Format("TP.CM_CTS MaxP={0} next={1} PGN={2:X4}", MaxP, next, pgn);
                                break;
                        }
                        case 0x13:{
                                //0x13 c0 00 36 05 ff fa ff 00 D0 FE 00 - TP Connection Management, End of Msg Ack
                                UInt32 size = (UInt32)(GetInt16(1));
                                UInt32 nPack = CANMsg.DATA[3];
                                UInt32 MaxP = CANMsg.DATA[4];
                                UInt32 pgn = (UInt32)(GetInt16(5));
                                sTmp = String.Format("TP.CM_EndOfMsgACK size={0} pack#={1} PGN={2:X4}", size, nPack, pgn);
                                break;
                        }
                        case 0x20:  //0x20 36 00 07 ff ff d0 fe 00 - TP Connection Management, BAM
                            // The extra argument has no placeholder in the format string, so the
                            // output is the fixed text "TP.CM_BAM".
                            sTmp = String.Format("TP.CM_BAM", cmsg);
                            break;
                        case 0xff:
                            sTmp = String.Format("TP.CM_Abort", cmsg);
                            break;
                        default:
                            // Any other byte 0 value gives this fixed text with a trailing space.
                            sTmp = String.Format("TP.CM_??? ");
                            break;
                    }
                    break;
                case 0xC7: {
                        //0xc7 01 43 00 6d 00 00 00 00 - ETP Data Transfer, byte 0 = SEQ#, then data
                        sTmp = "ETP.DT Data";
                        break;
                    }
                case 0xC8: {
                        //0xc8 16 24 02 ff c7 00 00 00 - ETP Connection Management
                        //0xc8 17 06 01 ff c7 00 00 00 - ETP Connection Management
                        //0xc8 14 24 02 ff c7 00 00 00 - ETP Connection Management (fn code 20)
                        //0xc8 11 06 01 ff c7 00 00 00 - ETP Connection Management (fn code 17)
                        //0xc8 ff 02 ff a6 f9 00 00 00 - ETP Connection Management, abort 
                        switch (CANMsg.DATA[0])
                        {
                            // RTS: a 32-bit size in bytes 1-4 and a 24-bit number in bytes 5-7,
                            // printed with at least four hex digits. A value of 0x00FED0 prints
                            // "FED0".
                            case 0x14: {
                                    UInt32 size = GetInt32(1);
                                    UInt32 pgn = GetInt24(5);
                                    sTmp = String.Format("ETP.CM_RTS size={0} PGN={1:X4}", size, pgn);
                                    break;
                                }
                            case 0x15: {
                                    UInt32 nPack = CANMsg.DATA[1];
                                    // Byte 1 is printed as TotPkt, and bytes 2-4 as a 24-bit next
                                    // value, for example 01 00 00 giving 1.
                                    UInt32 next = GetInt24(2);
                                    UInt32 pgn = GetInt24(5);
                                    sTmp = String.Format("ETP.CM_CTS TotPkt={0} next={1} PGN={2:X4}", nPack, next, pgn);
                                    break;
                                }
                            case 0x16:
                                {
                                    UInt32 nPack = CANMsg.DATA[1];
                                    // Byte 1 is printed as #OffsPkt and bytes 2-4 as a 24-bit
                                    // offset.
                                    UInt32 offset = GetInt24(2);
                                    UInt32 pgn = GetInt24(5);
                                    sTmp = String.Format("ETP.CM_DPO #OffsPkt={0} offs={1} PGN={2:X4}", nPack, offset, pgn);
                                    break;
                                }
                            case 0x17:
                                {
                                    // Same size and number layout as RTS.
                                    UInt32 size = GetInt32(1);
                                    UInt32 pgn = GetInt24(5);
                                    sTmp = String.Format("ETP.CM_EndOfMsgACK size={0} PGN={1:X4}", size, pgn);
                                    break;
                                }
                            case 0xff:
                                {
                                    string errmsg = "";
                                    // Byte 1 holds the reason. The number from bytes 5-7 is
                                    // computed but not part of the output.
                                    UInt32 reason = CANMsg.DATA[1];
                                    UInt32 pgn = GetInt24(5);
                                    switch(reason) {
                                        case 1: errmsg = "1-Already IN use"; break;
                                        case 2: errmsg = "2-No sys reosource"; break;
                                        case 3: errmsg = "3- Timout"; break;
                                        case 4: errmsg = "4-CTS recv while in dataTX"; break;
                                        case 0: errmsg = "0-unknown"; break;
                                        // Reasons 0-4 map to fixed texts. Others print the raw
                                        // decimal, so reason 7 gives "7 see ISO Part3 - Page 44".
                                        default: errmsg = reason.ToString() +" see ISO Part3 - Page 44"; break;
                                    }
                                    sTmp = String.Format("ETP.CM_Abort Reason:{0}", errmsg);
                                    break;
                                }
                            default:
                                // Any other byte 0 value prints the same "TP.CM_???" text as the
                                // TP branch.
                                sTmp = String.Format("TP.CM_??? ");
                                break;
                        }
                        break;
                    }
                case 0xDA: {
                        //ISO-TP Diag SAEJ1939/81 protocol
                        byte b0;
                        int function,DID;
                        int valLen = 0;
                        string sCmd = "";
                        string valStr="";
                        b0 = CANMsg.DATA[0];
                         // Only frames whose byte 0 has a zero high nibble are decoded. Others
                         // leave sCmd empty and print "ISOTP - ".
                         if ((b0 & 0xf0) == 0) {
                            //One Frame msg
                             valLen = b0 & 0xf;
                            // Byte 1 is the service byte that the switch below compares.
                            function = CANMsg.DATA[1];
                            // The identifier is big-endian, high byte in byte 2, unlike the
                            // little-endian helpers. Bytes F1 90 give 61840.
                            DID = CANMsg.DATA[3] + (CANMsg.DATA[2] << 8);
                            // The length counts the service byte and the two identifier bytes, so
                            // value bytes exist only from length 4 up. Length 5 prints bytes 4-5,
                            // so 0A 14 shows "010 , 020 , ".
                            if (valLen >= 4) {
                                for (int i = 0; i < valLen-3; i++) valStr += String.Format("{0:d3} , ", CANMsg.DATA[4 + i]);
                            }
                            // Each response service code gets its own label. Only 0x62 and 0x2E
                            // print the collected value bytes.
                            switch (function) {
                                case 0x10:
                                    sCmd = "Diagnostic Session Control - Req";
                                    break;
                                case 0x50:
                                    sCmd = "Diagnostic Session Control - Resp";
                                    break;
                                case 0x3E:
                                    sCmd = "Tester Present - Req";
                                    break;
                                case 0x7E:
                                    sCmd = "Tester Present - Resp";
                                    break;
                                case 0x22:
                                    sCmd = "Read Data By Identifier DID = " + String.Format("{0}", DID);
                                    break;
                                case 0x62:
                                    sCmd = "Read Data By Identifier DID = " + String.Format("{0} -> Val = {1}", DID,valStr);
                                    break;
                                case 0x2E:
                                    sCmd = "Write Data By Identifier DID = " + String.Format("{0} -> Val = {1}", DID, valStr);
                                    break;
                                case 0x6E:
                                    sCmd = "Write Data By Identifier DID = " + String.Format("{0} Resp", DID);
                                    break;
                                case 0x7F:
                                    // For a negative response, bytes 2-3 go through the big-endian
                                    // identifier path and print as hex. Data 03 7F 22 31 gives
                                    // "Negative Response SID = 2231 Resp".
                                    sCmd = "Negative Response SID = " + String.Format("{0:X2} Resp", DID);
                                    break;
                                default:
                                    // Any other service byte prints this fixed label.
                                    sCmd = "ISO-TP + KWP200 ";
                                        break;
                            }
                            }
                            // The prefix is added even when sCmd is empty.
                            sTmp = String.Format("ISOTP - {0}", sCmd);
                        break;
                    }
                case 0xEE:
                        // Only PS 255 is described. Source addresses 254 and 255 take the "Cannot"
                        // text, and any other PS leaves the description empty.
                        if(ps == 255) {
                        // Address Claim
                            if(sa < 254) sTmp = ("AC - Addr.Claim [NAME]");
                            else sTmp = ("AC - Cannot Addr.Claim [NAME]");
                        }
                        break;
                    //AEF0 ISO Proprietary A
                case 0xEF: {
                        // Default text, replaced below when byte 0 matches.
                        sTmp = "Proprietary A (PG with DA)";
                        // When byte 0 is 0xF8 or 0xF9, bytes from index 2 up to DLC-1 are shown as
                        // characters.
                        if (CANMsg.DATA[0] == 0xF8 || CANMsg.DATA[0] == 0xF9) {
                            System.Text.StringBuilder msg = new System.Text.StringBuilder();
                            // Each byte is cast directly to a char, without a text encoding. The
                            // raw DLC is used as the byte count, so DLC 8 gives six characters and
                            // DLC 2 or less gives none.
                            for (int i = 2; i < CANMsg.DLC; i++) msg.Append((Char)CANMsg.DATA[i]);
                            sTmp = "Prop A :    " + msg.ToString();
                        }
                        break;
                    }
                case 0xFF:
                    // Fixed text for every frame with this PF.
                    sTmp = "ProprietaryB (PG ) ";
                    break;
                case 0xF0:
                    // PS selects the group. PS values not listed leave the description empty.
                    switch(ps) {
                            case 0x1D:
                                sTmp = "J1939 - Calibr. Steering Angle sensor";
                                break;
                            case 0x0B:
                                sTmp = "J1939 - actual angle and the status of a steerable axle";
                                break;
                            case 0xE4:
                                sTmp = "HBM - Heartbeat";
                                break;
                            case 0x22:
                                sTmp = "MSS - current machine selected speed, direction, and source parameters";
                                break;

                        }
                        break;

                case 0xFD:
                    // Only PS 2 gets a description.
                    if(ps==0x02) {
                        sTmp = "All implements stop operations switch state -part7";
                    }
                    break;

                case 0xFE: {
                        // PS selects how the payload is decoded. Listed PS values without decoding
                        // print fixed text; unlisted ones print nothing.
                        switch(ps) {
                            case 0x0C:
                                sTmp = "WSMEM - Message sent by the Master of a Working Set to identify an individual member of a specific Working Set";
                                break;
                            case 0x0D:
                                sTmp = "WSMSTR - Message sent by the Master of a Working Set that identifies the number of individual members of the Working Set";
                                break;
                            case 0x0F:
                                sTmp = "LC - language , date and time format and units of measure";
                                break;
                            case 0x32:
                                sTmp = "DM - diagnostic protocol ";
                                break;
                            // Hitch layout: position in byte 0, bits 3-5 of byte 1 as limit, bits
                            // 6-7 as state, force in byte 2 and draft in bytes 3-4. Byte 1 of 0xD8
                            // gives limit (0xD8 & 0x38) >> 3 = 3 and state (0xD8 & 0xC0) >> 6 = 3.
                            case 0x46: {
                                    UInt32 positionData, limit, inForce, inDraft, state; 
                                    positionData = CANMsg.DATA[0];
                                    limit = (UInt32)((CANMsg.DATA[1]&0x38)>> 3);
                                    state = (UInt32)((CANMsg.DATA[1] & 0xC0) >> 6);
                                    inForce = (UInt32)(CANMsg.DATA[2]);
                                    inDraft = (UInt32)(GetInt16(3));
                                    // N1 formats these integers with one decimal place and the
                                    // culture's group separator, so 3 prints "3.0".
                                    sTmp = String.Format("Front Hitch Pos={0:N1} Limit= {1:N1} Force={2} Draft={3} InWork={4}", positionData, limit, inForce, inDraft, state);
                                    break;
                                }
                            // Same decoding as the front hitch case, under the rear label.
                            case 0x45: {
                                    UInt32 positionData, limit, inForce, inDraft, state;
                                    positionData = CANMsg.DATA[0];
                                    limit = (UInt32)((CANMsg.DATA[1] & 0x38) >> 3);
                                    state = (UInt32)((CANMsg.DATA[1] & 0xC0) >> 6);
                                    inForce = (UInt32)(CANMsg.DATA[2]);
                                    inDraft = (UInt32)(GetInt16(3));
                                    sTmp = String.Format("Rear Hitch Pos={0:N1} Limit= {1:N1} Force={2} Draft={3} InWork={4}", positionData, limit, inForce, inDraft, state);
                                    break;
                                }
                            case 0x44: {
                                    float slow, set;
                                    UInt32 front, state, mode;
                                    // Bytes 0-1 and 2-3 are divided by 8. Bytes 10 27 give 0x2710
                                    // = 10000, which prints "10,000.0" under N1 and the invariant
                                    // culture.
                                    slow = GetInt16(0)/8.0f;
                                    set = GetInt16(2)/8.0f;
                                    front = (UInt32)(CANMsg.DATA[4]);
                                    state = (UInt32)(CANMsg.DATA[5]);
                                    mode = (UInt32)(CANMsg.DATA[6]);
                                    // Bytes 4, 5 and 6 are printed as raw numbers after State.
                                    sTmp = String.Format("Front PTO rpm={0:N1} setP= {1:N1} State={2},{3},{4}", slow, set, front, state, mode);
                                    break;
                                }
                            // Same decoding as the front PTO case, under the rear label.
                            case 0x43: {
                                    float slow, set;
                                    UInt32 front, state, mode;
                                    slow = GetInt16(0)/8.0f;
                                    set = GetInt16(2)/8.0f;
                                    front = (UInt32)(CANMsg.DATA[4]);
                                    state = (UInt32)(CANMsg.DATA[5]);
                                    mode = (UInt32)(CANMsg.DATA[6]);
                                    sTmp = String.Format("Rear  PTO rpm={0:N1} setP= {1:N1} State={2},{3},{4}", slow, set, front, state, mode);
                                    break;
                                }
                            case 0x49: {
                                    //GroundBasedMachineSpeed
                                    UInt32 speed, distance;
                                    UInt32 dir;
                                    // Speed is in bytes 0-1 and distance in bytes 2-5. Both are
                                    // printed as raw integers without scaling.
                                    speed = (UInt32)(GetInt16(0));
                                    distance = GetInt32(2);
                                    // Only the low two bits of byte 7 are kept.
                                    dir = (UInt32)(CANMsg.DATA[7] & 0x3);  //0 forward 1- backwards 2-error 3-N/A
                                    sTmp = String.Format("GroundSpeed SP={0} Distance= {1} Dir={2}", speed, distance, dir);
                                    break;
                                }
                            // Same speed and distance layout as ground speed. Byte 6 adds a power
                            // value, and byte 7 is split into four 2-bit fields.
                            case 0x48: {
                                    //Wheel based machine speed
                                    UInt32 speed, distance;
                                    UInt32 dir, key, power, sw, rev;
                                    speed = (UInt32)(GetInt16(0));
                                    distance = GetInt32(2);
                                    power = (UInt32)(CANMsg.DATA[6]);
                                    // Byte 7 of 0xE4 (11 10 01 00) gives rev 3, sw 2, key 1 and
                                    // dir 0. The cast applies before each shift, which gives the
                                    // same result.
                                    rev = (UInt32)(CANMsg.DATA[7] & 0xC0) >> 6;
                                    sw = (UInt32)(CANMsg.DATA[7] & 0x30) >> 4;
                                    key = (UInt32)(CANMsg.DATA[7] & 0xC) >> 2;
                                    dir = (UInt32)(CANMsg.DATA[7] & 0x3);  //0 forward 1- backwards 2-error 3-N/A
                                    sTmp = String.Format("WheelSpeed SP={0} Distance= {1} Dir={2} MasterSw={3} Rev={4} Key={5} Pow={6}", speed, distance, dir, sw, rev, key, power);
                                    break;
                                }
                            case 0x8D:
                                sTmp = "DM - Product identification ";
                                break;
                            case 0x8E:
                                sTmp = "DM - Control function ";
                                break;
                            case 0xC5:
                                sTmp = "DM - ECU Identification ";
                                break;
                            case 0xCA:
                                sTmp = "DM1 - Active diagnostic trouble codes ";
                                break;
                            case 0xCB:
                                sTmp = "DM2 - Previously active diagnostic trouble codes ";
                                break;
                            case 0xCC:
                                sTmp = "DM3 - Diagnostic data clear previously active DTCs ";
                                break;
                            case 0xD8:
                                sTmp = "Commanded Addr.Claim [NAME]";
                                break;
                            case 0xDA:
                                sTmp = "DM - SOFT  Software Identification";
                                break;
                            case 0xE6: {
                                    // The try covers the DateTime constructor. It throws on any
                                    // out-of-range field, such as month 0, hour 24 or day 32.
                                    try {
                                    DateTime dt;
                                     // Bytes 6 and 7 are printed raw as offsets and are not
                                     // applied to the time.
                                     int offsetLoc = CANMsg.DATA[6];
                                     int offsetHour = CANMsg.DATA[7];
                                     int year = CANMsg.DATA[5] + 1985;
                                     int month = CANMsg.DATA[3] ;
                                     // Days use steps of four, plus one: byte 4 of 60 gives day
                                     // 16. The year is byte 5 plus 1985.
                                     int day = CANMsg.DATA[4]/4 +1;
                                     int hour= CANMsg.DATA[2] ;
                                     int min = CANMsg.DATA[1] ;
                                     // Seconds also use steps of four: byte 0 of 120 gives 30.
                                     int sec = CANMsg.DATA[0]/4 ;
                                    dt = new DateTime(year, month, day, hour, min, sec);

                                    // ToShortTimeString and ToShortDateString follow the current
                                    // culture, so the printed layout varies by machine.
                                    sTmp = String.Format("TimeDate UTC={0} {1} MinOffset={2} HourOffset={3}", dt.ToShortTimeString(), dt.ToShortDateString(), offsetLoc, offsetHour);
                                    } catch {
                                        // Shown when DateTime rejects the decoded fields.
                                        sTmp = "TimeDate NOT VALID!!!";
                                    }
                                    break;
                                }
                            case 0xF1:
                                // Fixed text; the payload is not decoded.
                                sTmp = String.Format("J1939 - Wheel Speed ");
                                break;

                        }
                        break;
                    }
                    //VT Server to Client
                case 0xE6: {
                        // The shared fields below are decoded once from their usual offsets. Some
                        // groups overwrite oid or parent from different bytes.
                        UInt32 Function, Group, cmdNum, oid, val, valt, valByte, errByte, parent;
                        string sCmd = "";

                        // Byte 0 of a VT message is split into nibbles. The low nibble is Function
                        // and the high nibble is Group; the switch below keys on Group. For
                        // example, 0xA3 gives Group 10 and Function 3, and cmdNum shows the whole
                        // byte as A3.
                        Function = (UInt32)(CANMsg.DATA[0] & 0xF);
                        Group = (UInt32)(CANMsg.DATA[0] & 0xF0) >> 4;
                        cmdNum = CANMsg.DATA[0];
                        // By default, oid is bytes 1-2 little-endian, so 05 00 gives 5.
                        oid = (UInt32)(CANMsg.DATA[1] | (((UInt32)CANMsg.DATA[2]) << 8));
                        // A 32-bit value from bytes 4-7. This server branch never prints it.
                        valt = (UInt32)(CANMsg.DATA[4] | (((UInt32)CANMsg.DATA[5]) << 8) | (((UInt32)CANMsg.DATA[6]) << 16) | (((UInt32)CANMsg.DATA[7]) << 24));

                        // A 16-bit value from bytes 3-4. Only group 11, function 3 uses it,
                        // printed as the object.
                        val = (UInt32)(CANMsg.DATA[3] | (((UInt32)CANMsg.DATA[4]) << 8));
                        // Byte 3 alone is printed as the value or error in most group 10 and 11
                        // texts.
                        valByte = (UInt32)CANMsg.DATA[3];
                        errByte = (UInt32)CANMsg.DATA[5];
                        // Group values that are not listed, or functions not handled within a
                        // group, leave sCmd empty. Only "VT Server Cmd=XX " then prints.
                        switch (Group) {
                            case 0:  //Soft Key
                                {
                                    // Key events shift the layout by one byte: key code in byte 1,
                                    // object in bytes 2-3, parent in bytes 4-5 and key number in
                                    // byte 6.
                                    oid = (UInt32)(CANMsg.DATA[2] | (((UInt32)CANMsg.DATA[3]) << 8));
                                    parent = (UInt32)(CANMsg.DATA[4] | (((UInt32)CANMsg.DATA[5]) << 8));
                                    UInt32 keyCode = (UInt32)CANMsg.DATA[1];
                                    UInt32 keyNum = (UInt32)CANMsg.DATA[6];
                                    // Function 0 gives the soft key text and 1 the button text.
                                    // Any other function leaves the text empty.
                                    if (Function == 0)
                                        sCmd = String.Format("Soft Key Act  KeyCode:{0} Obj:{1} Par:{2} KeyNum:{3} ", keyCode, oid, parent, keyNum);
                                    if (Function == 1)
                                        sCmd = String.Format("Button Act    KeyCode:{0} Obj:{1} Par:{2} KeyNum:{3} ", keyCode, oid, parent, keyNum);
                                    break;
                                }
                            case 1:
                                switch (Function) {
                                    case 2: {
                                            string sRes = "OK";
                                            UInt32 err = CANMsg.DATA[1];
                                            if (err != 0) {
                                                sRes = "ERROR";
                                                // Byte 1 is a bit set. Bit 0 adds the parent from
                                                // bytes 2-3 and the object from bytes 4-5, and bit 4
                                                // adds a generic note. For example, 0x11 gives
                                                // "ERROR  Obj:… Parent:… Any other Error".
                                                if ((err & 1) != 0) {
                                                    parent = (UInt32)(CANMsg.DATA[2] | (((UInt32)CANMsg.DATA[3]) << 8));
                                                    oid = (UInt32)(CANMsg.DATA[4] | (((UInt32)CANMsg.DATA[5]) << 8));
                                                    sRes = sRes + String.Format("  Obj:{0} Parent:{1}", oid, parent);
                                                }
                                                if ((err & 0x10) != 0) {
                                                    sRes = sRes + " Any other Error";
                                                }
                                            }
                                            sCmd = "                   END of OP RESP: " + sRes;
                                            break;
                                        }
                                }
                                break;
                            case 2:
                                switch (Function) {
                                    case 2: {
                                            string sRes = "Preferred Ass. OK";
                                            UInt32 err = CANMsg.DATA[1];
                                            if (err != 0) {
                                                string et = "";
                                                sRes = "ERROR";
                                                oid = (UInt32)(CANMsg.DATA[2] | (((UInt32)CANMsg.DATA[3]) << 8));
                                                // Bits 0-3 each overwrite et, so the highest set bit
                                                // among them decides the text. An error of 0x05
                                                // shows "Input Object ID is not valid", and bit 4 is
                                                // appended to sRes separately.
                                                if ((err & 1) != 0) {
                                                    et = "Aux Input unit is not valid";
                                                }
                                                if ((err & 2) != 0) {
                                                    et = "Function Object ID is not valid";
                                                }
                                                if ((err & 4) != 0) {
                                                    et = "Input Object ID is not valid";
                                                }
                                                if ((err & 8) != 0) {
                                                    et = "Duplicate Object ID of Aux function";
                                                }
                                                if ((err & 0x10) != 0) {
                                                    sRes = sRes + " Any other Error";
                                                }
                                                sRes = sRes + String.Format(" Function Obj:{0} {1}", oid, et);
                                            }
                                            sCmd = " AUX-N: " + sRes;
                                            break;
                                        }
                                    case 4:
                                        sCmd = String.Format(" AUX-N : Assign ");
                                        break;
                                    case 5:
                                        // Uses the default oid from bytes 1-2 and byte 3 as the
                                        // enable value.
                                        sCmd = String.Format(" AUX-N : Enable {0} = {1}", oid, valByte);
                                        break;
                                    case 6:
                                    {
                                        string sRes = "";
                                        // Two 16-bit values follow the object: bytes 3-4 and bytes
                                        // 5-6.
                                        oid = (UInt32)(CANMsg.DATA[1] | (((UInt32)CANMsg.DATA[2]) << 8));
                                        UInt32 val1 = (UInt32)(CANMsg.DATA[3] | (((UInt32)CANMsg.DATA[4]) << 8));
                                        UInt32 val2 = (UInt32)(CANMsg.DATA[5] | (((UInt32)CANMsg.DATA[6]) << 8));
                                        sRes += String.Format(" Input Obj Status :{0} ={1}, {2}", oid, val1, val2);
                                        sCmd = " AUX-N: " + sRes;
                                            break;
                                        }
                                }
                                break;

                            case 14:
                                switch (Function) {
                                    case 0:
                                        sCmd = String.Format("Version Get Resp");
                                        break;

                                }
                                break;
                            case 15:
                                switch (Function) {
                                    case 14:  {
                                        string sRes = "";
                                        UInt32 val1 = (UInt32)(CANMsg.DATA[6]);
                                        // Any nonzero byte 6 adds BUSY after the raw number.
                                        if (val1 != 0) sRes = "BUSY";
                                        sCmd = String.Format("STATUS = {0} {1}", val1, sRes);
                                        break;
                                        }

                                }
                                break;
                            case 13:
                                switch (Function) {
                                    case 1: {
                                            string sRes = "OK";
                                            // Byte 5 is compared for equality with single values.
                                            // A combined value such as 3 matches none and still
                                            // prints "OK".
                                            UInt32 err = (UInt32)CANMsg.DATA[5];
                                            if (err == 1) sRes = "Sys error";
                                            if (err == 2) sRes = "Unknown";
                                            if (err == 4) sRes = "No mem";
                                            if (err == 8) sRes = "other err";
                                            sCmd = String.Format("Version Load Resp {0}", sRes);
                                            break;
                                        }
                                    case 0:
                                        sCmd = String.Format("Version Store Resp");
                                        break;
                                    case 2:
                                        sCmd = String.Format("Version Delete Resp");
                                        break;


                                }
                                break;

                            case 12:
                                switch (Function) {
                                    case 0:
                                        // Bytes 1 and 2 are printed raw as the version and memory
                                        // flag.
                                        sCmd = String.Format("GetMemory Resp VTver={0} MemOk={1} ", (UInt32)CANMsg.DATA[1], (UInt32)CANMsg.DATA[2]);
                                        break;
                                    case 1:
                                        sCmd = String.Format("GetWideChar Resp ");
                                        break;
                                    case 2:
                                        sCmd = String.Format("GetNumSoftKey Resp #Navig={0} XDot={1} YDot={2} #Virt={3} #Phy={4}", (UInt32)CANMsg.DATA[1], (UInt32)CANMsg.DATA[4], (UInt32)CANMsg.DATA[5], (UInt32)CANMsg.DATA[6], (UInt32)CANMsg.DATA[7]);
                                        break;
                                    case 3:
                                        sCmd = String.Format("GetTextFont Resp Small={0:X2} Large={1:X2} Attr={2:X2} ", (UInt32)CANMsg.DATA[5], (UInt32)CANMsg.DATA[6], (UInt32)CANMsg.DATA[7]);
                                        break;
                                    case 7:
                                        // The last two fields are 16-bit little-endian values from
                                        // bytes 4-5 and 6-7.
                                        sCmd = String.Format("GetHardware Resp BootTm={0} Graph={1} Hw{2} X={3} Y={4} ", (UInt32)CANMsg.DATA[1], (UInt32)CANMsg.DATA[2], (UInt32)CANMsg.DATA[3], (UInt32)(CANMsg.DATA[4] | (((UInt32)CANMsg.DATA[5]) << 8)), (UInt32)(CANMsg.DATA[6] | (((UInt32)CANMsg.DATA[7]) << 8)));
                                        break;



                                }
                                break;
                            case 10:
                                switch (Function) {
                                    case 0:
                                        // In group 10 every function prints oid from bytes 1-2 and
                                        // byte 3. Only the label changes.
                                        sCmd = String.Format("Hide Show             Obj:{0} val:{1}", oid, valByte);
                                        break;
                                    case 1:
                                        sCmd = String.Format("Enable Disable        Obj:{0} val:{1}", oid, valByte);
                                        break;
                                    case 2:
                                        sCmd = String.Format("Select Input          Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 3:
                                        sCmd = String.Format("Control Audio Signal  Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 4:
                                        sCmd = String.Format("Set Audio             Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 5:
                                        sCmd = String.Format("Change Child Location Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 6:
                                        sCmd = String.Format("Change Size           Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 7:
                                        sCmd = String.Format("Chnage Back colour    Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 8:
                                        sCmd = String.Format("Changhe Num Value     Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 9:
                                        sCmd = String.Format("Chnage End Point      Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 10:
                                        sCmd = String.Format("Change Font Att       Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 11:
                                        sCmd = String.Format("Change line Att       Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 12:
                                        sCmd = String.Format("Change Fill Att       Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 13:
                                        sCmd = String.Format("Change Active Mask    Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 14:
                                        sCmd = String.Format("Change Soft Key       Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 15:
                                        sCmd = String.Format("Change Attribute      Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                }
                                break;

                        case 11:
                                switch (Function) {
                                    case 0:
                                        sCmd = String.Format("Change Priority       Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 1:
                                        sCmd = String.Format("Change List ltem      Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 2:
                                        // This reply carries its error in byte 1 and has no
                                        // object.
                                        sCmd = String.Format("Delete Object Pool    Err:{0}", (UInt32)(CANMsg.DATA[1]));
                                        break;
                                    case 3:
                                        // Here the object comes from bytes 3-4 (val) and the error
                                        // from byte 5, not the default offsets.
                                        sCmd = String.Format("Change String Value   Obj:{0} Err:{1}", val, errByte);
                                        break;
                                    case 4:
                                        sCmd = String.Format("Change Child Position Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 5:
                                        sCmd = String.Format("Change Object Label   Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 6:
                                        sCmd = String.Format("Change Polygon Point  Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 7:
                                        sCmd = String.Format("Change Polygon Scale  Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 8:
                                        sCmd = String.Format("Graphics Context      Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 9:
                                        sCmd = String.Format("Get Attribute Value   Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 10:
                                        sCmd = String.Format("Select Colour Map     Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 11:
                                        sCmd = String.Format("ldentify VT message   Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 12:
                                        sCmd = String.Format("Exec. Extended Macro  Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 13:
                                        sCmd = String.Format("LocUUnlock Mask       Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 14:
                                        sCmd = String.Format("Execute Macro         Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                    case 15:
                                        sCmd = String.Format("                      Obj:{0} Err:{1}", oid, valByte);
                                        break;
                                }
                                break;

                            }

                        // cmdNum prints byte 0 as two hex digits, for example "VT Server Cmd=A3
                        // …".
                        sTmp = String.Format("VT Server Cmd={0:X2} {1}", cmdNum, sCmd);
                        break;
                        }
                        //VT Client to server
                case 0xE7: {

                        // Client-to-server frames use oid from bytes 1-2 and a 32-bit value from
                        // bytes 4-7 for most texts.
                        UInt32 Function, Group, cmdNum, oid, valt;
                        string sCmd = "";

                        Function = (UInt32)(CANMsg.DATA[0] & 0xF);
                        Group = (UInt32)(CANMsg.DATA[0] & 0xF0)>>4;
                        cmdNum = CANMsg.DATA[0];
                        oid = (UInt32)(CANMsg.DATA[1] | (((UInt32)CANMsg.DATA[2]) << 8));
                        // Bytes 01 00 00 00 give valt = 1.
                        valt = (UInt32)(CANMsg.DATA[4] | (((UInt32)CANMsg.DATA[5]) << 8) | (((UInt32)CANMsg.DATA[6]) << 16) | (((UInt32)CANMsg.DATA[7]) << 24));





                        // Unlisted groups, and unlisted functions inside a group, print only the
                        // "VT Client Cmd=XX " prefix.
                        switch (Group) {
                            case 1:
                                switch (Function) {
                                    case 2:
                                        sCmd = ("                        END of OP");
                                        break;

                                }
                                break;
                            case 2:
                                switch (Function) {
                                    case 2:
                                        sCmd = (" AUX-N ");
                                        break;
                                    case 3: {
                                            UInt32 st = CANMsg.DATA[3];
                                            // Byte 3 is printed as the status, and the oid value
                                            // is printed as the model.
                                            sCmd = String.Format(" AUX-N : Maintenance Model:{0} , Status:{1}", oid, st);
                                            break;
                                        }
                                    case 4: {
                                            UInt32 err = CANMsg.DATA[3];
                                            // Byte 3 is printed in hex as the error code.
                                            sCmd = String.Format(" AUX-N : Assign Response {0} , Error:{1:X2}", oid, err);
                                            break;
                                        }
                                    case 6: {
                                            string sRes = "";
                                            oid = (UInt32)(CANMsg.DATA[1] | (((UInt32)CANMsg.DATA[2]) << 8));
                                            UInt32 val1 = (UInt32)(CANMsg.DATA[3] | (((UInt32)CANMsg.DATA[4]) << 8));
                                            UInt32 val2 = (UInt32)(CANMsg.DATA[5] | (((UInt32)CANMsg.DATA[6]) << 8));
                                            sRes += String.Format(" Input Obj Status :{0} ={1}, {2}", oid, val1, val2);
                                            sCmd = " AUX-N: " + sRes;
                                            break;
                                        }
                                }
                                break;

                            case 13:
                                // Three independent checks. A function other than 0, 1 or 15
                                // leaves the text empty.
                                if (Function == 1) sCmd = ("Version Load");
                                if (Function == 0) sCmd = ("Version Store");
                                if (Function == 15) sCmd = ("Version Get");

                                break;
                            case 14:

                                    // Group 14 prints this label whatever the function is.
                                    sCmd = ("Version STORE");
                                    break;

                            case 12:
                                switch (Function) {
                                    case 0: {
                                            // A 32-bit little-endian value from bytes 2-5.
                                            UInt32 requiredMemory = (UInt32)(CANMsg.DATA[2] | (((UInt32)CANMsg.DATA[3]) << 8) | (((UInt32)CANMsg.DATA[4]) << 16) | (((UInt32)CANMsg.DATA[5]) << 24));
                                            sCmd = String.Format("Get Memory {0}", requiredMemory);
                                            break;
                                        }
                                    case 1:
                                        sCmd = ("Get -----");
                                        break;
                                    case 2:
                                        sCmd = ("Get Number of Soft Keys");
                                        break;
                                    case 3:
                                        sCmd = ("Get Text Font data");
                                        break;
                                    case 7:
                                        sCmd = ("Get Hardware");
                                        break;



                                }
                                break;
                            case 10:
                                switch (Function) {
                                    case 0:
                                        // Group 10 and 11 client texts print oid and the full
                                        // 32-bit valt, unlike the server side, which prints one
                                        // byte.
                                        sCmd = String.Format("Hide Show             Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 1:
                                        sCmd = String.Format("Enable Disable        Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 2:
                                        sCmd = String.Format("Select Input          Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 3:
                                        sCmd = String.Format("Control Audio Signal  Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 4:
                                        sCmd = String.Format("Set Audio             Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 5:
                                        sCmd = String.Format("Change Child Location Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 6:
                                        sCmd = String.Format("Change Size           Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 7:
                                        sCmd = String.Format("Chnage Back colour    Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 8:
                                        sCmd = String.Format("Changhe Num Value     Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 9:
                                        sCmd = String.Format("Chnage End Point      Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 10:
                                        sCmd = String.Format("Change Font Att       Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 11:
                                        sCmd = String.Format("Change line Att       Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 12:
                                        sCmd = String.Format("Change Fill Att       Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 13:
                                        sCmd = String.Format("Change Active Mask    Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 14:
                                        sCmd = String.Format("Change Soft Key       Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 15:
                                        sCmd = String.Format("Change Attribute      Obj:{0} Val:{1}", oid, valt);
                                        break;
                                }
                                break;
                            case 11:
                                switch (Function) {
                                    case 0:
                                        sCmd = String.Format("Change Priority       Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 1:
                                        sCmd = String.Format("Change List ltem      Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 2:
                                        // This request prints no object or value.
                                        sCmd = String.Format("Delete Object Pool    ");
                                        break;
                                    case 3:
                                        sCmd = String.Format("Change String Value   Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 4:
                                        sCmd = String.Format("Change Child Position Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 5:
                                        sCmd = String.Format("Change Object Label   Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 6:
                                        sCmd = String.Format("Change Polygon Point  Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 7:
                                        sCmd = String.Format("Change Polygon Scale  Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 8:
                                        sCmd = String.Format("Graphics Context      Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 9:
                                        sCmd = String.Format("Get Attribute Value   Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 10:
                                        sCmd = String.Format("Select Colour Map     Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 11:
                                        sCmd = String.Format("ldentify VT message   Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 12:
                                        sCmd = String.Format("Exec. Extended Macro  Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 13:
                                        sCmd = String.Format("LocUUnlock Mask       Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 14:
                                        sCmd = String.Format("Execute Macro         Obj:{0} Val:{1}", oid, valt);
                                        break;
                                    case 15:
                                        sCmd = String.Format("                      Obj:{0} Val:{1}", oid, valt);
                                        break;
                                }
                                break;


                        }
                        // Same prefix format as the server branch, with the full byte 0 shown in
                        // hex.
                        sTmp = String.Format("VT Client Cmd={0:X2} {1}", cmdNum, sCmd);

                        break;

                    }
                    //TC  
                    case 0xCB: {

                        // Task controller frames key on the low nibble of byte 0 first, then on
                        // SubCmd for the handshake functions.
                        UInt32 Function, SubCmd, cmdNum;
                        string sCmd = "";

                        // In task controller messages, the low nibble of byte 0 is the command and
                        // the high nibble (named SubCmd) is the sub-command. For value messages
                        // the high nibble is also the low part of the element number.
                        Function = (UInt32)(CANMsg.DATA[0] & 0xF);
                        SubCmd = (UInt32)(CANMsg.DATA[0] & 0xF0) >> 4;
                        cmdNum = CANMsg.DATA[0];

                        // Functions 11 and 12, and any function without a case, leave sCmd empty.
                        switch (Function) {

                            case 0://handshake
                                // Values of SubCmd other than 0 and 1 are labelled as invalid.
                                if (SubCmd == 0) {
                                    sCmd = "VER REQ";
                                } else if (SubCmd == 1) {
                                    sCmd = "VER RESPONSE";
                                } else {
                                    sCmd = "Invalid TECH";
                                }
                                break;
                            case 1: {//handshake2
                                    // SubCmd runs 0-11 for named steps. Values 12 and 13 print the
                                    // same text, and 14-15 print "invalid".
                                    if (SubCmd == 0) {
                                        sCmd = "STRLBL REQ";
                                    } else if (SubCmd == 1) {
                                        sCmd = "STRLBL RESPONSE";
                                    } else if (SubCmd == 2) {
                                        sCmd = "LOCLBL REQ";
                                    } else if (SubCmd == 3) {
                                        sCmd = "LOCLBL RESPONSE";
                                    } else if (SubCmd == 4) {
                                        sCmd = "OBJPOOL TRAN REQ";
                                    } else if (SubCmd == 5) {
                                        sCmd = "OBJPOOL TRAN RESPONSE";
                                    } else if (SubCmd == 6) {
                                        sCmd = "OBJPOOL MSG TRANS";
                                    } else if (SubCmd == 7) {
                                        // Byte 1 is the result, 0 meaning OK, and bytes 2-5 the
                                        // size through GetInt32.
                                        UInt32 size = GetInt32(2);
                                        if(CANMsg.DATA[1] == 0) sCmd = String.Format("OBJPOOL MSG TRANS RESPONSE OK (size={0})", size);
                                        else sCmd = String.Format("OBJPOOL MSG TRANS RESPONSE ERROR !!!!!! (size={0})", size);
                                    } else if (SubCmd == 8) {
                                        sCmd = "OBJPOOL ACT REQ";
                                    } else if (SubCmd == 9) {
                                        sCmd = "OBJPOOL ACT RESP";
                                    } else if (SubCmd == 10) {
                                        sCmd = "OBJPOOL DEL REQ";
                                    } else if (SubCmd == 11) {
                                        sCmd = "OBJPOOL DEL RESP";
                                    } else if (SubCmd == 12) {
                                        sCmd = "CHG DESG RESP";
                                    } else if (SubCmd == 13) {
                                        sCmd = "CHG DESG RESP";
                                    } else {
                                        sCmd = "invalid";
                                    }
                                    break;
                                }
                            case 2://requ value
                                // Functions 2 through 10 share one value layout, decoded by
                                // TcValCmdParse. Only the label differs.
                                sCmd = TcValCmdParse("REQVAL");
                                break;
                            case 3: //value
                                sCmd = TcValCmdParse("VAL");
                                break;
                            case 4://MEAS time
                                sCmd = TcValCmdParse("MEASTIME");
                                break;
                            case 5://MEAS dist
                                sCmd = TcValCmdParse("MEASDIST");
                                break;
                            case 6: //MIN thr
                                sCmd = TcValCmdParse("MEASMINTHR");
                                break;
                            case 7: //MAX thr"
                                sCmd = TcValCmdParse("MEASMAXTHR");
                                break;
                            case 8: //CHG thr
                                sCmd = TcValCmdParse("MEASCHGTHR");
                                break;
                            case 9: //cntrl thr
                                sCmd = TcValCmdParse("PEERCNTRL");
                                break;
                            case 10:
                                sCmd = TcValCmdParse("SETVAL ACK");
                                break;
                            case 13:
                                // Fixed text without payload decoding.
                                sCmd = "PDPACK";
                                break;
                            case 14:
                                byte status;
                                string sStatus="";
                                string err;
                                // Byte 4 is a status bit set. Bit 0 selects ACTIVE or OFF, bits
                                // 1-2 mean NV memory busy, and bit 3 adds byte 6 as a command and
                                // byte 5 as an error in hex. Status 0x09, byte 5 = 0x02 and byte 6
                                // = 0x31 give " ACTIVE  BUSY DDOP cmd:31 (02) ".
                                status = CANMsg.DATA[4];
                                err = CANMsg.DATA[5].ToString("X2");
                                byte cmdRespons = CANMsg.DATA[6];
                                string cmdRespS = cmdRespons.ToString("X2");
                                if ((status & 0x01) > 0) sStatus += " ACTIVE "; else sStatus += " OFF ";
                                if ((status & 0x06) > 0) sStatus += " BUSY NVMemory ";
                                if ((status & 0x08) > 0) sStatus += " BUSY DDOP cmd:" + cmdRespS + " (" + err + ") ";
                                sCmd = String.Format("Server Status {0}", sStatus);
                                break;
                            case 15:
                                sCmd = "Client Status";
                                byte status2;
                                string sTmp2 = "";
                                // Only bit 0 of byte 4 is decoded for client status.
                                status2 = CANMsg.DATA[4];
                                if ((status2 & 0x01) > 0) sTmp2 += " ACTIVE "; else sTmp2 += " OFF ";
                                sCmd = String.Format("Client Status {0}", sTmp2);


                                break;

                        }
                        // The TC prefix is added even when sCmd is empty.
                        sTmp = String.Format("TC Cmd={0:X2} {1}", cmdNum, sCmd);
                        break;
                    }
            }
            // Empty when PF matched no case or the matching case set nothing.
            return sTmp;
        }
        /// <summary>
        /// Decodes the shared TC value layout from the current frame and prefixes the given label.
        /// It is called only from the TC branch of GetDebugInfo.
        /// </summary>
        private string TcValCmdParse(string sIn) {

            UInt32 element, ddi, valt;
            // The element number is 12 bits: byte 1 gives the upper eight, and the high nibble of
            // byte 0 the lower four. Bytes 33 01 give (1 << 4) | 3 = 19.
            element = (UInt32)((((UInt32)CANMsg.DATA[1]) << 4) | (((UInt32)CANMsg.DATA[0]) >> 4));
            // The DDI is bytes 2-3 little-endian, so 74 00 gives 116.
            ddi = (UInt32)((UInt32)CANMsg.DATA[2] | (UInt32)(((UInt32)CANMsg.DATA[3]) << 8));
            // The value is an unsigned 32-bit little-endian number from bytes 4-7. E8 03 00 00
            // gives 1000, while FF FF FF FF prints 4294967295 rather than -1.
            valt = (UInt32)(CANMsg.DATA[4] | (((UInt32)CANMsg.DATA[5]) << 8) | (((UInt32)CANMsg.DATA[6]) << 16) | (((UInt32)CANMsg.DATA[7]) << 24));
            // The text returned by DDI_Dictionary.GetName for this DDI is appended after four
            // spaces.
            return sIn + String.Format(": Eln={0} DDI={1} Val={2}    ", element, ddi, valt) + DDI_Dictionary.GetName(ddi);
        }

        /// <summary>
        /// Maps a DLC code to a byte count. isSTD is true for classic frames, which GetDataString
        /// passes when the FD flag is clear.
        /// </summary>
        public static int GetLengthFromDLC(int dlc, bool isSTD) {
            // DLC 0-8 is already a byte count on both classic and FD frames.
            if (dlc <= 8)
                return dlc;

            

            // Classic frames with codes 9-15 still carry eight bytes.
            if(isSTD) {
                return 8;
            } else {
                // FD codes 9-15 step through 12, 16, 20, 24, 32, 48 and 64 bytes.
                switch(dlc) {
                    case 9: return 12;
                    case 10: return 16;
                    case 11: return 20;
                    case 12: return 24;
                    case 13: return 32;
                    case 14: return 48;
                    case 15: return 64;
                    // Values above 15 are returned unchanged.
                    default: return dlc;
                }
            }
        }
    }
}
