/*
 * Builds 29-bit extended CAN frames for an ISO 11783 / J1939 bus as PCAN-Basic messages. Each
 * method rebuilds the shared CANMsg field from scratch and returns it, so a later call replaces
 * what an earlier one stored.
 */
using Peak.Can.Basic;
using System;

namespace CalvoVia
{
    public class IsoCommands
    {
        /// <summary>
        /// Reassigned by every builder method, so it only holds the frame from the most recent
        /// call.
        /// </summary>
        TPCANMsg CANMsg;
        // message speichern


        #region ISO Messages
        public TPCANMsg SendAddressClaimReq()
        {
            return SendPGNReq(60928, 0xFF, 254);
        }

        public TPCANMsg SendPGNReq(UInt16 pgn, Byte da, Byte sa)
        {
            var ii = 0;
            CANMsg = new TPCANMsg();
            CANMsg.DATA = new byte[8];
            // Priority 6 and request PGN 0xEA00, with destination in bits 8–15 and source in bits
            // 0–7; da=0xFF, sa=254 gives 0x18EAFFFE.
            CANMsg.ID = 0x18EA0000 | (UInt32)da << 8 | sa;
            CANMsg.LEN = 3;
            CANMsg.MSGTYPE = TPCANMessageType.PCAN_MESSAGE_EXTENDED;
            // Requested PGN is written little-endian over three bytes; 60928 (0xEE00) becomes
            // 0x00, 0xEE, 0x00.
            CANMsg.DATA[ii++] = (byte)(pgn & 0xFF);
            CANMsg.DATA[ii++] = (byte)((pgn >> 8) & 0xFF);
            CANMsg.DATA[ii++] = 0;
            return CANMsg;
        }

        public TPCANMsg SendShow_VT_Number()
        {
            int MsgIndex = 0, Func;
            Func = 0xF9;

            CANMsg = new TPCANMsg();
            CANMsg.DATA = new byte[8];
            // The value in Func becomes the source-address byte, so the ID is 0x18E7FFF9 with
            // destination 0xFF.
            CANMsg.ID = 0x18E7FF00 | (uint)Func;
            CANMsg.LEN = 8;
            CANMsg.MSGTYPE = TPCANMessageType.PCAN_MESSAGE_EXTENDED;
            CANMsg.DATA[MsgIndex++] = 187;
            CANMsg.DATA[MsgIndex++] = 0xFF;
            CANMsg.DATA[MsgIndex++] = 0xFF;
            CANMsg.DATA[MsgIndex++] = 0xFF;
            CANMsg.DATA[MsgIndex++] = 0xFF;
            CANMsg.DATA[MsgIndex++] = 0xFF;
            CANMsg.DATA[MsgIndex++] = 0xFF;
            CANMsg.DATA[MsgIndex++] = 0xFF;
            return CANMsg;
        }

        public TPCANMsg Send_AuxN_AssignRemove(int objFunction, int objInput, Byte da, Byte sa)
        {
            var ii = 0;
            CANMsg = new TPCANMsg();
            CANMsg.DATA = new byte[8];
            // Uses the same destination and source layout as SendPGNReq.
            CANMsg.ID = 0x18EA0000 | (UInt32)da << 8 | sa;
            CANMsg.LEN = 3;
            CANMsg.MSGTYPE = TPCANMessageType.PCAN_MESSAGE_EXTENDED;
            CANMsg.DATA[ii++] = 0x24;

            return CANMsg;
        }
        #endregion

    }
}
