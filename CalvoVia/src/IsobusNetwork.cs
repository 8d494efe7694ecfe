/*
 * Tracks the control functions on an ISOBUS network from received CAN frames. ParseNewMsg routes
 * each frame by its PF byte to network-management, transport-protocol or application handlers.
 * Address claims are gathered into a pending list, and Task, called repeatedly, counts down a
 * timer after the last claim and then replaces ControlFunctionList with that list sorted. Task
 * also drives each control function's own Task. The Send_ helpers build frames and return them for
 * the caller to send.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CalvoVia
{
    public class IsobusNetwork
    {

        public List<ControlFunction> ControlFunctionList;
        public uint TimerCount = 0;
        /// <summary>
        /// 0 means idle. Each received claim sets it to 1000, and Task counts it down to 1, commits
        /// the pending list and resets it to 0.
        /// </summary>
        public uint TimerAddressClaim = 0;

        CanMsg ISOBUS_NMReceive_Buffer;
        IsobusTP DiagnosticTP;
        /// <summary>
        /// Holds the claims seen since the last global request for address claim, separate from the
        /// active ControlFunctionList.
        /// </summary>
        List<ControlFunction> AC_ControlFunctionList;

        public delegate void CanSendDelegate(CanMsg msg);
        public CanSendDelegate CAN_Send;
        public delegate void TerminalCF_Delegate(ControlFunction cf);
        public TerminalCF_Delegate TerminalCF;
        public bool ReadTaskInProgress;
        public byte DebugSA;
       

        public IsobusNetwork(CanSendDelegate canSend, TerminalCF_Delegate terminal)
        {
           
            ControlFunctionList = new List<ControlFunction>();
            AC_ControlFunctionList = new List<ControlFunction>();

            CAN_Send = canSend;
            TerminalCF = terminal;

            // DebugSA must be set before its value is copied into Diag_Config.SourceAddress below.
            DebugSA = 248;

            //Diagnostic TP
            DiagnosticTP = new IsobusTP();
            IsobusTP.ISOBUS_TP_Config Diag_Config= new IsobusTP.ISOBUS_TP_Config();
            Diag_Config.ReceiveMsg = DiagTp_RxMsg;
            Diag_Config.SendMsg = DiagTP_TxMsg;
            Diag_Config.TestTxFifoFree = DiagTP_TestTxFifoFree;
            Diag_Config.TpFindRxPgn = DiagTP_TpFindRxPgn;
            Diag_Config.SourceAddress = DebugSA;
            DiagnosticTP.ISOBUS_TpInit(Diag_Config);

            ReadTaskInProgress = false;
        }

        /// <summary>
        /// Returns 1 for every PGN and ignores its argument.
        /// </summary>
        private byte DiagTP_TpFindRxPgn(uint pgn)
        {
            return 1;
        }

        private byte DiagTP_TestTxFifoFree()
        {
            return 1;
        }

        private void DiagTP_TxMsg(IsobusTP.ISOBUS_DLink_Msg msg)
        {
        }

        private void DiagTp_RxMsg(byte[] data, uint total_numbytes, uint bytes_recvd)
        {
        }

        public System.Windows.Forms.Control[] GetCFControls()
        {
            // The array follows the current order of ControlFunctionList, which is sorted by
            // source address after each commit.
            Control[] controlList = new Control[ControlFunctionList.Count];
            for(int i=0; i <ControlFunctionList.Count; i++)
            {
                controlList[i]=ControlFunctionList[i].GetControl();
            }

            return controlList;
        }

        public void UpdateCFControls()
        {
            for (int i = 0; i < ControlFunctionList.Count; i++)
            {
                ControlFunctionList[i].UpdateNAME();
            }
        }

        public void ParseNewMsg(CanMsg msg)
        {
            

            // A request (PF 234) is handled only when Data[1], the middle byte of the requested
            // PGN, is 238, which makes it a request for address claim. Any PF not listed here
            // falls through to the application handler.
            switch (  msg.PF)
          {                 

             case 234:	/* Request */
               if (msg.Data[1] == 238)
               {
                   ISOBUS_NM_RxCallback( msg);
               }
                break;
           
             case 236:  /* Data Transfer */
			     ISOBUS_TP_RxCallback(msg);
                break;
           
            case 235: /* Acknoledgement */
			   ISOBUS_TP_RxCallback( msg);
                break;
            
		
            case 200: /* Extended TP CM */
			  ISOBUS_ETP_RxCallback(msg);
                break;
            
		
            case 199: /* Extended TP DT */
			    ISOBUS_ETP_RxCallback(msg);
                break;

		
             case 238: /* Address Claim */
                   ISOBUS_NM_RxCallback( msg);
                break;
		/* TC CALLBACKS */

            case 203: /* Response / WorkSet Master */
			    ISOBUS_TCRxDLinkCallBack(msg);
                break;
           

            case 230: /* Response to Client  / VT to Control*/
			    ISOBUS_VT_RxDLinkCallBack(msg);
                break;
           

            case 231: /*Response to Aux Client / Aux to Control 185-1*/
			    ISOBUS_VT_AuxRxCallBack(msg);
                break;
            

		

            case 171: /* Response Fs to Control */
			    ISOBUS_FsDLinkCallBack(msg);
                break;


            default:
                    ISOBUS_APP_DLRxCallback(msg);
               	break;

          }
        }

        private void ISOBUS_APP_DLRxCallback(CanMsg msg)
        {
            // A control function whose SA equals both the frame's SA and its DA receives the frame
            // twice.
            if ((msg.PF == IsoD.PF_PROPA) || (msg.PF == 255)) //PDU2
            {
                foreach (ControlFunction cf in ControlFunctionList)
                {
                    if (cf.SA == msg.SA) cf.APP_DLRxCallback(msg);
                    if (cf.SA == msg.DA) cf.APP_DLRxCallback(msg);
                    
                }
            }
           
        }

        private void ISOBUS_FsDLinkCallBack(CanMsg msg)
        {
        }

        private void ISOBUS_VT_AuxRxCallBack(CanMsg msg)
        {
        }

        private void ISOBUS_VT_RxDLinkCallBack(CanMsg msg)
        {
        }

        private void ISOBUS_TCRxDLinkCallBack(CanMsg msg)
        {
        }

        private void ISOBUS_ETP_RxCallback(CanMsg msg)
        {
            // DATA shares the Data array of the incoming frame rather than copying it. The
            // diagnostic TP sees every frame first, and then only control functions whose SA
            // equals the sender's get it.
            IsobusTP.ISOBUS_DLink_Msg msg_new =new IsobusTP.ISOBUS_DLink_Msg();
            msg_new.Msg_ID =msg.Id;
            msg_new.LEN =(byte) msg.Len;
            msg_new.DATA = msg.Data;
            DiagnosticTP.ISOBUS_ETP_RxCallback(msg_new);
        

            foreach (ControlFunction cf in ControlFunctionList)
            {
                if (cf.SA == msg.SA) cf.ETP_RxCallback(msg_new);
            }

        }

        private void ISOBUS_TP_RxCallback(CanMsg msg)
        {
            IsobusTP.ISOBUS_DLink_Msg msg_new = new IsobusTP.ISOBUS_DLink_Msg();
            msg_new.Msg_ID = msg.Id;
            msg_new.LEN = (byte)msg.Len;
            msg_new.DATA = msg.Data;
            DiagnosticTP.ISOBUS_TP_RxCallback(msg_new);

            foreach (ControlFunction cf in ControlFunctionList)
            {
                if (cf.SA == msg.SA) cf.TP_RxCallback(msg_new);
            }
        }

        private void ISOBUS_NM_RxCallback(CanMsg msg)
        {
            // The frame is kept in a field because ISOBUS_iNM_AddrClaim_ReceiveHandling reads it
            // from there.
            ISOBUS_NMReceive_Buffer = msg;

            if (0xEA == ISOBUS_NMReceive_Buffer.PF) /* Request */
            {
                // Only a request sent to the global address 255 starts a new claim round by
                // emptying the pending list. A request to a single address leaves it as it is.
                if ((ISOBUS_NMReceive_Buffer.Data[1] == 238) && (ISOBUS_NMReceive_Buffer.DA == 255)) /*global address claim request;*/
                {
                    AC_ControlFunctionList.Clear();
                }

            }
            else if (0xEE == ISOBUS_NMReceive_Buffer.PF) /* Address Claim */
            {
                if (254 != ISOBUS_NMReceive_Buffer.SA) /* don't accept address claims from the null address. */
                {
                    ISOBUS_iNM_AddrClaim_ReceiveHandling();
                }
            }
           
        }
        private void ISOBUS_iNM_AddressClaimReq() /* only performed on stations, that have a valid CF address */
        {
        }

        private void ISOBUS_iNM_AddrClaim_ReceiveHandling()
        {
            // Every claim restarts the countdown, so the commit in Task waits until claims stop
            // arriving.
            TimerAddressClaim =1000;

            if (AC_ControlFunctionList == null) AC_ControlFunctionList = new List<ControlFunction>();

            // A NAME already in the active list keeps its existing ControlFunction object and only
            // takes the newly claimed SA.
            foreach (ControlFunction cf in ControlFunctionList)
            {
                //check if NAM exist
                bool sameNAM = true;

                // The loop exits at the first differing byte, so sameNAM stays true only when all 8
                // bytes are equal.
                for (int i = 0; i < 8; i++)
                {
                    if (cf.NAME[i] != ISOBUS_NMReceive_Buffer.Data[i])
                    {
                        sameNAM = false;
                        break;
                    }
                }

                if (sameNAM == true)
                {
                    cf.SA = ISOBUS_NMReceive_Buffer.SA;
                    // A device that claims again before the next global request is listed once.
                    if (!AC_ControlFunctionList.Contains(cf)) AC_ControlFunctionList.Add(cf);
					return;
                }

            }

            // An unknown NAME becomes a new ControlFunction with the claimed SA. It joins the
            // active list only when Task commits.
            AC_ControlFunctionList.Add(new ControlFunction(ISOBUS_NMReceive_Buffer.Data, ISOBUS_NMReceive_Buffer.SA,this));
        }
      

        public bool Task()
        {
             // True only on the single call that commits the claimed list.
             bool stackinitdone = false;

            // The control functions are ticked before any commit, so on the committing call the
            // old list still gets this tick.
            foreach (ControlFunction cf in ControlFunctionList)
            {
                cf.Task();
            }


            TimerCount++;
            // Starting from 1000, the value reaches 1 on the 999th call after the last claim, and
            // the commit happens in that same call.
            if (TimerAddressClaim > 1) TimerAddressClaim--;

            if (TimerAddressClaim == 1)
            {
                AC_ControlFunctionList.Sort(ControlFunction.CompareBySourceAddress);
                // The copy keeps the active list separate, so a later Clear of the pending list
                // does not empty it. Control functions that did not claim in this round drop out.
                this.ControlFunctionList = new List<ControlFunction>(AC_ControlFunctionList);
                stackinitdone = true;
                TimerAddressClaim = 0;
            }

            return stackinitdone;
        }

        public CanMsg Send_PropA_DDTerminal(byte sa, byte da, byte [] s, int len, byte tan)
        {
            // The two header bytes plus at most 6 payload bytes fill the 8-byte frame. For
            // example, len 10 becomes 6 and Len becomes 8. s must hold at least len bytes.
            if (len > 6) len = 6;

            CanMsg msg = new CanMsg();
            // The DA argument is written to the middle identifier byte and SA to the low byte.
            msg.Id = 0x18EF0000 | ( ((uint)da)<<8) |(uint) sa;
            // Len counts the two header bytes, so len 3 gives 5, and the unused Data bytes stay 0
            // from the constructor.
            msg.Len = (byte) (len + 2);

            msg.Data[0] = 249;
            msg.Data[1] = tan;
            
           for (int i=0; i <len; i++)
                msg.Data[2+i] = s[i];

            return msg;
        }

        public CanMsg Send_PropA_DDFwUpdate(byte sa, byte da)
        {
            CanMsg msg = new CanMsg();
            msg.Id = 0x18EF0000 | (((uint)da) << 8) | (uint)sa;
            msg.Len = 8;

            msg.Data[0] = 250;
            
            // The seven bytes after the first are padded with 0xFF.
            for (int i = 1; i < 8; i++)
                msg.Data[i] = 0xFF;

            return msg;
        }

        public CanMsg Send_AddressClaim( byte[] NAME, byte sa, byte da)
        {
            CanMsg msg = new CanMsg();
            // PF 0xEE is below 240, so once the frame is parsed, da ends up in DA.
            msg.Id = 0x18EE0000 | (((uint)da) << 8) | (uint)sa;
            msg.Len = 8;

            // The address claim (PGN 0xEE00) carries the whole 8-byte NAME. NAME must hold at
            // least 8 bytes.
            for (int i = 0; i < 8; i++)
                msg.Data[i] = NAME[i];

            return msg;
        }

    }
}
