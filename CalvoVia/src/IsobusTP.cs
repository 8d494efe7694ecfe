using System.Linq;

namespace CalvoVia
{
    public class IsobusTP
    {
        #region DEFINES
         /// <summary>
         /// Flag values used throughout in place of bool, so state bytes and flags can be compared
         /// with the same byte type.
         /// </summary>
         const byte FALSE = 0;
        const byte TRUE = 1;

        /// <summary>
        /// Control bytes for the acknowledgement frame built in ISOBUS_DLink_SendACK; only
        /// ISOBUS_BUSY is sent by this class.
        /// </summary>
        const byte ISOBUS_ACK = 0x00;
        const byte ISOBUS_NACK = 0x01;
        const byte ISOBUS_DENIED = 0x02;
        const byte ISOBUS_BUSY = 0x03;

        const byte ISOBUS_TP_DATA_FRAME_LENGTH = 8;
        /// <summary>
        /// A plain TP message must be shorter than this. ISOBUS_TP_SendMsg sends 9 to 1785 bytes
        /// over TP and longer messages over ETP.
        /// </summary>
        const uint ISOBUS_TP_MAX_LENGTH = 1786;
        /// <summary>
        /// An ETP message must be shorter than this. It is also the size of each lazily allocated
        /// ETP buffer.
        /// </summary>
        const uint ISOBUS_ETP_MAX_LENGTH = 117440505;
        /// <summary>
        /// Destination 0xFF means broadcast: TP sends it as BAM with no CTS, no EoMA and no T3 or
        /// T4 supervision.
        /// </summary>
        const byte ISOBUS_TP_GLOBAL_DEST = 0xFF;
        const byte ISOBUS_TP_RESERVEDBYTE = 0xFF;
        const byte ISOBUS_TP_CTS_CONTROLBYTE = 0x11;
        const byte ISOBUS_TP_RTS_CONTROLBYTE = 0x10;
        const byte ISOBUS_TP_BAM_CONTROLBYTE = 0x20;

        /// <summary>
        /// Tx state values shared by the TP and ETP transmit machines. TXIDLE must stay 0, because
        /// busy checks compare the state against 0.
        /// </summary>
        const byte ISOBUS_TP_TXIDLE = 0x00;
        const byte ISOBUS_TP_CTSWAIT = 0x01;
        const byte ISOBUS_TP_CTSRECVD = 0x02;
        const byte ISOBUS_TP_TXDATA = 0x03;
        const byte ISOBUS_TP_TXCOMP = 0x04;
        const byte ISOBUS_TP_TXACKREC = 0x05;
        const byte ISOBUS_TP_ABORT = 0x06;

        /// <summary>
        /// Timeouts are counted in calls to ISOBUS_TpProcess, not in wall-clock time. They equal
        /// milliseconds only if the host calls ISOBUS_TpProcess once per millisecond.
        /// </summary>
        const uint ISOBUS_TP_T1TIMEOUT = 750;
        const uint ISOBUS_TP_T2TIMEOUT = 1250;
        const uint ISOBUS_TP_T3TIMEOUT = 1250;
        const uint ISOBUS_TP_T4TIMEOUT = 1050;

        /// <summary>
        /// Only the PF byte (bits 16..23) of these PGNs is compared. The destination address sits
        /// in the byte below.
        /// </summary>
        const uint ISOBUS_TPCM_PGN = 0xEC0000;
        const uint ISOBUS_TPDT_PGN = 0xEB0000;
        const byte ISOBUS_TPRTS = 0x10;
        const byte ISOBUS_TPCTS = 0x11;
        const byte ISOBUS_TPEOMACK = 0x13;
        const byte ISOBUS_TPBAM = 0x20;
        const byte ISOBUS_TPABORT = 0xFF;

        const uint ISOBUS_ETPCM_PGN = 0xC80000;
        const uint ISOBUS_ETPDT_PGN = 0xC70000;
        const byte ISOBUS_ETPRTS = 0x14;
        const byte ISOBUS_ETPCTS = 0x15;
        const byte ISOBUS_ETPDPO = 0x16;
        const byte ISOBUS_ETPEOMACK = 0x17;
        const byte ISOBUS_ETPABORT = 0xFF;

        /// <summary>
        /// Abort reason codes placed in byte 1 of an abort frame.
        /// </summary>
        const byte ISOBUS_TP_NONEWCONN = 0x01;
        const byte ISOBUS_TP_SYSTEMRES = 0x02;
        const byte ISOBUS_TP_TIMEOUT = 0x03;

        /// <summary>
        /// Rx state values shared by the TP and ETP receive machines. RXIDLE must stay 0.
        /// </summary>
        const byte ISOBUS_TP_RXIDLE = 0x00;
        const byte ISOBUS_TP_RTSBAMRECVD = 0x01;
        const byte ISOBUS_TP_SENDCTS = 0x02;
        const byte ISOBUS_TP_RECVDPO = 0x03;
        const byte ISOBUS_TP_RECVDATA = 0x04;
        const byte ISOBUS_TP_RXCOMP = 0x05;
        const byte ISOBUS_TP_RXABORT = 0x06;

        /// <summary>
        /// Size of the TP transmit copy buffer; the payload is copied here so the caller's array
        /// can be reused.
        /// </summary>
        const uint ISOBUS_TP_TXBUFFERSIZE = 1786; //Max size of data that can be transfered in TP protocol (Not including the header file and the runtime unique size)
        const byte ISOBUS_TP_TXPCKTS = 0xFF; //Fixed

        /// <summary>
        /// Both the wrap point of the TP receive buffer index and the size of that buffer. 1785 is
        /// 255 packets of 7 bytes.
        /// </summary>
        const ushort ISOBUS_TP_RXBUFFERSIZE = 1785; //Max size of data that can be transfered in TP protocol (Not including the header file and the runtime unique size)
        /// <summary>
        /// No more than 255 packets may be granted before the buffered data is handed to the host.
        /// See buffer_ovrflwcnt.
        /// </summary>
        const byte ISOBUS_TP_MAXRXPCKTS = 0xFF; //Fixed
        const byte ISOBUS_TP_RXPCKTS = 0xFF;

        const uint ISOBUS_ETP_RXBUFFERSIZE = 117440505;//Max size of data that can be transfered in TP protocol (Not including the header file and the runtime unique size)
        /// <summary>
        /// ETP receive grants at most 5 packets per CTS.
        /// </summary>
        const uint ISOBUS_ETP_RXPCKTS = 0x05;//runtime configurable

        const uint ISOBUS_ETP_TXBUFFERSIZE = 117440505;//Max size of data that can be transfered in TP protocol (Not including the header file and the runtime unique size)
        const uint ISOBUS_ETP_TXPCKTS = 0xFFFFFF;//Fixed

        /// <summary>
        /// Used both as the TP receive wrap size and as the lower bound an ETP RTS length must
        /// reach.
        /// </summary>
        const uint ISOBUS_MAXNUMBYTES = 1785;//Max num of bytes remaining for data.
        const uint ISOBUS_ETP_MAXNUMBYTES = ISOBUS_ETP_MAX_LENGTH; //Max num bytes for data.

        #endregion

        #region typedefns
        /*! @brief Struct to hold the route data
 * */
        public  class ISOBUS_DLink_Msg
        {
             /// <summary>
             /// Msg_ID layout: priority at bit 26, PF byte at bits 16..23, destination at 8..15,
             /// source in the low byte.
             /// </summary>
             public uint Msg_ID;
             public byte LEN;
             /// <summary>
             /// Always 8 bytes; TP frames pad unused bytes with 0xFF instead of shortening LEN.
             /// </summary>
             public byte[] DATA = new byte[8];
        };

        public delegate void ISOBUS_DLink_SendMsg_Delegate(ISOBUS_DLink_Msg  msg);
        public delegate byte ISOBUS_DLink_TestTxFifoFree_Delegate();
        /// <summary>
        /// data is the whole receive buffer, total_numbytes the announced message size, and
        /// bytes_recvd how many bytes this call delivers.
        /// </summary>
        public delegate void ISOBUS_TP_ReceiveMsg_Delegate(byte[] data, uint total_numbytes, uint bytes_recvd);
        /// <summary>
        /// Host filter for incoming RTS/BAM. A return of TRUE (1) accepts the PGN; anything else
        /// ignores the request.
        /// </summary>
        public delegate byte ISOBUS_TpFindRxPgn_Delegate(uint pgn);
        /***********************
        *
        *TP Tx Variables and #define
        *
        ***********************/

        //Connection variable: Manage data residing in each connection(with destination)
        private  class ISOBUS_TpTxConnInfo
        {
            /// <summary>
            /// Byte index into data_buffer of the next payload byte to send. It is rewound from the
            /// packet number when a CTS arrives.
            /// </summary>
            public ushort data_idx;
            public byte nxt_pckt_num;
            /// <summary>
            /// Packets still allowed by the last CTS.
            /// </summary>
            public byte cts_count;
            public byte pckts_remain;
        };

        //Message Variable: hold Holds pgn, num_bytes and data pointer
        private  class ISOBUS_TpTxMsgInfo
        {
            public ISOBUS_TpTxConnInfo Conn;
            public  uint pgn;
            public  ushort num_bytes;
            public  byte dest_id;
            /// <summary>
            /// Counts down as packets are sent. A CTS that rewinds the sender adds back to it.
            /// </summary>
            public  byte num_pckts;
            /// <summary>
            /// The buffer is fixed-size per instance, so ISOBUS_TP_SendMsg caps num_bytes at
            /// ISOBUS_Tp_TxBufferSize before copying.
            /// </summary>
            public  byte[] data_buffer = new byte[ISOBUS_TP_TXBUFFERSIZE];

        };

        //////////
        private ISOBUS_TpTxMsgInfo ISOBUS_TpTxMsg;
        private ISOBUS_TpTxConnInfo ISOBUS_TpTxConn;
        /// <summary>
        /// Single TP transmit session: only one TP message can be in flight at a time.
        /// </summary>
        private byte ISOBUS_TpTxSt;
        private ISOBUS_DLink_Msg ISOBUS_DL_TxMsg;
        private ISOBUS_DLink_Msg ISOBUS_DL_RxMsg;
        /// <summary>
        /// T3 and T4 are stamped with M_TMR_GET1MS. A StartSt of 1 means the timer is armed.
        /// </summary>
        private  uint ISOBUS_TpT3Cntr;
        private byte ISOBUS_TpT3StartSt;
        private uint ISOBUS_TpT4Cntr;
        private byte ISOBUS_TpT4StartSt;
        private byte ISOBUS_TpTxAbortRsn;
        private  byte ISOBUS_TpTxTabIdx;
        private uint ISOBUS_Tp_TxBufferSize;
        private  byte ISOBUS_Tp_TxPckts;

        /***********************
        *
        *TP Rx Variables and #define
        *
        ***********************/

        //Connection variable: Manage data residing in each connection(with source)
        private class ISOBUS_TpRxConnInfo
        {
            public ushort data_idx;
            public byte nxt_pckt_num;
            public byte cts_count;
            public byte pckts_remain;
            /// <summary>
            /// Packets granted since the buffer was last handed to the host. It is kept at or below
            /// 255 so the 1785-byte buffer is never lapped.
            /// </summary>
            public byte buffer_ovrflwcnt;
        };

        // Info related to the received message.
        //Message Variable: hold Holds pgn, num_bytes and data pointer
        private class ISOBUS_TpRxMsgInfo
        {
             public ISOBUS_TpRxConnInfo Conn;
             public uint pgn;
             public ushort num_bytes;
             /// <summary>
             /// Bytes already handed to the host by partial deliveries. The final delivery passes
             /// num_bytes minus this.
             /// </summary>
             public ushort num_bytesrecvd;
             public byte src_id;
             public byte dest_id;
             public byte num_pckts;
             public byte num_pckts_recvd;
             /// <summary>
             /// The sender's per-CTS limit from RTS byte 4. 0xFF means no limit.
             /// </summary>
             public byte max_num_pckts_per_CTS;
             public byte control_byte;
             public byte[] data_buffer = new byte[ISOBUS_TP_RXBUFFERSIZE];

        };

        //////////
        private byte ISOBUS_SOURCE_ADDR;
        private  ISOBUS_TP_ReceiveMsg_Delegate  ISOBUS_TP_ReceiveMsg;
        private  ISOBUS_DLink_SendMsg_Delegate  ISOBUS_DLink_SendMsg;
        private  ISOBUS_DLink_TestTxFifoFree_Delegate  ISOBUS_DLink_TestTxFifoFree;
        private ISOBUS_TpFindRxPgn_Delegate ISOBUS_TpFindRxPgn;
        private ISOBUS_TpRxMsgInfo ISOBUS_TpRxMsg;
        private ISOBUS_TpRxConnInfo ISOBUS_TpRxConn;
        /// <summary>
        /// Single TP receive session: a second RTS for another PGN is ignored while this one is
        /// active.
        /// </summary>
        private byte ISOBUS_TpRxSt;
        /// <summary>
        /// Packets counted by the frame callback and not yet taken by a tick. Packet counters
        /// advance by at most one per tick.
        /// </summary>
        private byte ISOBUS_TpDataRecvd;
        private uint ISOBUS_TpT1Cntr;
        private byte ISOBUS_TpT1StartSt;
        private uint ISOBUS_TpT2Cntr;
        private byte ISOBUS_TpT2StartSt;
        private byte ISOBUS_TpRxAbortRsn;
        private byte ISOBUS_TpRxTabIdx;
        private uint ISOBUS_Tp_RxBufferSize;
        private byte ISOBUS_Tp_RxPckts;

        /***********************
        *
        *Extended TP Tx Variables and #define
        *
        ***********************/

        //Message Variable: hold Holds pgn, num_bytes and data pointer
        private class ISOBUS_ETpTxMsgInfo
        {
             public uint data_idx;
             public byte nxt_pckt_num;
             public byte cts_count;
            public uint pgn;
             public uint num_bytes;
             public byte dest_id;
             /// <summary>
             /// Total packets, ceil(num_bytes / 7). Completion compares it with num_pckts_rcvd
             /// instead of counting down.
             /// </summary>
             public uint num_pckts;
             public uint num_pckts_rcvd;
             public uint pckts_remain;
             /// <summary>
             /// Sum of the packet counts granted so far, sent in the DPO frame so the receiver can
             /// number packets relative to it.
             /// </summary>
             public uint packet_offset;
             public byte NoOfPackOff;
             /// <summary>
             /// Allocated on first ETP send at the full ETP maximum and kept for later messages.
             /// </summary>
             public byte[] data_buffer;
        };

        //////////
        private ISOBUS_ETpTxMsgInfo ISOBUS_ETpTxMsg;
        private byte ISOBUS_ETpTxSt;
        private uint ISOBUS_ETpT3Cntr;
        private byte ISOBUS_ETpT3StartSt;
        private uint ISOBUS_ETpT4Cntr;
        private byte ISOBUS_ETpT4StartSt;
        private byte ISOBUS_ETpTxAbortRsn;
        private byte ISOBUS_ETpTxTabIdx;
        private uint ISOBUS_ETp_TxBufferSize;
        private uint ISOBUS_ETp_TxPckts;


        /***********************
        *
        *Extended TP Rx Variables and #define
        *
        ***********************/

        //Message Variable: hold Holds pgn, num_bytes and data pointer
        private class ISOBUS_ETpRxMsgInfo
        {
            public byte src_id;
            public byte dest_id;
            /// <summary>
            /// Absolute packet number expected next. Incoming DT bytes carry only a number relative
            /// to packet_offset.
            /// </summary>
            public uint nxt_pckt_num;
            public byte cts_count;
            public byte control_byte;
            public byte NoOfPackOff;
            public uint pgn;
            public uint data_idx;
            public uint pckts_remain;
            public uint num_bytes;
            public uint num_bytesrecvd;
            public uint packet_offset;
            public uint num_pckts;
            public uint num_pckts_recvd;
            /// <summary>
            /// Allocated on the first ETP data frame at the full ETP maximum and kept until
            /// ISOBUS_ETpRxInit replaces the object.
            /// </summary>
            public byte[] data_buffer;
       };

        //////////
        private ISOBUS_ETpRxMsgInfo ISOBUS_ETpRxMsg;
        private byte ISOBUS_ETpRxSt;
        private byte ISOBUS_ETpDataRecvd;
        private uint ISOBUS_ETpT1Cntr;
        private byte ISOBUS_ETpT1StartSt;
        private uint ISOBUS_ETpT2Cntr;
        private byte ISOBUS_ETpT2StartSt;
        private byte ISOBUS_ETpRxAbortRsn;
        private byte ISOBUS_ETpRxTabIdx;
        private uint ISOBUS_ETp_RxBufferSize;
        private uint ISOBUS_ETp_RxPckts;
        #endregion
          /***********************
        *
        *DEBUG
        *
        ***********************/

        private ushort ISOBUS_TP_ErrorCount_IgnoreEOMA;
        private ushort ISOBUS_TP_ErrorCount_IgnoreCTS_NoPGN;
        private ushort ISOBUS_TP_ErrorCount_IgnoreCTS_NoWait;
        private ushort ISOBUS_TP_Debug_PacketCount;
        private ushort ISOBUS_TP_Debug_EOMA_Count;
        /// <summary>
        /// Counts completed ETP transmissions, incremented when an EoMA closes the session.
        /// </summary>
        private byte ISOBUS_ETp_TransferFinished;

        /// <summary>
        /// Configuration passed to ISOBUS_TpInit. All delegates are invoked without null checks, so
        /// each must be set.
        /// </summary>
        public class ISOBUS_TP_Config
        {
            public byte SourceAddress;
            public ISOBUS_TP_ReceiveMsg_Delegate ReceiveMsg;
            public ISOBUS_DLink_SendMsg_Delegate SendMsg;
            public ISOBUS_DLink_TestTxFifoFree_Delegate TestTxFifoFree;
            public ISOBUS_TpFindRxPgn_Delegate TpFindRxPgn;
            public bool SniffOnlyBAM;
        }

        /// <summary>
        /// Must run before the first ISOBUS_TpProcess or Rx callback, since every state object is
        /// created here.
        /// </summary>
        public void ISOBUS_TpInit(ISOBUS_TP_Config config)
        {
            ISOBUS_SOURCE_ADDR = config.SourceAddress;
            ISOBUS_DLink_SendMsg = config.SendMsg;
            ISOBUS_TP_ReceiveMsg = config.ReceiveMsg;
            ISOBUS_DLink_TestTxFifoFree = config.TestTxFifoFree;
            ISOBUS_TpFindRxPgn = config.TpFindRxPgn;

            // These three objects must exist before the Init calls below, which write into them.
            // ISOBUS_TpTxInit links ISOBUS_TpTxConn into the new message object.
            ISOBUS_TpTxConn = new ISOBUS_TpTxConnInfo();
            ISOBUS_DL_TxMsg = new ISOBUS_DLink_Msg();
            ISOBUS_DL_RxMsg = new ISOBUS_DLink_Msg();

            ISOBUS_TpTxInit();
            ISOBUS_TpRxInit();
            ISOBUS_ETpTxInit();
            ISOBUS_ETpRxInit();

            ISOBUS_ETp_TransferFinished = 0;

            ISOBUS_TP_ErrorCount_IgnoreEOMA = 0;
            ISOBUS_TP_ErrorCount_IgnoreCTS_NoPGN = 0;
            ISOBUS_TP_ErrorCount_IgnoreCTS_NoWait = 0;
            ISOBUS_TP_Debug_PacketCount = 0;
            ISOBUS_TP_Debug_EOMA_Count = 0;
        }

        /// <summary>
        /// Periodic tick. Each call advances the internal clock by one unit, and all four timeouts
        /// are measured in these calls.
        /// </summary>
        public void ISOBUS_TpProcess()
        {
            // The clock is a uint, and Tmr_CalcDiff1ms subtracts unsigned, so wraparound still
            // gives the right elapsed count.
            M_TMR_GET1MS++;

            // Transmit runs before receive on each tick, so a CTS handled in a callback is acted
            // on at the start of the next tick.
            ISOBUS_TpTxProcess();
            ISOBUS_TpRxProcess();

            ISOBUS_ETpTxProcess();
            ISOBUS_ETpRxProcess();
        }

        /// <summary>
        /// Returns TP transmit to idle. The message object is replaced, but the shared Conn object
        /// and the data link frame are reused.
        /// </summary>
        private void ISOBUS_TpTxInit()
        {
            ISOBUS_TpTxMsg = new ISOBUS_TpTxMsgInfo();
            ISOBUS_TpTxSt = ISOBUS_TP_TXIDLE;

            ISOBUS_TpTxMsg.pgn = 0x00;
            ISOBUS_TpTxMsg.num_bytes = 0;
            ISOBUS_TpTxMsg.dest_id = 0;
            ISOBUS_TpTxMsg.num_pckts = 0;
            ISOBUS_TpTxConn.data_idx = 0;
            ISOBUS_TpTxConn.nxt_pckt_num = 1;
            ISOBUS_TpTxConn.cts_count = 0;
            ISOBUS_TpTxConn.pckts_remain = 0;
            // The message's Conn must point at the shared connection object, because the CTS and
            // data code update it through ISOBUS_TpTxMsg.Conn.
            ISOBUS_TpTxMsg.Conn = ISOBUS_TpTxConn;

            // clear the CAN row info.
            ISOBUS_DL_TxMsg.Msg_ID = 0;
            ISOBUS_DL_TxMsg.LEN = 0;

            // reset the timer 3, since an attempt to send more data expired.
            ISOBUS_TpT3Cntr = 0;
            ISOBUS_TpT3StartSt = 0; //reset value

            ISOBUS_TpT4Cntr = 0;
            ISOBUS_TpT4StartSt = 0; //reset value

            //update the Tx abort reason
            ISOBUS_TpTxAbortRsn = FALSE;

            ISOBUS_TpTxTabIdx = 0;

            // Restores the configurable limits. With ISOBUS_Tp_TxPckts at 0xFF, a CTS packet count
            // is taken as is.
            ISOBUS_Tp_TxBufferSize = ISOBUS_TP_TXBUFFERSIZE;

            ISOBUS_Tp_TxPckts = ISOBUS_TP_TXPCKTS;
        }

        /// <summary>
        /// TP transmit state machine, advanced once per tick.
        /// </summary>
        private void ISOBUS_TpTxProcess()
        {
            //take actions based on the tx state.
            switch (ISOBUS_TpTxSt)
            {
                case ISOBUS_TP_TXIDLE:
                    {
                        // The broadcast pacing counter is held at 0 while idle, so each BAM starts
                        // with a full gap.
                        BAM_pacingCount = 0;

                    }
                    break;
                case ISOBUS_TP_CTSWAIT:
                    {
                        // A BAM never receives a CTS. After more than 100 ticks here it moves on
                        // to data as if a CTS had arrived.
                        if (ISOBUS_TpTxMsg.dest_id == ISOBUS_TP_GLOBAL_DEST)
                        {
                            if (BAM_pacingCount++ > 100)
                                ISOBUS_TpSetTxState(ISOBUS_TP_CTSRECVD);
                        }
                        else
                        {
                            //keep a watch on T3 timer. If it expired, change the state to abort.
                            if (ISOBUS_TpT3StartSt == 1)
                            {
                                // T3 covers the wait for a CTS after a window ends. It is armed by
                                // ISOBUS_TP_SendMsg and at each window end.
                                if (ISOBUS_TP_T3TIMEOUT <= Tmr_CalcDiff1ms(ISOBUS_TpT3Cntr))
                                {
                                    // initiate the abort protocal
                                    ISOBUS_TpSetTxState(ISOBUS_TP_ABORT); 
                                    ISOBUS_TpTxAbortRsn = ISOBUS_TP_TIMEOUT;
                                    ISOBUS_TpT3StartSt = 0; //Don't send more message because abort 
                                }
                            }

                            // T4 is armed when a CTS with packet count 0 asks the sender to hold.
                            if (ISOBUS_TpT4StartSt == 1)
                            {
                                if (ISOBUS_TP_T4TIMEOUT <= Tmr_CalcDiff1ms(ISOBUS_TpT4Cntr))
                                {
                                    // initiate the abort protocal
                                    ISOBUS_TpSetTxState(ISOBUS_TP_ABORT); 
                                    ISOBUS_TpTxAbortRsn = ISOBUS_TP_TIMEOUT;
                                    ISOBUS_TpT4StartSt = 0; //Don't send more message because abort 
                                }
                            }
                        }
                    }
                    break;
                // A one-tick pass-through state. The CTS handler only marks the grant, and data
                // starts on the next tick.
                case ISOBUS_TP_CTSRECVD: //CTS received, move to TX state machine.
                    {
                        ISOBUS_TpSetTxState(ISOBUS_TP_TXDATA);
                    }
                    break;
                case ISOBUS_TP_TXDATA: //Send Data
                    {
                        //sending at the rate of 20Hz, send a packet every 50ms
                        if (0 == ISOBUS_DLink_TestTxFifoFree.Invoke())
                            return;
                        if (ISOBUS_TpTxMsg.dest_id == ISOBUS_TP_GLOBAL_DEST)
                        {
                            // Broadcast data frames are spaced by 100 ticks each.
                            if (BAM_pacingCount++ < 100)
                                return;
                            BAM_pacingCount = 0;
                        }
                        // Builds the frame from the current Conn.data_idx and nxt_pckt_num, so
                        // these must be updated only after the send.
                        ISOBUS_TpUpdateTxData();
                        ISOBUS_DLink_SendMsg.Invoke(ISOBUS_DL_TxMsg);
                        //Update Tx Buffers and State
                        ISOBUS_TpTxMsg.Conn.nxt_pckt_num++;
                        ISOBUS_TpTxMsg.Conn.pckts_remain--;
                        // num_pckts counts the whole message and cts_count the current grant. Both
                        // drop by one per frame sent.
                        ISOBUS_TpTxMsg.num_pckts--;
                        ISOBUS_TpTxMsg.Conn.cts_count--;

                        //if packets left to be send goes zero
                        if (0 == ISOBUS_TpTxMsg.num_pckts)
                        {
                            //wait for the EoMA, change the Tx state to Txcomp
                            ISOBUS_TpSetTxState(ISOBUS_TP_TXCOMP);

                            //start the T3 timer  in the case of destination specific transfer
                            if ((ISOBUS_TpTxMsg.dest_id != ISOBUS_TP_GLOBAL_DEST) && (0 == ISOBUS_TpT3StartSt))
                            {
                                ISOBUS_TpT3Cntr = M_TMR_GET1MS;
                                ISOBUS_TpT3StartSt = 1;
                            }
                            // T3 is armed only once, but the start stamp is refreshed at every
                            // window end.
                            ISOBUS_TpT3Cntr = M_TMR_GET1MS;
                        }
                        //when CTS packets expires
                        else if ((0 == ISOBUS_TpTxMsg.Conn.cts_count) || (0 == ISOBUS_TpTxMsg.Conn.pckts_remain))
                        {
                            //wait for the CTS, change the Tx state to CTSwait
                            ISOBUS_TpSetTxState(ISOBUS_TP_CTSWAIT);

                            //start the T3 timer  in the case of destination specific transfer
                            if ((ISOBUS_TpTxMsg.dest_id != ISOBUS_TP_GLOBAL_DEST) && (0 == ISOBUS_TpT3StartSt))
                            {
                                ISOBUS_TpT3Cntr = M_TMR_GET1MS;
                                ISOBUS_TpT3StartSt = 1;
                            }
                            ISOBUS_TpT3Cntr = M_TMR_GET1MS;
                        }
                    }
                    break;
                case ISOBUS_TP_TXCOMP: //wait for the EoMA
                    {
                        //exit if it is Global message. Global message are send only once(sniff only)
                        if (ISOBUS_TpTxMsg.dest_id == ISOBUS_TP_GLOBAL_DEST)
                        {
                            ISOBUS_TpTxInit();
                            return;
                        }
                        //else stay here. T3 will timeout if EOMA is not returned
                        else
                        {
                            //keep a watch on T3 timer. If it expired, change the state to abort.
                            if (ISOBUS_TpT3StartSt == 1)
                            {
                                // Without an EoMA within the T3 limit, the sender aborts with a
                                // timeout reason.
                                if (ISOBUS_TP_T3TIMEOUT <= Tmr_CalcDiff1ms(ISOBUS_TpT3Cntr))
                                {
                                    // initiate the abort protocal
                                    ISOBUS_TpSetTxState(ISOBUS_TP_ABORT);
                                    ISOBUS_TpTxAbortRsn = ISOBUS_TP_TIMEOUT;
                                    ISOBUS_TpT3StartSt = 0; //Don't send more message because abort 
                                }
                            }
                        }
                    }
                    break;
                case ISOBUS_TP_TXACKREC: //EoMA received, terminate the TX connection
                    {
                        ISOBUS_TpTxInit();
                    }
                    break;
                case ISOBUS_TP_ABORT: //Send Abort msg, terminate the TX connection
                    {
                        // The abort is addressed to dest_id and carries the PGN in progress. It is
                        // sent even if the FIFO is full, because no FIFO check is made here.
                        ISOBUS_TpUpdateAbortData(ISOBUS_TpTxAbortRsn);

                        ISOBUS_DLink_SendMsg.Invoke(ISOBUS_DL_TxMsg);

                        ISOBUS_TpTxInit();
                    }
                    break;
                default: { } break;
            }
        }

        /// <summary>
        /// Public send entry. It returns 1 if a TP or ETP session was started, and 0 otherwise.
        /// Lengths of 8 or fewer bytes, and exactly 1786, match neither branch and return 0.
        /// </summary>
        public byte ISOBUS_TP_SendMsg(uint pgn, byte dest_id, byte[] data, uint num_bytes)
        {
            byte retVal = 0;

            // TP path: 9 to 1785 bytes. Shorter messages are expected to go out as single frames
            // elsewhere.
            if ((ISOBUS_TP_DATA_FRAME_LENGTH < num_bytes) && (num_bytes < ISOBUS_TP_MAX_LENGTH) && (num_bytes <= (ISOBUS_Tp_TxBufferSize)))
            {
                if (0 == ISOBUS_TpGetTxState()) //proceed only if TxState is idle.
                {
                    // The PGN lookup always returns TRUE.
                    if (1 == ISOBUS_TpFindTxPgn(pgn))
                    {
                        // update msg Info based
                        ISOBUS_TpUpdateTxMsgInfo(pgn, dest_id, data, (ushort)num_bytes);

                        // set Tx Send TP.CM, either RTS or BAM, based on the destination address provided. BAM if dest_id = FFh
                        ISOBUS_TpUpdateTxRTSBAM();
                        // Send connection managment message (RTS or BAM) and enter CTS_Wait state

                        // Update connection info
                        ISOBUS_TpUpdateTxConnInfo();

                        ISOBUS_DLink_SendMsg.Invoke(ISOBUS_DL_TxMsg);

                        // A BAM also waits in CTSWAIT, where the pacing counter releases it.
                        ISOBUS_TpSetTxState(ISOBUS_TP_CTSWAIT); //direct transition to CTSWAIT.

                        // start T3 timer in the case of destination specific transfer
                        if (ISOBUS_TpTxMsg.dest_id != ISOBUS_TP_GLOBAL_DEST)
                        {
                            ISOBUS_TpT3Cntr = M_TMR_GET1MS;
                            ISOBUS_TpT3StartSt = 1;
                        }
                        retVal = 1;
                }
            }
        }
        else if ((ISOBUS_TP_MAX_LENGTH < num_bytes) && (num_bytes < ISOBUS_ETP_MAX_LENGTH))
            {
            if (0 == ISOBUS_ETpGetTxState())//proceed only if TxState is idle.
            {
                if (1 == ISOBUS_ETpFindTxPgn(pgn))
                {
                    ISOBUS_ETpUpdateTxMsgInfo(pgn, dest_id, data, num_bytes);

                    ISOBUS_ETpUpdateTxRTS();
                    // The same values are reset by ISOBUS_ETpTxInit. They are set again here
                    // because the ETP state may not have been reinitialised after a previous
                    // session.
                    ISOBUS_ETpTxMsg.nxt_pckt_num = 1;
                    ISOBUS_ETpTxMsg.pckts_remain = ISOBUS_ETpTxMsg.num_pckts;
                    ISOBUS_ETpTxMsg.data_idx = 0;
                    ISOBUS_DLink_SendMsg.Invoke(ISOBUS_DL_TxMsg);
                    ISOBUS_ETpSetTxState(ISOBUS_TP_CTSWAIT); //direct transition to CTSWAIT.

                    if (ISOBUS_TP_GLOBAL_DEST != ISOBUS_ETpTxMsg.dest_id)
                    {
                        ISOBUS_ETpT3Cntr = M_TMR_GET1MS;
                        ISOBUS_ETpT3StartSt = 1;
                    }
                    retVal = 1;
                }
            }
        }
        // On refusal, a BUSY acknowledgement is sent to a specific destination. Broadcasts are
        // refused silently.
        if (0 == retVal)
        {
            if (ISOBUS_TP_GLOBAL_DEST != dest_id)
                ISOBUS_DLink_SendACK((ushort)pgn, dest_id, ISOBUS_BUSY);
        }
        return retVal;
        }
    /// <summary>
    /// Sends a single acknowledgement frame (PF 0xE8) with the given control byte. It does nothing
    /// for the broadcast address.
    /// </summary>
    private void ISOBUS_DLink_SendACK(ushort PGN, byte Destination_ID, byte control_byte)
        {
            uint TP_MSG_ID;
            ISOBUS_DLink_Msg msg1 = new ISOBUS_DLink_Msg();
            if (Destination_ID == ISOBUS_TP_GLOBAL_DEST)
                return;
            // 6 << 26 puts priority 6 in bits 26..28, giving 0x18000000.
            TP_MSG_ID = 6 << 26; // Fixed Priority of 6

            // Example: destination 0x25 and source 0x80 give 0x18E82580.
            TP_MSG_ID = TP_MSG_ID | 0xE8u << 16 | (uint)Destination_ID << 8 | ISOBUS_SOURCE_ADDR;
            msg1.Msg_ID = TP_MSG_ID;

            msg1.LEN = 8;
            msg1.DATA[0] = control_byte;

            msg1.DATA[1] = ISOBUS_TP_RESERVEDBYTE;
            msg1.DATA[2] = ISOBUS_TP_RESERVEDBYTE;
            msg1.DATA[3] = ISOBUS_TP_RESERVEDBYTE;
            msg1.DATA[4] = Destination_ID;
            msg1.DATA[5] = (byte)(PGN & 0xFF);
            msg1.DATA[6] = (byte)(PGN >> 8);
            // Byte 7 is the top PGN byte, always sent as 0 here.
            msg1.DATA[7] = 0;

            ISOBUS_DLink_SendMsg.Invoke(msg1);
        }

        /// <summary>
        /// Records the message and copies num_bytes from data. data must hold at least num_bytes
        /// bytes.
        /// </summary>
        private void ISOBUS_TpUpdateTxMsgInfo(uint pgn, byte dest_id, byte[] data, ushort num_bytes)
        {
            //update the Tx message info.
            ushort i = 0;
            ISOBUS_TpTxMsg.pgn = pgn;
            ISOBUS_TpTxMsg.num_bytes = num_bytes;
            ISOBUS_TpTxMsg.dest_id = dest_id;
            // Packets are ceil(num_bytes / 7). For example, 20 bytes gives 2 full packets plus one
            // with 6 bytes, 3 in total.
            ISOBUS_TpTxMsg.num_pckts = (byte)(num_bytes / 7);
            if ((num_bytes % 7) > 0)
                ISOBUS_TpTxMsg.num_pckts++;

            //copy data pointer
            for (i = 0; i < num_bytes; i++)
            {
                ISOBUS_TpTxMsg.data_buffer[i] = data[i];
            }
        }

        /// <summary>
        /// The first window covers the whole message; a CTS later narrows it.
        /// </summary>
        private void ISOBUS_TpUpdateTxConnInfo()
        {
            ISOBUS_TpTxMsg.Conn.nxt_pckt_num = 1;
            ISOBUS_TpTxMsg.Conn.pckts_remain = ISOBUS_TpTxMsg.num_pckts;
            ISOBUS_TpTxMsg.Conn.data_idx = 0;
            ISOBUS_TpTxMsg.Conn.cts_count = ISOBUS_TpTxMsg.num_pckts;
        }

        /// <summary>
        /// Builds TP.CM RTS, or BAM for destination 0xFF, into the shared Tx frame.
        /// </summary>
        private void ISOBUS_TpUpdateTxRTSBAM()
        {
            uint TP_MSG_ID;

            // Priority 7 at bit 26 gives 0x1C000000. With TPCM, destination 0x25 and source 0x80
            // the ID is 0x1CEC2580.
            TP_MSG_ID = 7 << 26; // set priority
            TP_MSG_ID = TP_MSG_ID | ISOBUS_TPCM_PGN | (uint)ISOBUS_TpTxMsg.dest_id << 8 | ISOBUS_SOURCE_ADDR;
            ISOBUS_DL_TxMsg.Msg_ID = TP_MSG_ID;
            ISOBUS_DL_TxMsg.LEN = 8;
            if (ISOBUS_TP_GLOBAL_DEST == ISOBUS_TpTxMsg.dest_id)
            {
                ISOBUS_DL_TxMsg.DATA[0] = ISOBUS_TP_BAM_CONTROLBYTE;
            }
            else
            {
                ISOBUS_DL_TxMsg.DATA[0] = ISOBUS_TP_RTS_CONTROLBYTE;
            }
            // Message size is little-endian in bytes 1 and 2, and the PGN is little-endian in
            // bytes 5 to 7.
            ISOBUS_DL_TxMsg.DATA[1] = (byte)(ISOBUS_TpTxMsg.num_bytes & 0xFF);
            ISOBUS_DL_TxMsg.DATA[2] = (byte)((ISOBUS_TpTxMsg.num_bytes & 0xFF00) >> 8);
            ISOBUS_DL_TxMsg.DATA[3] = ISOBUS_TpTxMsg.num_pckts;
            // Maximum packets per CTS offered to the receiver. 0xFF means no limit.
            ISOBUS_DL_TxMsg.DATA[4] = ISOBUS_Tp_TxPckts;
            ISOBUS_DL_TxMsg.DATA[5] = (byte)(ISOBUS_TpTxMsg.pgn & 0xFF);
            ISOBUS_DL_TxMsg.DATA[6] = (byte)((ISOBUS_TpTxMsg.pgn & 0xFF00) >> 8);
            ISOBUS_DL_TxMsg.DATA[7] = (byte)((ISOBUS_TpTxMsg.pgn & 0xFF0000) >> 16);
        }

        /// <summary>
        /// Builds one TP.DT frame from Conn.data_idx and advances data_idx by the bytes copied.
        /// </summary>
        private void ISOBUS_TpUpdateTxData()
        {
            byte i = 0;
            byte byte_count = 0;
            uint TP_MSG_ID;

            TP_MSG_ID = 7 << 26; // set priority

            TP_MSG_ID = TP_MSG_ID | ISOBUS_TPDT_PGN | (uint)ISOBUS_TpTxMsg.dest_id << 8 | ISOBUS_SOURCE_ADDR;
            ISOBUS_DL_TxMsg.Msg_ID = TP_MSG_ID;
            //check for the last packet. Last packet length may not be 8.
            if ((ISOBUS_TpTxMsg.Conn.data_idx + 7) <= (ISOBUS_TpTxMsg.num_bytes))
            {
                byte_count = 7;
            }
            else
            {
                byte_count = (byte)(ISOBUS_TpTxMsg.num_bytes - ISOBUS_TpTxMsg.Conn.data_idx);
                // Padding starts just after the last data byte, at DATA[byte_count + 1].
                i = (byte)(byte_count + 1);
                for (; i <= 7; i++)
                {
                    ISOBUS_DL_TxMsg.DATA[i] = ISOBUS_TP_RESERVEDBYTE;
                }
            }

            //first byted indicates the packet number. first packet must be 1,
            ISOBUS_DL_TxMsg.DATA[0] = ISOBUS_TpTxMsg.Conn.nxt_pckt_num;

            for (i = 1; i <= byte_count; i++)
            {
                ISOBUS_DL_TxMsg.DATA[i] = ISOBUS_TpTxMsg.data_buffer[ISOBUS_TpTxMsg.Conn.data_idx];
                ISOBUS_TpTxMsg.Conn.data_idx++;
            }

            // LEN stays 8 even for a short last packet. The padding bytes fill the rest.
            ISOBUS_DL_TxMsg.LEN = 8;
        }

        /// <summary>
        /// Builds a TP abort frame addressed to the Tx destination. Control byte 0xFF marks it as
        /// an abort.
        /// </summary>
        private void ISOBUS_TpUpdateAbortData(byte abort_reason)
        {
            uint TP_MSG_ID;

            TP_MSG_ID = 7 << 26; // set priority

            TP_MSG_ID = TP_MSG_ID | ISOBUS_TPCM_PGN | (uint)ISOBUS_TpTxMsg.dest_id << 8 | ISOBUS_SOURCE_ADDR;
            ISOBUS_DL_TxMsg.Msg_ID = TP_MSG_ID;
            ISOBUS_DL_TxMsg.DATA[0] = ISOBUS_TP_RESERVEDBYTE;
            ISOBUS_DL_TxMsg.DATA[1] = abort_reason;
            ISOBUS_DL_TxMsg.DATA[2] = ISOBUS_TP_RESERVEDBYTE;
            ISOBUS_DL_TxMsg.DATA[3] = ISOBUS_TP_RESERVEDBYTE;
            ISOBUS_DL_TxMsg.DATA[4] = ISOBUS_TP_RESERVEDBYTE;
            ISOBUS_DL_TxMsg.DATA[5] = (byte)(ISOBUS_TpTxMsg.pgn & 0xFF);
            ISOBUS_DL_TxMsg.DATA[6] = (byte)((ISOBUS_TpTxMsg.pgn & 0xFF00) >> 8);
            ISOBUS_DL_TxMsg.DATA[7] = (byte)((ISOBUS_TpTxMsg.pgn & 0xFF0000) >> 16);
            ISOBUS_DL_TxMsg.LEN = 8;
        }

        /// <summary>
        /// Handles a CTS for the TP transmit session. It is accepted only from the current
        /// destination, for the current PGN.
        /// </summary>
        private void ISOBUS_TpUpdateRxCTS(ISOBUS_DLink_Msg rec_msg)
        {
            uint rec_pgn = 0;
            byte Src_ID;
            byte no_pac;
            byte next_pac;
            byte p_pac;
            //parse message
            rec_pgn = (uint)(rec_msg.DATA[7] << 16);
            rec_pgn |= (uint)(rec_msg.DATA[6] << 8);
            rec_pgn |= rec_msg.DATA[5];
            Src_ID = (byte)(rec_msg.Msg_ID & 0xFF);

            //check for the pgn and state of the Tx connection.
            if ((rec_pgn == ISOBUS_TpTxMsg.pgn) && (Src_ID == ISOBUS_TpTxMsg.dest_id))
            {
                // A CTS is also accepted in TXCOMP, so a receiver can ask again for packets after
                // the last one was sent.
                if ((ISOBUS_TP_CTSWAIT == ISOBUS_TpGetTxState()) || (ISOBUS_TP_TXCOMP == ISOBUS_TpGetTxState()))
                {
                    no_pac = rec_msg.DATA[1];
                    next_pac = rec_msg.DATA[2];

                    //if receiver want me to wait
                    if (0 == no_pac)
                    {
                        ISOBUS_TpT4Cntr = M_TMR_GET1MS;
                        ISOBUS_TpT4StartSt = 1; //Start counter
                    }
                    else //Ready to receive, so send data
                    {
                        ISOBUS_TpT4StartSt = 0; //the hold is over, DeStartTimer T4
                        //the requested packet number must lie within the message being sent
                        int total_pckts = (ISOBUS_TpTxMsg.num_bytes + 6) / 7;
                        // A requested start of 0 or past the last packet aborts with a resource
                        // reason, leaving the data index unchanged.
                        if ((0 == next_pac) || (next_pac > total_pckts))
                        {
                            ISOBUS_TpSetTxState(ISOBUS_TP_ABORT);
                            ISOBUS_TpTxAbortRsn = ISOBUS_TP_SYSTEMRES;
                            return;
                        }

                        //make sure number of packets is always less than ISOBUS_Tp_TxPckts (This value is configurable)
                        if (ISOBUS_TP_TXPCKTS != ISOBUS_Tp_TxPckts)
                        {
                            if (no_pac >= ISOBUS_Tp_TxPckts)
                            {
                                no_pac = ISOBUS_Tp_TxPckts;
                            }
                        }
                        // Both the grant and the window are reset to the new count.
                        ISOBUS_TpTxMsg.Conn.cts_count = no_pac;
                        ISOBUS_TpTxMsg.Conn.pckts_remain = no_pac;

                        //       If our remaining # of packets < remaining # of packets since last update, then we need to add
                        //       on the difference to our remaining # of packets to finish the transmission.  our remaining #
                        //       of packets could have gone below the remaining number if the receiver fails to recognize
                        //       a packet we sent.  this keeps our remaining # of packets updated with the remote device.
                        if (next_pac < (ISOBUS_TpTxMsg.Conn.nxt_pckt_num))
                        {
                            if ((next_pac + no_pac) <= (ISOBUS_TpTxMsg.Conn.nxt_pckt_num))
                            {
                                ISOBUS_TpTxMsg.num_pckts = (byte)(ISOBUS_TpTxMsg.num_pckts + no_pac);
                            }
                            else
                            {
                                p_pac = (byte)((ISOBUS_TpTxMsg.Conn.nxt_pckt_num) - next_pac);
                                ISOBUS_TpTxMsg.num_pckts = (byte)(ISOBUS_TpTxMsg.num_pckts + p_pac);
                            }
                        }
                        else if (next_pac > (ISOBUS_TpTxMsg.Conn.nxt_pckt_num))
                        {
                            //receiver skipped ahead, only the packets from next_pac to the end remain
                            ISOBUS_TpTxMsg.num_pckts = (byte)(total_pckts - next_pac + 1);
                        }

                        ISOBUS_TpTxMsg.Conn.nxt_pckt_num = next_pac;
                        // Packet n starts at byte (n - 1) * 7. For example, packet 3 starts at
                        // index 14.
                        ISOBUS_TpTxMsg.Conn.data_idx = (ushort)((ISOBUS_TpTxMsg.Conn.nxt_pckt_num * 7) - 7);
                        //Go back in the buffer to make sure you are not off by a byte or two

                        //change the Tx state to Tx Data.
                        ISOBUS_TpSetTxState(ISOBUS_TP_CTSRECVD);
                    }
                    //reset Timer 4. Because we just received a CTS, and restart timer 3.
                    ISOBUS_TpT3Cntr = M_TMR_GET1MS;
                    ISOBUS_TpT3StartSt = 0; //DeStartTimer T3
                    ISOBUS_TP_Debug_PacketCount = no_pac;
                }
                else //Ignore CTS when TxState is other than CTSWAIT or TXCOMP or TXIDLE
                {
                    // A matching CTS in any other non-idle state aborts the transfer. In idle it
                    // is only counted.
                    if (ISOBUS_TpGetTxState() != ISOBUS_TP_TXIDLE)
                    {
                        ISOBUS_TpSetTxState(ISOBUS_TP_ABORT);
                        ISOBUS_TpTxAbortRsn = ISOBUS_TP_NONEWCONN;
                    }
                    ISOBUS_TP_ErrorCount_IgnoreCTS_NoWait++;
                }
            }
            else //Ignore CTS. CTS pgn <> Tx pgn
            {
                ISOBUS_TP_ErrorCount_IgnoreCTS_NoPGN++;
            }
        }

        /// <summary>
        /// Handles the TP EoMA. Only a matching EoMA in TXCOMP ends the session, and any other is
        /// counted and ignored.
        /// </summary>
        private void ISOBUS_TpUpdateRxEOMAck(ISOBUS_DLink_Msg rec_msg)
        {
            uint rec_pgn = 0;
            byte Src_ID;
            ushort totalMsgbySender = 0;
            byte totalPktbySender;

            //parse message
            rec_pgn = (uint)(rec_msg.DATA[7] << 16);
            rec_pgn |= (uint)(rec_msg.DATA[6] << 8);
            rec_pgn |= rec_msg.DATA[5];
            Src_ID = (byte)(rec_msg.Msg_ID & 0xFF);

            if ((rec_pgn == ISOBUS_TpTxMsg.pgn) && (Src_ID == ISOBUS_TpTxMsg.dest_id))
            {
                if (ISOBUS_TP_TXCOMP == ISOBUS_TpGetTxState())
                {
                    // The byte counts the receiver reports are read but not compared with what was
                    // sent.
                    totalMsgbySender = (ushort)(rec_msg.DATA[3] << 8);
                    totalMsgbySender |= rec_msg.DATA[2];
                    totalPktbySender = rec_msg.DATA[4];

                    ISOBUS_TpT3StartSt = 0;
                    ISOBUS_TpT3Cntr = M_TMR_GET1MS;

                    ISOBUS_TpSetTxState(ISOBUS_TP_TXACKREC);
                }
                else
                {
                    ISOBUS_TP_ErrorCount_IgnoreEOMA++;
                }
            }

            ISOBUS_TP_Debug_EOMA_Count++;
        }

        /// <summary>
        /// Handles an abort received for either direction. Transmit is checked first, so if both
        /// sessions match the same peer and PGN, only transmit is reset.
        /// </summary>
        private void ISOBUS_TpUpdateRxConnAbort(ISOBUS_DLink_Msg rec_msg)
        {
            uint rec_pgn = 0;
            byte Src_ID;
            byte Dest_ID;

            //parse message
            rec_pgn = (uint)(rec_msg.DATA[7] << 16);
            rec_pgn |= (uint)(rec_msg.DATA[6] << 8);
            rec_pgn |= rec_msg.DATA[5];

            Src_ID = (byte)(rec_msg.Msg_ID & 0xFF);
            Dest_ID = (byte)((rec_msg.Msg_ID & 0xFF00) >> 8);

            //terminate Tx connection if this is in response to Tx
            if ((rec_pgn == ISOBUS_TpTxMsg.pgn) && (ISOBUS_TP_GLOBAL_DEST != ISOBUS_TpTxMsg.dest_id) && (Src_ID == ISOBUS_TpTxMsg.dest_id))
            {
                //we don't have to go to ABORT. we already have an abort message from receiver.
                ISOBUS_TpTxInit();
            }
            //Terminate Rx connection if this is in response to Rx
            else if ((rec_pgn == ISOBUS_TpRxMsg.pgn) && (Src_ID == ISOBUS_TpRxMsg.src_id))
            {
                //we don't have to go to ABORT. we already have an abort message from receiver.
                ISOBUS_TpRxInit();
            }
        }
        #region InteractivePins_Rx
        //using this so that the lower level functions don't have to know about the ISOBUS_TP_Rx* variables
        private void ISOBUS_TpRxInit()
        {
            ISOBUS_TpRxMsg = new ISOBUS_TpRxMsgInfo();
            ISOBUS_TpRxConn = new ISOBUS_TpRxConnInfo();
            ISOBUS_TpRxSt = ISOBUS_TP_RXIDLE;

            ISOBUS_TpRxMsg.pgn = 0;
            ISOBUS_TpRxMsg.num_bytes = 0;
            ISOBUS_TpRxMsg.num_bytesrecvd = 0;
            ISOBUS_TpRxMsg.src_id = 0;
            ISOBUS_TpRxMsg.dest_id = 0;
            ISOBUS_TpRxMsg.num_pckts = 0;
            ISOBUS_TpRxMsg.num_pckts_recvd = 0;
            ISOBUS_TpRxMsg.max_num_pckts_per_CTS = 0;
            ISOBUS_TpRxMsg.control_byte = 0;

            // Packet numbering starts at 1, so the first expected packet is 1.
            ISOBUS_TpRxConn.nxt_pckt_num = 1; // initialized to 1, asper J1939 spec, packetization starts with 01h not 00h
            ISOBUS_TpRxConn.cts_count = 0;
            ISOBUS_TpRxConn.pckts_remain = 0;
            ISOBUS_TpRxConn.data_idx = 0;
            ISOBUS_TpRxConn.buffer_ovrflwcnt = 0;
            ISOBUS_TpRxMsg.Conn = ISOBUS_TpRxConn;

            ISOBUS_TpDataRecvd = FALSE;

            ISOBUS_TpT1Cntr = 0;
            ISOBUS_TpT1StartSt = 0; //DeStartTimer T1
            ISOBUS_TpT2Cntr = 0;
            ISOBUS_TpT2StartSt = 0; //DeStartTimer T2

            ISOBUS_TpRxAbortRsn = FALSE;

            ISOBUS_TpRxTabIdx = 0;

            // Incoming data wraps at this index. See ISOBUS_TpUpdateRxData.
            ISOBUS_Tp_RxBufferSize = ISOBUS_MAXNUMBYTES;

            ISOBUS_Tp_RxPckts = ISOBUS_TP_RXPCKTS;
        }

        /// <summary>
        /// Entry point for every received CAN frame of the TP protocol. Frames for another address
        /// are dropped before any parsing.
        /// </summary>
        public void ISOBUS_TP_RxCallback(ISOBUS_DLink_Msg rec_msg)
        {
            uint rec_pgn = 0;
            byte dest_addr;
            byte msg_type;
            //if it is PGN of the connection manager
            dest_addr = (byte)(rec_msg.Msg_ID >> 8 & 0xFF);
            // Only the PF byte is kept, so priority and data page bits do not affect matching.
            rec_pgn = rec_msg.Msg_ID & 0x00FF0000;


            //When Message is addressed to either my name or a global message
            if (ISOBUS_SOURCE_ADDR == dest_addr || ISOBUS_TP_GLOBAL_DEST == dest_addr)
            {

                //If the PGN is TPCM
                if (ISOBUS_TPCM_PGN == rec_pgn)
                {
                    //If the control byte is RTS/BAM
                    msg_type = rec_msg.DATA[0];
                    // TP.CM handling goes by control byte in byte 0. Unknown control bytes are
                    // ignored.
                    if ((ISOBUS_TP_RTS_CONTROLBYTE == msg_type) ||
                        (ISOBUS_TP_BAM_CONTROLBYTE == msg_type))
                    {
                        //update Rx from RTS or BAM info
                        ISOBUS_TpUpdateRxRTSBAM(rec_msg);
                    }
                    //If the control byte is CTS
                    else if (ISOBUS_TP_CTS_CONTROLBYTE == msg_type)
                    {
                        //update Rx TP.CM.CTS
                        ISOBUS_TpUpdateRxCTS(rec_msg);
                    }
                    //If the control byte is EoMA
                    else if (ISOBUS_TPEOMACK == msg_type)
                    {
                        //update Rx TP.CM.EOMA
                        ISOBUS_TpUpdateRxEOMAck(rec_msg);
                    }
                    //If the control byte is Connection Abort
                    else if (ISOBUS_TPABORT == msg_type)
                    {
                        //Change Tx/Rx state to IDLE
                        ISOBUS_TpUpdateRxConnAbort(rec_msg);
                    }
                }
                //else if it is TPDT PGN
                else if (ISOBUS_TPDT_PGN == rec_pgn)
                {
                    //updata Rx TP.DT
                    ISOBUS_TpUpdateRxData(rec_msg);
                }
            }
            else
            {
                //dump the message
                return;
            }
        }

        //update Rx from RTS
        private void ISOBUS_TpUpdateRxRTSBAM(ISOBUS_DLink_Msg rec_msg)
        {
            uint rec_pgn = 0;
            byte rx_state;
            byte pgn_found;

            // parse message
            rec_pgn = (uint)(rec_msg.DATA[7] << 16);
            rec_pgn |= (uint)(rec_msg.DATA[6] << 8);
            rec_pgn |= rec_msg.DATA[5];

            if (TRUE == ISOBUS_TpFindRxPgn.Invoke(rec_pgn))
            {
                rx_state = ISOBUS_TpGetRxState();
                // A repeated RTS for the PGN in progress restarts the session. An RTS for another
                // PGN while busy is ignored, with no reply.
                if ((ISOBUS_TP_RXIDLE != rx_state) && (ISOBUS_TpRxMsg.pgn == rec_pgn))
                {
                    //If our PGN is what is specified
                    ISOBUS_TpRxInit();
                    pgn_found = TRUE;
                }
                else if ((ISOBUS_TP_RXIDLE != rx_state) && (ISOBUS_TpRxMsg.pgn != rec_pgn))
                {
                    pgn_found = FALSE;
                }
                else if (ISOBUS_TP_RXIDLE == rx_state)
                {
                    pgn_found = TRUE;
                }
                else
                {
                    pgn_found = FALSE;
                }
                if (pgn_found == TRUE) //Should've been init already
                {
                    ISOBUS_TpRxMsg.num_bytes = (ushort)(rec_msg.DATA[2] << 8);
                    ISOBUS_TpRxMsg.num_bytes |= rec_msg.DATA[1];



                    //ensure total num bytes remaining isn't too big for this state machine
                    if (ISOBUS_TpRxMsg.num_bytes <= ISOBUS_TP_RXBUFFERSIZE)
                    {
                        //ensure the receiver buffer is able to hold the incoming BAM data
                        if (!(((ushort)ISOBUS_Tp_RxBufferSize < ISOBUS_TpRxMsg.num_bytes) && (ISOBUS_TP_BAM_CONTROLBYTE == rec_msg.DATA[0])))
                        {
                            ISOBUS_TpRxMsg.control_byte = rec_msg.DATA[0];
                            ISOBUS_TpRxMsg.src_id = (byte)(rec_msg.Msg_ID & 0xFF);
                            ISOBUS_TpRxMsg.dest_id = (byte)((rec_msg.Msg_ID & 0xFF00) >> 8);
                            // The packet count comes from the sender's byte 3 and is not checked
                            // against the byte count.
                            ISOBUS_TpRxMsg.num_pckts = rec_msg.DATA[3];
                            ISOBUS_TpRxMsg.num_pckts_recvd = 0;
                            ISOBUS_TpRxMsg.num_bytesrecvd = 0;
                            ISOBUS_TpRxMsg.max_num_pckts_per_CTS = rec_msg.DATA[4];
                            ISOBUS_TpRxMsg.pgn = rec_pgn;
                            // The state only records the request; the next tick sets up the
                            // connection.
                            ISOBUS_TpSetRxState(ISOBUS_TP_RTSBAMRECVD);

                        }
                        else
                        {
                            //do nothing because we dont have enough buffer
                        }
                    }
                    else
                    {
                        //do nothing because we dont have enough buffer
                    }
                }
            }
        }

        //Rx Process. Only one connection at a time
        private void ISOBUS_TpRxProcess()
        {
            byte abort_flag = FALSE;
            ushort TpRxMsg_num_bytes_local = 0;
            //take actions based on the rx state.
            switch (ISOBUS_TpRxSt)
            {
                case ISOBUS_TP_RXIDLE:
                    {
                        //nothing
                        break;
                    }
                case ISOBUS_TP_RTSBAMRECVD: //Send Data
                    {
                        ISOBUS_TpRxMsg.Conn.nxt_pckt_num = 1;
                        ISOBUS_TpRxMsg.Conn.data_idx = 0;
                        ISOBUS_TpRxMsg.Conn.buffer_ovrflwcnt = 0;

                        //if BAM, transition immediatly to the send CTS stage
                        if (ISOBUS_TP_BAM_CONTROLBYTE == ISOBUS_TpRxMsg.control_byte)
                        {
                            ISOBUS_TpRxMsg.Conn.cts_count = ISOBUS_TpRxMsg.num_pckts;
                            ISOBUS_TpRxMsg.Conn.pckts_remain = ISOBUS_TpRxMsg.num_pckts;
                            ISOBUS_TpSetRxState(ISOBUS_TP_RECVDATA);
                        }
                        //else, RTS, require additional configuration before sending CTS
                        else
                        {
                            // With an unlimited sender, the first window is sized in SENDCTS from
                            // ISOBUS_Tp_RxPckts and the packets remaining.
                            if (ISOBUS_TpRxMsg.max_num_pckts_per_CTS == ISOBUS_TP_RXPCKTS)
                            {
                                ISOBUS_TpRxMsg.Conn.pckts_remain = ISOBUS_TpRxMsg.num_pckts; //send unlimited
                            }
                            else
                            {
                                ISOBUS_TpRxMsg.Conn.pckts_remain = ISOBUS_TpRxMsg.max_num_pckts_per_CTS; //send limited
                            }
                            //send CTS
                            ISOBUS_TpSetRxState(ISOBUS_TP_SENDCTS);
                        }
                        break;
                    }
                case ISOBUS_TP_SENDCTS: //Send CTS
                    {
                        //determine the number of CTS packets that can be transmitted.
                        //if no more packets remain to be transferred
                        if (0 == ISOBUS_TpRxMsg.Conn.pckts_remain)
                        {
                            //set remain packets based off the max receive packets, if equal to unlimited, determine based off the remaining RTS
                            if (ISOBUS_TpRxMsg.max_num_pckts_per_CTS == ISOBUS_TP_RXPCKTS)
                            {
                                if (ISOBUS_Tp_RxPckts <= ISOBUS_TpRxMsg.num_pckts)
                                {
                                    ISOBUS_TpRxMsg.Conn.pckts_remain = ISOBUS_Tp_RxPckts;
                                }
                                else //set remain packets to the remaining RTS pckets.
                                {
                                    ISOBUS_TpRxMsg.Conn.pckts_remain = ISOBUS_TpRxMsg.num_pckts;
                                }
                            }
                            //otherwise there was a limit so determine number of packets to send based off the remaining RTS if less than the max receive packet amount
                            else
                            {
                                if (ISOBUS_TpRxMsg.max_num_pckts_per_CTS <= ISOBUS_TpRxMsg.num_pckts)
                                {
                                    ISOBUS_TpRxMsg.Conn.pckts_remain = ISOBUS_TpRxMsg.max_num_pckts_per_CTS;
                                }
                                else
                                {
                                    ISOBUS_TpRxMsg.Conn.pckts_remain = ISOBUS_TpRxMsg.num_pckts;
                                }
                            }
                        }

                        // ensure CTS packets + overflow < 255.

                        if ((ISOBUS_TpRxMsg.Conn.buffer_ovrflwcnt + ISOBUS_TpRxMsg.Conn.pckts_remain) > ISOBUS_TP_MAXRXPCKTS)
                        {
                            //figure out how many packets we can allow to send w/o overflow >256


                            ISOBUS_TpRxMsg.Conn.pckts_remain = (byte)(ISOBUS_TP_MAXRXPCKTS - ISOBUS_TpRxMsg.Conn.buffer_ovrflwcnt);
                        }

                        //determine if this will require more than one CTS message
                        if (ISOBUS_Tp_RxPckts <= ISOBUS_TpRxMsg.Conn.pckts_remain)
                        {
                            // more than one CTS message required
                            ISOBUS_TpRxMsg.Conn.cts_count = ISOBUS_Tp_RxPckts;
                        }
                        else
                        {
                            // 1 CTS message is possible
                            ISOBUS_TpRxMsg.Conn.cts_count = ISOBUS_TpRxMsg.Conn.pckts_remain;
                        }

                        //make sure we aren't sending too many CTS packets
                        if (ISOBUS_TpRxMsg.num_pckts < ISOBUS_TpRxMsg.Conn.cts_count)
                            ISOBUS_TpRxMsg.Conn.cts_count = ISOBUS_TpRxMsg.num_pckts;

                        // The byte arithmetic cannot overflow, because the cap above keeps the sum
                        // at or below 255.
                        ISOBUS_TpRxMsg.Conn.buffer_ovrflwcnt = (byte)(ISOBUS_TpRxMsg.Conn.buffer_ovrflwcnt + ISOBUS_TpRxMsg.Conn.cts_count);

                        ISOBUS_TpUpdateCTSBuf();

                        ISOBUS_DLink_SendMsg.Invoke(ISOBUS_DL_RxMsg);

                        //start the T2 timer, restart everytime a data packet is received
                        if (0 == ISOBUS_TpT2StartSt)
                        {
                            ISOBUS_TpT2Cntr = M_TMR_GET1MS;
                            ISOBUS_TpT2StartSt = 1;
                        }

                        //wait for the packets, change the Rx state to Txcomp
                        ISOBUS_TpSetRxState(ISOBUS_TP_RECVDATA);
                        break;
                    }
                case ISOBUS_TP_RECVDATA:
                    {
                        //check for T1 timeout, if T1 has timed out, abort
                        if (1 == ISOBUS_TpT2StartSt)
                        {
                            if (ISOBUS_TP_T2TIMEOUT <= Tmr_CalcDiff1ms(ISOBUS_TpT2Cntr))
                            {
                                // initiate the abort protocal
                                ISOBUS_TpSetRxState(ISOBUS_TP_RXABORT);
                                ISOBUS_TpRxAbortRsn = ISOBUS_TP_TIMEOUT;
                                ISOBUS_TpT2StartSt = 0; //dont send more message because abort
                                abort_flag = TRUE;
                            }
                        }

                        if (1 == ISOBUS_TpT1StartSt)
                        {
                            if (ISOBUS_TP_T1TIMEOUT <= Tmr_CalcDiff1ms(ISOBUS_TpT1Cntr))
                            {
                                // initiate the abort protocal
                                ISOBUS_TpSetRxState(ISOBUS_TP_RXABORT);
                                ISOBUS_TpRxAbortRsn = ISOBUS_TP_TIMEOUT;
                                ISOBUS_TpT1StartSt = 0; //dont send more message because abort
                                abort_flag = TRUE;
                            }
                        }
                        // A timeout on this tick takes precedence over a packet that arrived at
                        // the same time.
                        if ((ISOBUS_TpDataRecvd != FALSE) && (abort_flag == FALSE))
                        {
                            //take one of the packets received
                            ISOBUS_TpDataRecvd--;
                            ISOBUS_TpRxMsg.Conn.nxt_pckt_num++;
                            ISOBUS_TpRxMsg.Conn.cts_count -= 1;
                            ISOBUS_TpRxMsg.Conn.pckts_remain -= 1;
                            ISOBUS_TpRxMsg.num_pckts -= 1;
                            ISOBUS_TpRxMsg.num_pckts_recvd += 1;
                            // num_pckts reaching 0 ends the message before any window check, so
                            // the last window does not cause an extra CTS.
                            if (0 == ISOBUS_TpRxMsg.num_pckts)
                            {
                                //ensure we send out what is in our buffer and update the user with any data
                                ISOBUS_TpSetRxState(ISOBUS_TP_RXCOMP);
                                //update Timer 1
                                ISOBUS_TpT1StartSt = 0;
                            }
                            //remaining cts or # pckts left to be send goes zero
                            else if ((0 == ISOBUS_TpRxMsg.Conn.pckts_remain) || (0 == ISOBUS_TpRxMsg.Conn.cts_count))
                            {
                                //ensure we send out what is in our buffer and update the user with any data
                                if (ISOBUS_TpRxMsg.Conn.buffer_ovrflwcnt >= ISOBUS_TP_MAXRXPCKTS)
                                {
                                    TpRxMsg_num_bytes_local = (ushort)((ISOBUS_TpRxMsg.Conn.buffer_ovrflwcnt) * 7);
                                    ISOBUS_TP_ReceiveMsg.Invoke(ISOBUS_TpRxMsg.data_buffer, ISOBUS_TpRxMsg.num_bytes, TpRxMsg_num_bytes_local);
                                    //clear overflow count
                                    ISOBUS_TpRxMsg.Conn.buffer_ovrflwcnt = 0;
                                    ISOBUS_TpRxMsg.num_bytesrecvd = (ushort)(ISOBUS_TpRxMsg.num_bytesrecvd + TpRxMsg_num_bytes_local);
                                }
                                //wait for the packets, change the Rx state to Txcomp
                                ISOBUS_TpSetRxState(ISOBUS_TP_SENDCTS);
                                //update Timer 1
                                ISOBUS_TpT1StartSt = 0;
                            }
                        }
                        break;
                    }
                case ISOBUS_TP_RXCOMP:
                    {
                        //don't send EOM if this is a BAM.
                        if (ISOBUS_TP_BAM_CONTROLBYTE != ISOBUS_TpRxMsg.control_byte)
                        {
                            // An EoMA is sent for RTS transfers only. A BAM is delivered without a
                            // reply.
                            ISOBUS_TpUpdateEOMAckBuf();
                            ISOBUS_DLink_SendMsg.Invoke(ISOBUS_DL_RxMsg);
                        }

                        //call the callback function to update the data to the user
                        TpRxMsg_num_bytes_local = (ushort)(ISOBUS_TpRxMsg.num_bytes - ISOBUS_TpRxMsg.num_bytesrecvd);
                        ISOBUS_TP_ReceiveMsg.Invoke(ISOBUS_TpRxMsg.data_buffer, ISOBUS_TpRxMsg.num_bytes, TpRxMsg_num_bytes_local);
                        // The buffer is handed over by reference and replaced here, so the host
                        // must copy data during the callback.
                        ISOBUS_TpRxInit();
                        break;
                    }
                case ISOBUS_TP_RXABORT:
                    {
                        // The abort goes to the sender with the stored reason, and the session is
                        // then dropped.
                        ISOBUS_TpUpdateRxAbortData(ISOBUS_TpRxAbortRsn);

                        ISOBUS_DLink_SendMsg.Invoke(ISOBUS_DL_RxMsg);

                        ISOBUS_TpRxInit();
                        break;
                    }
                default:
                    { } break;
            }
        }

        /// <summary>
        /// Builds a TP CTS addressed to the sender: the grant is in byte 1 and the first packet
        /// wanted in byte 2.
        /// </summary>
        private void ISOBUS_TpUpdateCTSBuf()
        {
            uint TP_MSG_ID;

            TP_MSG_ID = 7 << 26; // set priority

            TP_MSG_ID = TP_MSG_ID | ISOBUS_TPCM_PGN | (uint)ISOBUS_TpRxMsg.src_id << 8 | ISOBUS_SOURCE_ADDR;
            ISOBUS_DL_RxMsg.Msg_ID = TP_MSG_ID;
            ISOBUS_DL_RxMsg.DATA[0] = ISOBUS_TP_CTS_CONTROLBYTE;
            ISOBUS_DL_RxMsg.DATA[1] = ISOBUS_TpRxMsg.Conn.cts_count;
            ISOBUS_DL_RxMsg.DATA[2] = ISOBUS_TpRxMsg.Conn.nxt_pckt_num;
            ISOBUS_DL_RxMsg.DATA[3] = ISOBUS_TP_RESERVEDBYTE;
            ISOBUS_DL_RxMsg.DATA[4] = ISOBUS_TP_RESERVEDBYTE;
            ISOBUS_DL_RxMsg.DATA[5] = (byte)(ISOBUS_TpRxMsg.pgn & 0xFF);
            ISOBUS_DL_RxMsg.DATA[6] = (byte)((ISOBUS_TpRxMsg.pgn & 0xFF00) >> 8);
            ISOBUS_DL_RxMsg.DATA[7] = (byte)((ISOBUS_TpRxMsg.pgn & 0xFF0000) >> 16);
            ISOBUS_DL_RxMsg.LEN = 8;
        }

        /// <summary>
        /// Builds a TP EoMA with the announced size and the count of packets received.
        /// </summary>
        private void ISOBUS_TpUpdateEOMAckBuf()
        {
            uint TP_MSG_ID;

            TP_MSG_ID = 7 << 26; // set priority

            TP_MSG_ID = TP_MSG_ID | ISOBUS_TPCM_PGN | (uint)ISOBUS_TpRxMsg.src_id << 8 | ISOBUS_SOURCE_ADDR;
            ISOBUS_DL_RxMsg.Msg_ID = TP_MSG_ID;
            ISOBUS_DL_RxMsg.DATA[0] = ISOBUS_TPEOMACK;
            ISOBUS_DL_RxMsg.DATA[1] = (byte)(ISOBUS_TpRxMsg.num_bytes & 0xFF);
            ISOBUS_DL_RxMsg.DATA[2] = (byte)((ISOBUS_TpRxMsg.num_bytes & 0xFF00) >> 8);
            ISOBUS_DL_RxMsg.DATA[3] = ISOBUS_TpRxMsg.num_pckts_recvd;
            ISOBUS_DL_RxMsg.DATA[4] = ISOBUS_TP_RESERVEDBYTE;
            ISOBUS_DL_RxMsg.DATA[5] = (byte)(ISOBUS_TpRxMsg.pgn & 0xFF);
            ISOBUS_DL_RxMsg.DATA[6] = (byte)((ISOBUS_TpRxMsg.pgn & 0xFF00) >> 8);
            ISOBUS_DL_RxMsg.DATA[7] = (byte)((ISOBUS_TpRxMsg.pgn & 0xFF0000) >> 16);
            ISOBUS_DL_RxMsg.LEN = 8;
        }

        /// <summary>
        /// Handles one TP.DT frame. Frames from any source other than the active sender, and all
        /// frames while no session is open, are ignored.
        /// </summary>
        private void ISOBUS_TpUpdateRxData(ISOBUS_DLink_Msg rec_msg)
        {
            byte Src_ID;
            byte k;

            Src_ID = (byte)(rec_msg.Msg_ID & 0xFF);

            if ((Src_ID == ISOBUS_TpRxMsg.src_id) && (ISOBUS_TP_RXIDLE != ISOBUS_TpGetRxState()))
            {
                // Any frame from the sender stops both T1 and T2. T1 is rearmed below only if the
                // frame is in sequence.
                if (1 == ISOBUS_TpT2StartSt)
                {
                    ISOBUS_TpT2Cntr = 0;
                    ISOBUS_TpT2StartSt = 0; //Stop the timer
                }
                if (1 == ISOBUS_TpT1StartSt)
                {
                    ISOBUS_TpT1Cntr = 0;
                    ISOBUS_TpT1StartSt = 0; //Stop the timer
                }
                // All 7 bytes are stored, padding included, before the sequence check. An
                // out-of-order frame still leaves its bytes in the buffer.
                for (k = 1; k <= 7; k++)
                {
                    ISOBUS_TpRxMsg.data_buffer[ISOBUS_TpRxMsg.Conn.data_idx] = rec_msg.DATA[k];
                    ISOBUS_TpRxMsg.Conn.data_idx += 1;
                    // The index wraps at 1785. This matches the 255-packet delivery point in
                    // ISOBUS_TpRxProcess.
                    if (!(ISOBUS_TpRxMsg.Conn.data_idx < ISOBUS_Tp_RxBufferSize))
                    {
                        ISOBUS_TpRxMsg.Conn.data_idx = 0;
                    }
                }
                //packet numbers must be sequential, counting the packets not yet taken by a tick.
                if (rec_msg.DATA[0] == ISOBUS_TpRxMsg.Conn.nxt_pckt_num + ISOBUS_TpDataRecvd)
                {
                    //Start T1 Timer
                    ISOBUS_TpT1Cntr = M_TMR_GET1MS;
                    ISOBUS_TpT1StartSt = 1; //Start the timer
                    ISOBUS_TpDataRecvd++;
                }
                else
                {
                    //Pkt no's Missed, Transition to the RXABORT State
                    ISOBUS_TpSetRxState(ISOBUS_TP_RXABORT);
                    ISOBUS_TpRxAbortRsn = ISOBUS_TP_SYSTEMRES;
                }
            }
        }

        /// <summary>
        /// Builds a TP abort addressed to the Rx sender for the PGN being received.
        /// </summary>
        private void ISOBUS_TpUpdateRxAbortData(byte abort_reason)
        {
            uint TP_MSG_ID;
            TP_MSG_ID = 7 << 26; // set priority

            TP_MSG_ID = TP_MSG_ID | ISOBUS_TPCM_PGN | (uint)ISOBUS_TpRxMsg.src_id << 8 | ISOBUS_SOURCE_ADDR;
            ISOBUS_DL_RxMsg.Msg_ID = TP_MSG_ID;
            ISOBUS_DL_RxMsg.DATA[0] = ISOBUS_TP_RESERVEDBYTE;
            ISOBUS_DL_RxMsg.DATA[1] = abort_reason;
            ISOBUS_DL_RxMsg.DATA[2] = ISOBUS_TP_RESERVEDBYTE;
            ISOBUS_DL_RxMsg.DATA[3] = ISOBUS_TP_RESERVEDBYTE;
            ISOBUS_DL_RxMsg.DATA[4] = ISOBUS_TP_RESERVEDBYTE;
            ISOBUS_DL_RxMsg.DATA[5] = (byte)(ISOBUS_TpRxMsg.pgn & 0xFF);
            ISOBUS_DL_RxMsg.DATA[6] = (byte)((ISOBUS_TpRxMsg.pgn & 0xFF00) >> 8);
            ISOBUS_DL_RxMsg.DATA[7] = (byte)((ISOBUS_TpRxMsg.pgn & 0xFF0000) >> 16);
            ISOBUS_DL_RxMsg.LEN = 8;
        }
        #endregion
        #region InteractivePins_Common

        /// <summary>
        /// Every PGN is accepted for sending; the lookup always returns TRUE.
        /// </summary>
        private byte ISOBUS_TpFindTxPgn(uint pgn)
        {
            /*! Function Search and determines if the PGNS are supported
                    * and returns the matching index of the queue to be used.\n
                    * Input_Var PGN\n
                    * Return_Var TRUE or FALSE along with index of the queue
                    *
                    * */
            return TRUE;
        }

        private byte ISOBUS_TpGetTxState()
        {
            return ISOBUS_TpTxSt;
        }
        private void ISOBUS_TpSetTxState(byte value)
        {
            ISOBUS_TpTxSt = value;
        }

        private byte ISOBUS_TpGetRxState()
        {
            return ISOBUS_TpRxSt;
        }
        private void ISOBUS_TpSetRxState(byte value)
        {
            ISOBUS_TpRxSt = value;
        }
        #endregion
        #region ExtendedTP_Tx

        /// <summary>
        /// Returns ETP transmit to idle. The new message object has no data buffer, so the next
        /// send allocates one.
        /// </summary>
        private void ISOBUS_ETpTxInit()
        {
            /*Initialises the 'where we are' info existing in the connection  structure
     * Also initialises the parameters of the messages.
     * note: ISOBUS_TpTxMsg.data_buffer is not initialised as it could be anything
     * the space occupied by this struct is independant of the buffers occupied by the
     * actual data messages.
     * */
            ISOBUS_ETpTxMsg = new ISOBUS_ETpTxMsgInfo();
            ISOBUS_ETpTxSt = ISOBUS_TP_TXIDLE;

            ISOBUS_ETpTxMsg.pgn = (0);
            ISOBUS_ETpTxMsg.num_bytes = (0);
            ISOBUS_ETpTxMsg.dest_id = (0);
            ISOBUS_ETpTxMsg.num_pckts = (0);
            ISOBUS_ETpTxMsg.pckts_remain = 0;
            ISOBUS_ETpTxMsg.NoOfPackOff = 0;
            ISOBUS_ETpTxMsg.packet_offset = (0);
            ISOBUS_ETpTxMsg.data_idx = (0);
            ISOBUS_ETpTxMsg.nxt_pckt_num = 1;
            ISOBUS_ETpTxMsg.num_pckts_rcvd = 0;
            ISOBUS_ETpTxMsg.cts_count = (0);

            // clear the CAN row info.
            ISOBUS_DL_TxMsg.Msg_ID = 0;
            ISOBUS_DL_TxMsg.LEN = 0;

            // reset the timer 1, since ETP time limit expired.
            ISOBUS_ETpT1Cntr = 0;
            ISOBUS_ETpT1StartSt = 0;

            // reset the timer 3, since an attempt to send more data expired.
            ISOBUS_ETpT3Cntr = 0;
            ISOBUS_ETpT3StartSt = 0;

            ISOBUS_ETpT4Cntr = 0;
            ISOBUS_ETpT4StartSt = 0;

            //update the Tx abort reason
            ISOBUS_ETpTxAbortRsn = FALSE;

            ISOBUS_ETpTxTabIdx = 0;

            // The limits are set on each reset, even though the ETP transmit path does not read
            // them.
            ISOBUS_ETp_TxBufferSize = ISOBUS_ETP_TXBUFFERSIZE;

            ISOBUS_ETp_TxPckts = ISOBUS_ETP_TXPCKTS;
        }

        /// <summary>
        /// Returns ETP receive to idle. The new message object drops the large receive buffer along
        /// with the old data.
        /// </summary>
        private void ISOBUS_ETpRxInit()
        {
            /*Initialises the 'where we are' info existing in the connection  structure
     * Also initialises the parameters of the messages.
     * note: ISOBUS_ETpRxMsg.data_buffer is not initialised as it could be anything
     * the space occupied by this struct is independant of the buffers occupied by the
     * actual data messages.
     * */
            ISOBUS_ETpRxMsg = new ISOBUS_ETpRxMsgInfo();
            ISOBUS_ETpRxSt = ISOBUS_TP_RXIDLE;

            ISOBUS_ETpRxMsg.pgn = 0;
            ISOBUS_ETpRxMsg.src_id = 0;
            ISOBUS_ETpRxMsg.dest_id = 0;
            ISOBUS_ETpRxMsg.data_idx = 0;
            ISOBUS_ETpRxMsg.num_bytes = 0;
            ISOBUS_ETpRxMsg.num_bytesrecvd = 0;
            ISOBUS_ETpRxMsg.num_pckts = 0;
            ISOBUS_ETpRxMsg.num_pckts_recvd = 0;
            ISOBUS_ETpRxMsg.control_byte = 0;

            ISOBUS_ETpRxMsg.nxt_pckt_num = 1; // initialized to 1, asper J1939 spec, packetization starts with 01h not 00h
            ISOBUS_ETpRxMsg.cts_count = 0;
            ISOBUS_ETpRxMsg.pckts_remain = 0;
            ISOBUS_ETpRxMsg.packet_offset = 0;
            ISOBUS_ETpRxMsg.NoOfPackOff = 0;

            ISOBUS_ETpDataRecvd = FALSE;

            ISOBUS_ETpT1Cntr = 0;
            ISOBUS_ETpT1StartSt = 0; //DeStartTimer T1
            ISOBUS_ETpT2Cntr = 0;
            ISOBUS_ETpT2StartSt = 0; //DeStartTimer T2

            ISOBUS_ETpRxAbortRsn = 0;

            ISOBUS_ETpRxTabIdx = 0;

            ISOBUS_ETp_RxBufferSize = ISOBUS_ETP_RXBUFFERSIZE;

            // Each ETP CTS grants at most 5 packets.
            ISOBUS_ETp_RxPckts = ISOBUS_ETP_RXPCKTS;

        }

        /// <summary>
        /// ETP transmit state machine, advanced once per tick.
        /// </summary>
        private void ISOBUS_ETpTxProcess()
        {
            //take actions based on the tx state.
            switch (ISOBUS_ETpTxSt)
            {
                case ISOBUS_TP_TXIDLE:
                    {
                        break;
                    }
                case ISOBUS_TP_CTSWAIT:
                    {
                        // With no CTS for a broadcast, the DPO and data follow on the next tick.
                        if (ISOBUS_ETpTxMsg.dest_id == ISOBUS_TP_GLOBAL_DEST)
                        {
                            ISOBUS_ETpSetTxState(ISOBUS_TP_CTSRECVD);
                        }
                        else
                        {
                            //keep a watch on T3 timer. If it expired, change the state to abort.
                            if (1 == ISOBUS_ETpT3StartSt)
                            {
                                if (ISOBUS_TP_T3TIMEOUT <= Tmr_CalcDiff1ms(ISOBUS_ETpT3Cntr))
                                {
                                    // initiate the abort protocal
                                    ISOBUS_ETpSetTxState(ISOBUS_TP_ABORT);
                                    ISOBUS_ETpTxAbortRsn = ISOBUS_TP_TIMEOUT;
                                    ISOBUS_ETpT3StartSt = 0; //Don't send more message because abort 
                                }
                            }

                            if (1 == ISOBUS_ETpT4StartSt)
                            {
                                if (ISOBUS_TP_T4TIMEOUT <= Tmr_CalcDiff1ms(ISOBUS_ETpT4Cntr))
                                {
                                    // initiate the abort protocal
                                    ISOBUS_ETpSetTxState(ISOBUS_TP_ABORT);
                                    ISOBUS_ETpTxAbortRsn = ISOBUS_TP_TIMEOUT;
                                    ISOBUS_ETpT4StartSt = 0; //Don't send more message because abort 
                                }
                            }
                        }
                        break;
                    }


                // Sends the DPO that must come before each ETP data window.
                case ISOBUS_TP_CTSRECVD: //Send CTS DPO
                    {


                        // A full FIFO retries on the next tick and bumps ErrorFifoFull, with no
                        // timeout of its own.
                        if (ISOBUS_DLink_TestTxFifoFree.Invoke() == FALSE)
                        {
                            ErrorFifoFull++;
                            break;
                        }

                        // The DPO is built before the offset is advanced, so it carries the offset
                        // before this window's packets are added.
                        ISOBUS_ETpUpdateTxDPO();

                        // packets may be resent, so advance the offset by the packets granted with the CTS
                        ISOBUS_ETpTxMsg.packet_offset += ISOBUS_ETpTxMsg.cts_count;

                        ISOBUS_DLink_SendMsg.Invoke(ISOBUS_DL_TxMsg);


                        /* start T1 timer for interpckt delay when sending the packet */
                        /*since this timer is started after every packet transmission the data_idx needs to be updated with a change in state before this*/
                        if ((ISOBUS_ETpTxMsg.dest_id != ISOBUS_TP_GLOBAL_DEST) && (0 == ISOBUS_ETpT1StartSt))
                        {
                            ISOBUS_ETpT1Cntr = M_TMR_GET1MS;
                            ISOBUS_ETpT1StartSt = 1;
                        }
                        ISOBUS_ETpSetTxState(ISOBUS_TP_TXDATA);
                        break;
                    }
                case ISOBUS_TP_TXDATA: //Send Extended Data
                    {
                        // Frames are sent as fast as the FIFO allows, one per tick, with no
                        // pacing.
                        if (ISOBUS_DLink_TestTxFifoFree.Invoke() == FALSE)
                        {
                            ErrorFifoFull++;
                            break;
                        }


                        ISOBUS_ETpUpdateTxData();

                        ISOBUS_DLink_SendMsg.Invoke(ISOBUS_DL_TxMsg);

                        //Update Tx Buffers and State
                        ISOBUS_ETpTxMsg.nxt_pckt_num++;
                        ISOBUS_ETpTxMsg.pckts_remain--;
                        ISOBUS_ETpTxMsg.num_pckts_rcvd++;
                        ISOBUS_ETpTxMsg.cts_count--;

                        /* packets left to be send goes zero */
                        if (ISOBUS_ETpTxMsg.num_pckts == ISOBUS_ETpTxMsg.num_pckts_rcvd)
                        {
                            //wait for the EoMA, change the Tx state to Txcomp
                            ISOBUS_ETpSetTxState(ISOBUS_TP_TXCOMP);

                            //start the T3 timer  in the case of destination specific transfer
                            if ((ISOBUS_ETpTxMsg.dest_id != ISOBUS_TP_GLOBAL_DEST) && (0 == ISOBUS_ETpT3StartSt))
                            {
                                ISOBUS_ETpT3Cntr = M_TMR_GET1MS;
                                ISOBUS_ETpT3StartSt = 1;
                            }
                            // T3 is armed once, and its start stamp is refreshed on each window
                            // end.
                            ISOBUS_ETpT3Cntr = M_TMR_GET1MS;
                        }
                        /*else if remaining cts or remaining packets goes zero*/
                        else if ((0 == ISOBUS_ETpTxMsg.cts_count) || (0 == ISOBUS_ETpTxMsg.pckts_remain))
                        {
                            // wait for the CTS, change the Tx state to CTSWAIT.
                            ISOBUS_ETpSetTxState(ISOBUS_TP_CTSWAIT);

                            /*start the T3 timer  in the case of destination specific transfer*/
                            if ((ISOBUS_ETpTxMsg.dest_id != ISOBUS_TP_GLOBAL_DEST) && (0 == ISOBUS_ETpT3StartSt))
                            {
                                ISOBUS_ETpT3Cntr = M_TMR_GET1MS;
                                ISOBUS_ETpT3StartSt = 1;
                            }
                            ISOBUS_ETpT3Cntr = M_TMR_GET1MS;
                        }
                        else
                        {
                        }
                        break;
                    }
                case ISOBUS_TP_TXCOMP: //wait for the EoMA*/
                    {
                        //exit if it is Global message. Global message are send only once(sniff only)
                        if (ISOBUS_ETpTxMsg.dest_id == ISOBUS_TP_GLOBAL_DEST)
                        {
                            ISOBUS_ETpTxInit();
                            return;
                        }
                        //else stay here. T3 will timeout if EOMA is not returned
                        else
                        {
                            //keep a watch on T3 timer. If it expired, change the state to abort.
                            if (1 == ISOBUS_ETpT3StartSt)
                            {
                                if (ISOBUS_TP_T3TIMEOUT <= Tmr_CalcDiff1ms(ISOBUS_ETpT3Cntr))
                                {
                                    // initiate the abort protocal
                                    ISOBUS_ETpSetTxState(ISOBUS_TP_ABORT);
                                    ISOBUS_ETpTxAbortRsn = ISOBUS_TP_TIMEOUT;
                                    ISOBUS_ETpT3StartSt = 0; //Don't send more message because abort 
                                }
                            }
                        }
                        break;
                    }
                case ISOBUS_TP_ABORT: //Send Abort msg, terminate the TX connection
                    {
                        ISOBUS_ETpUpdateAbortData(ISOBUS_ETpTxAbortRsn);

                        ISOBUS_DLink_SendMsg.Invoke(ISOBUS_DL_TxMsg);

                        ISOBUS_ETpTxInit();
                        break;
                    }
                // On the tick after the EoMA, the session is reset and the finish counter is
                // raised.
                case ISOBUS_TP_TXACKREC:
                    {
                        //re-initialising to idle state.
                        ISOBUS_ETpTxInit();
                        ISOBUS_ETp_TransferFinished++;
                        break;
                    }

                default:
                    { } break;
            }
        }

        /// <summary>
        /// Records the ETP message and copies num_bytes from data. The buffer is kept between
        /// messages.
        /// </summary>
        private void ISOBUS_ETpUpdateTxMsgInfo(uint pgn, byte dest_id, byte[] data, uint num_bytes)
        {
            uint i;
            //update the Tx message info.
            ISOBUS_ETpTxMsg.pgn = pgn;
            ISOBUS_ETpTxMsg.num_bytes = num_bytes;
            ISOBUS_ETpTxMsg.dest_id = dest_id;
            // For example, 2000 bytes give 285 full packets plus one with 5 bytes, 286 in total.
            ISOBUS_ETpTxMsg.num_pckts = (num_bytes / 7);
            if ((num_bytes % 7) > 0)
                ISOBUS_ETpTxMsg.num_pckts++;
            if (ISOBUS_ETpTxMsg.data_buffer == null)
                ISOBUS_ETpTxMsg.data_buffer = new byte[ISOBUS_ETP_TXBUFFERSIZE];
            //copy data pointer
            for (i = 0; i < num_bytes; i++)
            {
                ISOBUS_ETpTxMsg.data_buffer[i] = data[i];
            }
        }

        /// <summary>
        /// Builds the ETP RTS. The size takes 4 little-endian bytes (1 to 4), so there is no room
        /// for packet counts.
        /// </summary>
        private void ISOBUS_ETpUpdateTxRTS()
        {
            uint TP_MSG_ID;

            TP_MSG_ID = 7 << 26; // set priority

            TP_MSG_ID = TP_MSG_ID | ISOBUS_ETPCM_PGN | (uint)ISOBUS_ETpTxMsg.dest_id << 8 | ISOBUS_SOURCE_ADDR;
            ISOBUS_DL_TxMsg.Msg_ID = TP_MSG_ID;
            ISOBUS_DL_TxMsg.LEN = 8;

            ISOBUS_DL_TxMsg.DATA[0] = ISOBUS_ETPRTS;
            ISOBUS_DL_TxMsg.DATA[1] = (byte)(ISOBUS_ETpTxMsg.num_bytes & 0xFF);
            ISOBUS_DL_TxMsg.DATA[2] = (byte)((ISOBUS_ETpTxMsg.num_bytes & 0xFF00) >> 8);
            ISOBUS_DL_TxMsg.DATA[3] = (byte)((ISOBUS_ETpTxMsg.num_bytes & 0xFF0000) >> 16);
            ISOBUS_DL_TxMsg.DATA[4] = (byte)((ISOBUS_ETpTxMsg.num_bytes & 0xFF000000) >> 24);
            ISOBUS_DL_TxMsg.DATA[5] = (byte)(ISOBUS_ETpTxMsg.pgn & 0xFF);
            ISOBUS_DL_TxMsg.DATA[6] = (byte)((ISOBUS_ETpTxMsg.pgn & 0xFF00) >> 8);
            ISOBUS_DL_TxMsg.DATA[7] = (byte)((ISOBUS_ETpTxMsg.pgn & 0xFF0000) >> 16);
        }

        /// <summary>
        /// Builds one ETP.DT frame from data_idx. The last packet is padded with 0xFF like TP.
        /// </summary>
        private void ISOBUS_ETpUpdateTxData()
        {
            byte i;
            byte byte_count;
            uint TP_MSG_ID;

            TP_MSG_ID = 7 << 26; // set priority

            TP_MSG_ID = TP_MSG_ID | ISOBUS_ETPDT_PGN | (uint)ISOBUS_ETpTxMsg.dest_id << 8 | ISOBUS_SOURCE_ADDR;
            ISOBUS_DL_TxMsg.Msg_ID = TP_MSG_ID;
            //check for the last packet. Last packet length may not be 8.
            if ((ISOBUS_ETpTxMsg.data_idx + 7) <= (ISOBUS_ETpTxMsg.num_bytes))
            {
                byte_count = 7;
            }
            else
            {
                byte_count = (byte)(ISOBUS_ETpTxMsg.num_bytes - ISOBUS_ETpTxMsg.data_idx);
                i = (byte)(byte_count + 1);
                for (; i <= 7; i++)
                {
                    ISOBUS_DL_TxMsg.DATA[i] = ISOBUS_TP_RESERVEDBYTE;
                }
            }

            //first byted indicates the packet number. first packet must be 1,
            ISOBUS_DL_TxMsg.DATA[0] = ISOBUS_ETpTxMsg.nxt_pckt_num;

            for (i = 1; i <= byte_count; i++)
            {
                ISOBUS_DL_TxMsg.DATA[i] = ISOBUS_ETpTxMsg.data_buffer[ISOBUS_ETpTxMsg.data_idx];
                ISOBUS_ETpTxMsg.data_idx++;
            }

            ISOBUS_DL_TxMsg.LEN = 8;
        }

        /// <summary>
        /// Builds the ETP DPO: packets in the window in byte 1 and the 24-bit packet offset in
        /// bytes 2 to 4.
        /// </summary>
        private void ISOBUS_ETpUpdateTxDPO()
        {
            uint TP_MSG_ID;

            TP_MSG_ID = 7 << 26; // set priority

            TP_MSG_ID = TP_MSG_ID | ISOBUS_ETPCM_PGN | (uint)ISOBUS_ETpTxMsg.dest_id << 8 | ISOBUS_SOURCE_ADDR;
            ISOBUS_DL_TxMsg.Msg_ID = TP_MSG_ID;
            ISOBUS_DL_TxMsg.LEN = 8;

            ISOBUS_DL_TxMsg.DATA[0] = ISOBUS_ETPDPO;
            ISOBUS_DL_TxMsg.DATA[1] = ISOBUS_ETpTxMsg.NoOfPackOff;//Number of packets to which the offset applies.
            ISOBUS_DL_TxMsg.DATA[2] = (byte)(ISOBUS_ETpTxMsg.packet_offset & 0xFF);
            ISOBUS_DL_TxMsg.DATA[3] = (byte)((ISOBUS_ETpTxMsg.packet_offset & 0xFF00) >> 8);
            ISOBUS_DL_TxMsg.DATA[4] = (byte)((ISOBUS_ETpTxMsg.packet_offset & 0xFF0000) >> 16);

            ISOBUS_DL_TxMsg.DATA[5] = (byte)(ISOBUS_ETpTxMsg.pgn & 0xFF);
            ISOBUS_DL_TxMsg.DATA[6] = (byte)((ISOBUS_ETpTxMsg.pgn & 0xFF00) >> 8);
            ISOBUS_DL_TxMsg.DATA[7] = (byte)((ISOBUS_ETpTxMsg.pgn & 0xFF0000) >> 16);
        }
        /// <summary>
        /// Builds an ETP abort addressed to the Tx destination.
        /// </summary>
        private void ISOBUS_ETpUpdateAbortData(byte abort_reason)
        {
            uint TP_MSG_ID;

            TP_MSG_ID = 7 << 26; // set priority

            TP_MSG_ID = TP_MSG_ID | ISOBUS_ETPCM_PGN | (uint)ISOBUS_ETpTxMsg.dest_id << 8 | ISOBUS_SOURCE_ADDR;
            ISOBUS_DL_TxMsg.Msg_ID = TP_MSG_ID;
            ISOBUS_DL_TxMsg.DATA[0] = ISOBUS_TP_RESERVEDBYTE;
            ISOBUS_DL_TxMsg.DATA[1] = abort_reason;
            ISOBUS_DL_TxMsg.DATA[2] = ISOBUS_TP_RESERVEDBYTE;
            ISOBUS_DL_TxMsg.DATA[3] = ISOBUS_TP_RESERVEDBYTE;
            ISOBUS_DL_TxMsg.DATA[4] = ISOBUS_TP_RESERVEDBYTE;
            ISOBUS_DL_TxMsg.DATA[5] = (byte)(ISOBUS_ETpTxMsg.pgn & 0xFF);
            ISOBUS_DL_TxMsg.DATA[6] = (byte)((ISOBUS_ETpTxMsg.pgn & 0xFF00) >> 8);
            ISOBUS_DL_TxMsg.DATA[7] = (byte)((ISOBUS_ETpTxMsg.pgn & 0xFF0000) >> 16);
            ISOBUS_DL_TxMsg.LEN = 8;
        }
        #endregion

        #region Extended Transport Rx

        /// <summary>
        /// ETP receive state machine, advanced once per tick.
        /// </summary>
        void ISOBUS_ETpRxProcess()
        {
            byte abort_flag = FALSE;
            uint TpRxMsg_num_bytes_local = 0;
                                               //take actions based on the rx state.
            switch (ISOBUS_ETpRxSt)
            {
                case ISOBUS_TP_RXIDLE:
                    {
                        //nothing
                        break;
                    }
                case ISOBUS_TP_RTSBAMRECVD:
                    {
                        ISOBUS_ETpRxMsg.nxt_pckt_num = 1;
                        ISOBUS_ETpRxMsg.data_idx = 0;
                        ISOBUS_ETpSetRxState(ISOBUS_TP_SENDCTS);
                        break;
                    }
                case ISOBUS_TP_SENDCTS: //Send CTS
                    {
                        //if no more packets remain to be transferred, start timer 4
                        if (0 == ISOBUS_ETpRxMsg.pckts_remain)
                        {
                            if (0 == ISOBUS_ETpT4StartSt)
                            {
                                ISOBUS_ETpT4Cntr = M_TMR_GET1MS;
                                ISOBUS_ETpT4StartSt = 1;
                            }
                        }
                        //determine if this will require more than one CTS message
                        if (ISOBUS_ETp_RxPckts <= ISOBUS_ETpRxMsg.pckts_remain)
                        {
                            // more than one CTS message required
                            ISOBUS_ETpRxMsg.cts_count = (byte)ISOBUS_ETp_RxPckts;
                        }
                        else
                        {
                            // 1 CTS message is possible
                            ISOBUS_ETpRxMsg.cts_count = (byte)ISOBUS_ETpRxMsg.pckts_remain;
                        }

                        ISOBUS_ETpUpdateCTSBuf();

                        ISOBUS_DLink_SendMsg.Invoke(ISOBUS_DL_RxMsg);

                        //Activate the T2 timer only once, on the transition to receiving data

                        if (0 == ISOBUS_ETpT2StartSt)
                        {
                            ISOBUS_ETpT2Cntr = M_TMR_GET1MS;
                            ISOBUS_ETpT2StartSt = 1;
                        }

                        //wait for the DPO
                        ISOBUS_ETpSetRxState(ISOBUS_TP_RECVDPO);
                        break;
                    }
                case ISOBUS_TP_RECVDPO:
                    {
                        //check for T2 timeout, if T2 has timed out, abort
                        if (1 == ISOBUS_ETpT2StartSt)
                        {
                            if (ISOBUS_TP_T2TIMEOUT <= Tmr_CalcDiff1ms(ISOBUS_ETpT2Cntr))
                            {
                                // initiate the abort protocal
                                ISOBUS_ETpSetRxState(ISOBUS_TP_RXABORT);
                                // ETP receive aborts store and send ISOBUS_TpRxAbortRsn, not
                                // ISOBUS_ETpRxAbortRsn.
                                ISOBUS_TpRxAbortRsn = ISOBUS_TP_TIMEOUT;
                                ISOBUS_ETpT2StartSt = 0; //dont send more message because abort
                                abort_flag = TRUE;
                            }
                        }

                        // release when packets with packet_offset = nxt_pckt_num

                        if ((abort_flag == FALSE) && (ISOBUS_ETpRxMsg.packet_offset + 1) == ISOBUS_ETpRxMsg.nxt_pckt_num && (ISOBUS_ETpRxMsg.NoOfPackOff != 0))
                        {
                            ISOBUS_ETpSetRxState(ISOBUS_TP_RECVDATA);
                        }
                        else if (abort_flag == TRUE)
                        {
                            ISOBUS_ETpSetRxState(ISOBUS_TP_RXABORT);
                            ISOBUS_TpRxAbortRsn = ISOBUS_TP_SYSTEMRES;
                            ISOBUS_ETpT2StartSt = 0; //dont send more message because abort
                            abort_flag = TRUE;
                        }

                        break;

                    }
                case ISOBUS_TP_RECVDATA:
                    {
                        //check for T1 timeout, if T1 has timed out, abort
                        if (1 == ISOBUS_ETpT1StartSt)
                        {
                            if (ISOBUS_TP_T1TIMEOUT <= Tmr_CalcDiff1ms(ISOBUS_ETpT1Cntr))
                            {
                                ISOBUS_ETpSetRxState(ISOBUS_TP_RXABORT);
                                ISOBUS_TpRxAbortRsn = ISOBUS_TP_TIMEOUT;
                                ISOBUS_ETpT1StartSt = 0; //dont send more message because abort
                                abort_flag = TRUE;
                            }
                        }
                        // As in TP receive, a timeout on the same tick overrides a received
                        // packet.
                        if ((ISOBUS_ETpDataRecvd != FALSE) && (abort_flag == FALSE))
                        {
                            //take one of the packets received
                            ISOBUS_ETpDataRecvd--;
                            ISOBUS_ETpRxMsg.nxt_pckt_num++;
                            ISOBUS_ETpRxMsg.cts_count -= 1;
                            ISOBUS_ETpRxMsg.pckts_remain -= 1;
                            ISOBUS_ETpRxMsg.num_pckts_recvd += 1;
                            // The session completes when the received count reaches the total
                            // computed from the RTS size.
                            if (ISOBUS_ETpRxMsg.num_pckts == ISOBUS_ETpRxMsg.num_pckts_recvd)
                            {
                                //wait for the packets, change the Rx state to Txcomp
                                ISOBUS_ETpSetRxState(ISOBUS_TP_RXCOMP);
                                //update Timer 1
                                ISOBUS_ETpT1StartSt = 0;
                            }
                            //remaining cts or # pckts left to be send goes zero
                            else if ((0 == ISOBUS_ETpRxMsg.pckts_remain) || (0 == ISOBUS_ETpRxMsg.cts_count))
                            {
                                //send the next CTS
                                ISOBUS_ETpSetRxState(ISOBUS_TP_SENDCTS);
                                //update Timer 1
                                ISOBUS_ETpT1StartSt = 0;
                            }
                            else
                            {
                            }
                        }
                        break;
                    }
                // ETP has no BAM, so an EoMA is always sent here.
                case ISOBUS_TP_RXCOMP:
                    {

                        //don't send EOM if this is a BAM.
                        if (ISOBUS_TP_BAM_CONTROLBYTE != ISOBUS_ETpRxMsg.control_byte)
                        {
                            ISOBUS_ETpUpdateEOMAckBuf();
                            ISOBUS_DLink_SendMsg.Invoke(ISOBUS_DL_RxMsg);
                        }

                        //call the callback function to update the data to the user
                        TpRxMsg_num_bytes_local = ISOBUS_ETpRxMsg.num_bytes - ISOBUS_ETpRxMsg.num_bytesrecvd;
                        ISOBUS_TP_ReceiveMsg.Invoke(ISOBUS_ETpRxMsg.data_buffer, ISOBUS_ETpRxMsg.num_bytes, TpRxMsg_num_bytes_local);
                        ISOBUS_ETpRxInit();
                        break;
                    }
                case ISOBUS_TP_RXABORT:
                    {

                        ISOBUS_ETpUpdateRxAbortData(ISOBUS_TpRxAbortRsn);

                        ISOBUS_DLink_SendMsg.Invoke(ISOBUS_DL_RxMsg);

                        ISOBUS_ETpRxInit();
                        break;
                    }
                default:
                    { } break;
            }
        }

        /// <summary>
        /// Entry point for ETP CAN frames. It uses the same address filter as ISOBUS_TP_RxCallback.
        /// </summary>
        public void ISOBUS_ETP_RxCallback(ISOBUS_DLink_Msg rec_msg)
        {
            uint rec_pgn = 0;
            byte dest_addr;
            byte msg_type;
            //if it is PGN of the connection manager
            dest_addr = (byte)(rec_msg.Msg_ID >> 8 & 0xFF);
            rec_pgn = rec_msg.Msg_ID & 0x00FF0000;

            //When Message is addressed to either my name or a global message
            if (ISOBUS_SOURCE_ADDR == dest_addr || ISOBUS_TP_GLOBAL_DEST == dest_addr)
            {

                //If the PGN is TPCM
                if (ISOBUS_ETPCM_PGN == rec_pgn)
                {
                    //If the control byte is RTS
                    msg_type = rec_msg.DATA[0];
                    if (ISOBUS_ETPRTS == msg_type)
                    {
                        //update Rx from RTS info
                        ISOBUS_ETpUpdateRxRTS(rec_msg);
                    }
                    //If the control byte is CTS
                    else if (ISOBUS_ETPCTS == msg_type)
                    {
                        //update Rx TP.CM.CTS
                        ISOBUS_ETpUpdateRxCTS(rec_msg);
                    }
                    //If control byte is DPO
                    else if (ISOBUS_ETPDPO == msg_type)
                    {
                        //update Rx ETP.CM.DPO
                        ISOBUS_ETpUpdateDPO(rec_msg);
                    }
                    //If the control byte is EoMA
                    else if (ISOBUS_ETPEOMACK == msg_type)
                    {
                        //update Rx TP.CM.EOMA
                        ISOBUS_ETpUpdateRxEOMAck(rec_msg);
                    }
                    //If the control byte is Connection Abort
                    else if (ISOBUS_ETPABORT == msg_type)
                    {
                        //Change Tx/Rx state to IDLE
                        ISOBUS_ETpUpdateRxConnAbort(rec_msg);

                    }
                }
                //else if it is TPDT PGN
                else if (ISOBUS_ETPDT_PGN == rec_pgn)
                {
                    //updata Rx TP.DT
                    ISOBUS_ETpUpdateRxData(rec_msg);
                }
            }
            else
            {
                //dump the message
                return;
            }

        }

        //update Rx from RTS
        private void ISOBUS_ETpUpdateRxRTS(ISOBUS_DLink_Msg rec_msg)
        {
            uint rec_pgn = 0;
            byte rx_state;
            byte pgn_found;

            // parse message
            rec_pgn = (uint)(rec_msg.DATA[7] << 16);
            rec_pgn |= (uint)(rec_msg.DATA[6] << 8);
            rec_pgn |= rec_msg.DATA[5];

            if (TRUE == ISOBUS_TpFindRxPgn.Invoke(rec_pgn))
            {
                rx_state = ISOBUS_ETpGetRxState();
                if ((ISOBUS_TP_RXIDLE != rx_state) && (ISOBUS_ETpRxMsg.pgn == rec_pgn))
                {
                    //If our PGN is what is specified
                    ISOBUS_ETpRxInit();
                    pgn_found = TRUE;
                }
                else if ((ISOBUS_TP_RXIDLE != rx_state) && (ISOBUS_ETpRxMsg.pgn != rec_pgn))
                {
                    pgn_found = FALSE;
                }
                else if (ISOBUS_TP_RXIDLE == rx_state)
                {
                    pgn_found = TRUE;
                }
                else
                {
                    pgn_found = FALSE;
                }
                if (pgn_found == TRUE) //Should've been init already
                {

                    // Only bytes 1 to 3 of the size are read, so sizes are taken modulo 2^24.
                    ISOBUS_ETpRxMsg.num_bytes = ((uint)(rec_msg.DATA[3] << 16));
                    ISOBUS_ETpRxMsg.num_bytes |= ((uint)(rec_msg.DATA[2] << 8));
                    ISOBUS_ETpRxMsg.num_bytes |= rec_msg.DATA[1];
                    //ensure total num bytes remaining isn't too big for this state machine
                    if ((ISOBUS_ETpRxMsg.num_bytes >= ISOBUS_MAXNUMBYTES) && (ISOBUS_ETpRxMsg.num_bytes <= ISOBUS_ETP_RXBUFFERSIZE))
                    {
                        ISOBUS_ETpRxMsg.control_byte = rec_msg.DATA[0];

                        ISOBUS_ETpRxMsg.src_id = (byte)(rec_msg.Msg_ID & 0xFF);

                        // The mask keeps bits 8 to 23. After the shift, the byte cast leaves only
                        // the destination address.
                        ISOBUS_ETpRxMsg.dest_id = (byte)((rec_msg.Msg_ID & 0xFFFF00) >> 8);
                        ISOBUS_ETpRxMsg.num_pckts_recvd = 0;
                        ISOBUS_ETpRxMsg.num_bytesrecvd = 0;
                        ISOBUS_ETpRxMsg.pgn = rec_pgn;
                        /*Initialise Num of Packets to be Received and Remaining packet to be received */
                        ISOBUS_ETpRxMsg.num_pckts = ISOBUS_ETpRxMsg.num_bytes / 7;

                        if ((ISOBUS_ETpRxMsg.num_bytes % 7) > 0)
                            ISOBUS_ETpRxMsg.num_pckts++;
                        ISOBUS_ETpRxMsg.pckts_remain = ISOBUS_ETpRxMsg.num_pckts;
                        ISOBUS_ETpSetRxState(ISOBUS_TP_RTSBAMRECVD);
                    }
                    else
                    {
                        //do nothing because we dont have enough buffer
                    }
                }
            }
            else
            {
                return;
            }
        }
        //Update Rx from CTS
        private void ISOBUS_ETpUpdateRxCTS(ISOBUS_DLink_Msg rec_msg)
        {
            uint rec_pgn = 0;
            byte Src_ID;
            //parse message
            rec_pgn = (uint)(rec_msg.DATA[7] << 16);
            rec_pgn |= (uint)(rec_msg.DATA[6] << 8);
            rec_pgn |= rec_msg.DATA[5];
            Src_ID = (byte)(rec_msg.Msg_ID & 0xFF);

            //check for the pgn and state of the Tx connection.
            if ((rec_pgn == ISOBUS_ETpTxMsg.pgn) && (Src_ID == ISOBUS_ETpTxMsg.dest_id))
            {
                if ((ISOBUS_TP_CTSWAIT == ISOBUS_ETpGetTxState()) || (ISOBUS_TP_TXCOMP == ISOBUS_ETpGetTxState()))
                {
                    byte no_pac;
                    uint next_pac;

                    no_pac = rec_msg.DATA[1];

                    //if receiver want me to wait
                    if (0 == no_pac)
                    {
                        ISOBUS_ETpT4Cntr = M_TMR_GET1MS;
                        ISOBUS_ETpT4StartSt = 1; //Start counter
                    }
                    else //Ready to receive, so send data
                    {
                        ISOBUS_ETpT4StartSt = 0; //the hold is over, DeStartTimer T4
                        ISOBUS_ETpTxMsg.cts_count = no_pac;
                        ISOBUS_ETpTxMsg.pckts_remain = no_pac;
                        // The requested packet number is parsed but not used. The restart point
                        // comes from packet_offset instead.
                        next_pac = (uint)((rec_msg.DATA[4] << 16) | (rec_msg.DATA[3] << 8) | rec_msg.DATA[2]);

                        // Packets are numbered from 1 within each DPO window.
                        ISOBUS_ETpTxMsg.nxt_pckt_num = 1;
                        ISOBUS_ETpTxMsg.data_idx = ((ISOBUS_ETpTxMsg.nxt_pckt_num * 7u) - 7u + (ISOBUS_ETpTxMsg.packet_offset * 7u));
                        // The DPO sent next declares this many packets.
                        ISOBUS_ETpTxMsg.NoOfPackOff = no_pac;
                        //change the Tx state to CTS DPO. This state sends out a DPO packet. On Getting CTS we need to
                        //set the initial packet number appropriately based on the CTS .DATA
                        ISOBUS_ETpSetTxState(ISOBUS_TP_CTSRECVD);
                    }

                    //Stop timer 1, because we just received a CTS.
                    ISOBUS_ETpT1Cntr = 0;
                    ISOBUS_ETpT1StartSt = 0; //DeStartTimer T1
                }
                else //Ignore CTS when TxState is other than CTSWAIT or TXCOMP or TP_Idle
                {
                    if (ISOBUS_ETpGetTxState() != ISOBUS_TP_TXIDLE)
                    {
                        ISOBUS_ETpSetTxState(ISOBUS_TP_ABORT);
                        ISOBUS_ETpTxAbortRsn = ISOBUS_TP_NONEWCONN;
                    }
                }
            }
            else //Ignore CTS. CTS pgn <> Tx pgn
            {
            }
        }

        /// <summary>
        /// Handles the ETP EoMA. Any EoMA from the destination for our PGN ends the session,
        /// whatever the state.
        /// </summary>
        private void ISOBUS_ETpUpdateRxEOMAck(ISOBUS_DLink_Msg rec_msg)
        {
            uint rec_pgn = 0;
            uint totalMsgbySender = 0;
            byte Src_ID;

            //parse message
            rec_pgn = (uint)(rec_msg.DATA[7] << 16);
            rec_pgn |= (uint)(rec_msg.DATA[6] << 8);
            rec_pgn |= rec_msg.DATA[5];
            Src_ID = (byte)(rec_msg.Msg_ID & 0xFF);

            if ((rec_pgn == ISOBUS_ETpTxMsg.pgn) && (Src_ID == ISOBUS_ETpTxMsg.dest_id))
            {
                // The byte count reported by the receiver is read but not checked.
                totalMsgbySender = (uint)(rec_msg.DATA[4] << 24) | (uint)(rec_msg.DATA[3] << 16) | (uint)(rec_msg.DATA[2] << 8) | rec_msg.DATA[1];

                ISOBUS_ETpT3StartSt = 0;
                ISOBUS_ETpT3Cntr = M_TMR_GET1MS;
                ISOBUS_ETpSetTxState(ISOBUS_TP_TXACKREC);
            }
            else
            {
                ISOBUS_TP_Debug_EOMA_Count++;
            }
        }

        /// <summary>
        /// Handles an ETP abort for either direction. Transmit is checked first, as in TP.
        /// </summary>
        private void ISOBUS_ETpUpdateRxConnAbort(ISOBUS_DLink_Msg rec_msg)
        {
            uint rec_pgn = 0;
            byte Src_ID;
            byte Dest_ID;

            //parse message
            rec_pgn = (uint)(rec_msg.DATA[7] << 16);
            rec_pgn |= (uint)(rec_msg.DATA[6] << 8);
            rec_pgn |= rec_msg.DATA[5];

            Src_ID = (byte)(rec_msg.Msg_ID & 0xFF);
            Dest_ID = (byte)((rec_msg.Msg_ID & 0xFF00) >> 8);

            //terminate Tx connection if this is in response to Tx
            if ((rec_pgn == ISOBUS_ETpTxMsg.pgn) && (ISOBUS_TP_GLOBAL_DEST != ISOBUS_ETpTxMsg.dest_id) && (Src_ID == ISOBUS_ETpTxMsg.dest_id))
            {
                //we don't have to go to ABORT. we already have an abort message from receiver.
                ISOBUS_ETpTxInit();
            }
            //Terminate Rx connection if this is in response to Rx
            else if ((rec_pgn == ISOBUS_ETpRxMsg.pgn) && (Src_ID == ISOBUS_ETpRxMsg.src_id))
            {
                ISOBUS_ETpRxInit();
            }
        }


        //Update the info on Receiver side when DPO is received.

        private void ISOBUS_ETpUpdateDPO(ISOBUS_DLink_Msg rec_msg)
        {
            uint rec_pgn = 0;
            byte Src_ID;
            byte Dest_ID;

            /*This function updates Rx_Msg variables.. packet_offset, NoOfPackOff. */
            rec_pgn = (uint)(rec_msg.DATA[7] << 16);
            rec_pgn |= (uint)(rec_msg.DATA[6] << 8);
            rec_pgn |= rec_msg.DATA[5];

            Src_ID = (byte)(rec_msg.Msg_ID & 0xFF);
            Dest_ID = (byte)((rec_msg.Msg_ID & 0xFF00) >> 8);

            //Check that the Rx thinks its doing something with the DPO sender.
            if ((rec_pgn == ISOBUS_ETpRxMsg.pgn) && (ISOBUS_TP_GLOBAL_DEST != ISOBUS_ETpRxMsg.dest_id) && (Dest_ID == ISOBUS_ETpRxMsg.dest_id))
            {
                if (1 == ISOBUS_ETpT2StartSt)
                {
                    ISOBUS_ETpT2Cntr = 0; //Since we have received a DPO therefore the timer T2 need to be stopped as per the Rx state diagram
                    ISOBUS_ETpT2StartSt = 0; //Stop the timer
                }
                if (1 == ISOBUS_ETpT1StartSt)
                {
                    ISOBUS_ETpT1Cntr = 0;
                    ISOBUS_ETpT1StartSt = 0; //Stop the timer
                }

                // The offset is a 24-bit little-endian value in bytes 2 to 4.
                ISOBUS_ETpRxMsg.packet_offset = (uint)((rec_msg.DATA[4] << 16) | (rec_msg.DATA[3] << 8) | rec_msg.DATA[2]);

                ISOBUS_ETpRxMsg.NoOfPackOff = rec_msg.DATA[1];

            }
        }

        /// <summary>
        /// Handles one ETP.DT frame from the active sender of an open session. The receive buffer
        /// is allocated on the first data frame.
        /// </summary>
        private void ISOBUS_ETpUpdateRxData(ISOBUS_DLink_Msg rec_msg)
        {
            byte Src_ID;
            byte k;
            Src_ID = (byte)(rec_msg.Msg_ID & 0xFF);
            if ((Src_ID == ISOBUS_ETpRxMsg.src_id) && (ISOBUS_TP_RXIDLE != ISOBUS_ETpGetRxState()))
            {
                if (1 == ISOBUS_ETpT1StartSt)
                {
                    ISOBUS_ETpT1Cntr = 0;
                    ISOBUS_ETpT1StartSt = 0; //Stop the timer
                }

                // As in TP receive, all 7 bytes are stored before the sequence check.
                for (k = 1; k <= 7; k++)
                {
                    if (ISOBUS_ETpRxMsg.data_buffer == null)
                        ISOBUS_ETpRxMsg.data_buffer = new byte[ISOBUS_ETP_RXBUFFERSIZE];

                    ISOBUS_ETpRxMsg.data_buffer[ISOBUS_ETpRxMsg.data_idx] = rec_msg.DATA[k];
                    ISOBUS_ETpRxMsg.data_idx += 1;
                    if (ISOBUS_ETpRxMsg.data_idx >= ISOBUS_ETp_RxBufferSize)
                    {
                        ISOBUS_ETpRxMsg.data_idx = 0;
                    }
                }
                //packet numbers must be sequential, counting the packets not yet taken by a tick.
                if (rec_msg.DATA[0] + ISOBUS_ETpRxMsg.packet_offset == ISOBUS_ETpRxMsg.nxt_pckt_num + ISOBUS_ETpDataRecvd)
                {
                    ISOBUS_ETpT1Cntr = M_TMR_GET1MS;
                    ISOBUS_ETpT1StartSt = 1; //Start the timer
                    ISOBUS_ETpDataRecvd++;
                }
                else
                {
                    //Pkt no's Missed, Transition to the RXABORT State
                    ISOBUS_ETpSetRxState(ISOBUS_TP_RXABORT);
                    ISOBUS_ETpRxAbortRsn = ISOBUS_TP_SYSTEMRES;
                }
            }
        }


        /// <summary>
        /// Builds an ETP abort addressed to the Rx sender.
        /// </summary>
        private void ISOBUS_ETpUpdateRxAbortData(byte abort_reason)
        {
            uint TP_MSG_ID;

            TP_MSG_ID = 7 << 26; // set priority

            TP_MSG_ID = TP_MSG_ID | ISOBUS_ETPCM_PGN | (uint)ISOBUS_ETpRxMsg.src_id << 8 | ISOBUS_SOURCE_ADDR;
            ISOBUS_DL_RxMsg.Msg_ID = TP_MSG_ID;
            ISOBUS_DL_RxMsg.DATA[0] = ISOBUS_TP_RESERVEDBYTE;
            ISOBUS_DL_RxMsg.DATA[1] = abort_reason;
            ISOBUS_DL_RxMsg.DATA[2] = ISOBUS_TP_RESERVEDBYTE;
            ISOBUS_DL_RxMsg.DATA[3] = ISOBUS_TP_RESERVEDBYTE;
            ISOBUS_DL_RxMsg.DATA[4] = ISOBUS_TP_RESERVEDBYTE;
            ISOBUS_DL_RxMsg.DATA[5] = (byte)(ISOBUS_ETpRxMsg.pgn & 0xFF);
            ISOBUS_DL_RxMsg.DATA[6] = (byte)((ISOBUS_ETpRxMsg.pgn & 0xFF00) >> 8);
            ISOBUS_DL_RxMsg.DATA[7] = (byte)((ISOBUS_ETpRxMsg.pgn & 0xFF0000) >> 16);
            ISOBUS_DL_RxMsg.LEN = 8;
        }

        /// <summary>
        /// Builds an ETP CTS with the grant in byte 1 and the 24-bit next packet number in bytes 2
        /// to 4.
        /// </summary>
        private void ISOBUS_ETpUpdateCTSBuf()
        {
            uint TP_MSG_ID;

            TP_MSG_ID = 7 << 26; // set priority

            TP_MSG_ID = TP_MSG_ID | ISOBUS_ETPCM_PGN | (uint)ISOBUS_ETpRxMsg.src_id << 8 | ISOBUS_SOURCE_ADDR;
            ISOBUS_DL_RxMsg.Msg_ID = TP_MSG_ID;
            ISOBUS_DL_RxMsg.DATA[0] = ISOBUS_ETPCTS;
            ISOBUS_DL_RxMsg.DATA[1] = ISOBUS_ETpRxMsg.cts_count;

            ISOBUS_DL_RxMsg.DATA[2] = (byte)ISOBUS_ETpRxMsg.nxt_pckt_num;

            ISOBUS_DL_RxMsg.DATA[3] = (byte)(ISOBUS_ETpRxMsg.nxt_pckt_num >> 8);
            ISOBUS_DL_RxMsg.DATA[4] = (byte)(ISOBUS_ETpRxMsg.nxt_pckt_num >> 16);

            ISOBUS_DL_RxMsg.DATA[5] = (byte)(ISOBUS_ETpRxMsg.pgn & 0xFF);
            ISOBUS_DL_RxMsg.DATA[6] = (byte)((ISOBUS_ETpRxMsg.pgn & 0xFF00) >> 8);
            ISOBUS_DL_RxMsg.DATA[7] = (byte)((ISOBUS_ETpRxMsg.pgn & 0xFF0000) >> 16);
            ISOBUS_DL_RxMsg.LEN = 8;
        }

        /// <summary>
        /// Builds an ETP EoMA with the 32-bit announced size in bytes 1 to 4.
        /// </summary>
        private void ISOBUS_ETpUpdateEOMAckBuf()
        {
            uint TP_MSG_ID;

            TP_MSG_ID = 7 << 26; // set priority

            TP_MSG_ID = TP_MSG_ID | ISOBUS_ETPCM_PGN | (uint)ISOBUS_ETpRxMsg.src_id << 8 | ISOBUS_SOURCE_ADDR;
            ISOBUS_DL_RxMsg.Msg_ID = TP_MSG_ID;

            ISOBUS_DL_RxMsg.DATA[0] = ISOBUS_ETPEOMACK;
            ISOBUS_DL_RxMsg.DATA[1] = (byte)(ISOBUS_ETpRxMsg.num_bytes & 0xFF);
            ISOBUS_DL_RxMsg.DATA[2] = (byte)((ISOBUS_ETpRxMsg.num_bytes & 0xFF00) >> 8);
            ISOBUS_DL_RxMsg.DATA[3] = (byte)((ISOBUS_ETpRxMsg.num_bytes & 0xFF0000) >> 16);
            ISOBUS_DL_RxMsg.DATA[4] = (byte)((ISOBUS_ETpRxMsg.num_bytes & 0xFF000000) >> 24);
            ISOBUS_DL_RxMsg.DATA[5] = (byte)(ISOBUS_ETpRxMsg.pgn & 0xFF);
            ISOBUS_DL_RxMsg.DATA[6] = (byte)((ISOBUS_ETpRxMsg.pgn & 0xFF00) >> 8);
            ISOBUS_DL_RxMsg.DATA[7] = (byte)((ISOBUS_ETpRxMsg.pgn & 0xFF0000) >> 16);
            ISOBUS_DL_RxMsg.LEN = 8;
        }



        #endregion

        #region InteractiveExtendedFunctions
        /// <summary>
        /// Every PGN is accepted for ETP sending; the lookup always returns TRUE.
        /// </summary>
        private byte ISOBUS_ETpFindTxPgn(uint pgn)
        {
            /*! Function Search and determines if the PGNS are supported
                    * and returns the matching index of the queue to be used.\n
                    * Input_Var PGN\n
                    * Return_Var TRUE or FALSE along with index of the queue
                    *
                    * */
            return TRUE;
        }

        private byte ISOBUS_ETpGetTxState()
        {
            return ISOBUS_ETpTxSt;
        }
        private void ISOBUS_ETpSetTxState(byte value)
        {
            ISOBUS_ETpTxSt = value;
        }

        private byte ISOBUS_ETpGetRxState()
        {
            return ISOBUS_ETpRxSt;
        }
        private void ISOBUS_ETpSetRxState(byte value)
        {
            ISOBUS_ETpRxSt = value;
        }

        /// <summary>
        /// Reports the size of the ETP transmission and the bytes sent so far. It returns false
        /// while idle and leaves the refs unchanged.
        /// </summary>
        public bool ISOBUS_ETp_IsTxData(ref uint size, ref uint progress)
        {
            bool bRetVal = false;

            if (0 != ISOBUS_ETpTxSt)
            {
                size = ISOBUS_ETpTxMsg.num_bytes;
                // Progress is the data index, which a CTS can rewind, so it may move backwards
                // during a transfer.
                progress = ISOBUS_ETpTxMsg.data_idx;
                bRetVal = true;
            }

            return bRetVal;
        }

        private byte ISOBUS_ETp_GetTransferFinished()
        {
            byte bRetVal = FALSE;
            if (0 < ISOBUS_ETp_TransferFinished)
                bRetVal = 1;

            return bRetVal;
        }

        private void ISOBUS_ETp_ClearTransferFinished()
        {
            ISOBUS_ETp_TransferFinished = 0;
        }

        /// <summary>
        /// Returns 1 while either the TP or ETP transmit session is active. Receive sessions are
        /// not counted.
        /// </summary>
        public byte ISOBUS_TP_GetTxBusy()
        {
            byte tpetpBusy = 0;

            if (0 != ISOBUS_ETpGetTxState())
                tpetpBusy = 1;

            if (0 != ISOBUS_TpGetTxState())
                tpetpBusy = 1;

            return tpetpBusy;
        }
        #endregion
        /// <summary>
        /// Pacing counter for broadcast TP frames. It is shared by the CTSWAIT and TXDATA states.
        /// </summary>
        private ushort BAM_pacingCount = 0;
        //override functions for clock
        private uint M_TMR_GET1MS = 0;
        private uint Tmr_Get1ms()
        {
            return M_TMR_GET1MS;
        }
        /// <summary>
        /// Elapsed ticks since timerVal. Unsigned subtraction stays correct across one wraparound
        /// of the counter.
        /// </summary>
        private uint Tmr_CalcDiff1ms(uint timerVal)
        {
            return (M_TMR_GET1MS - timerVal);
        }
        private uint ErrorFifoFull = 0;
    }
}
