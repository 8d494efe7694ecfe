using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CalvoVia
{
    // J1939/ISOBUS ECU State
    // Holds the state of a single ISOBUS ECU
    // Mostly parsed information.
    // There is also DiagTp interface for DD ECUs
    public class ControlFunction
    {
        public byte SA;

        private byte[] name;

        public uint AddressCapable;    
        public uint IndustryGroup;
        public uint DeviceClass;        
        public uint DeviceClassInstance;        
        public uint Function;        
        public uint FunctionInstance;        
        public uint EcuInstance;        
        public uint Manufacturer;        
        public uint Ident;

        public string SA_DecText;
        public string SA_HexText;

        public string IndustryGroupText;
        public string DeviceClassText;
        public string FunctionText;
        public string ManufacturerText;
        public string NameHexText;
        public string CompactName;

        public DD_Ecu ddEcu;


    UC_ControlFunction myControl;
        IsobusTP myTP;
        IsobusTP.ISOBUS_TP_Config tpConfig;

        private UInt32 LastTP_Pgn;
        public string ProductInfo;
        public string EcuInfo;
        public string EcuSwInfo;


        private byte TanRx;

        public IsobusNetwork networkInfo;

        public int TanRxErrors;

        public uint ETP_Size = 0;
        public uint ETP_Progress = 0;
        private uint oldProgress = 0xFFFFFFFF;
        private bool firstTime = true;

        int FirmwareUpdateState;
        int FirmwareUpdateLen;
        int FirmwareUpdateTimer;
        byte FirmwareUpdateSender;
        byte[] FirmwareUpdateData;

        
        VirtualUartStream virtualUartStream;

        public byte[] NAME
        {
            get { return name; }
            set
            {
                name = value;
                // Decode the name
                AddressCapable = (uint)((name[7] & 0x80) >> 7);
                IndustryGroup = (uint)((name[7] & 0x70) >> 4);
                DeviceClassInstance = (uint)(name[7] & 0x0F);

                // Device class is the top 7 bits of byte 6; bit 0 is not used here.
                DeviceClass = ((uint)name[6]) >> 1;
                Function = (uint)(name[5]);
                FunctionInstance = (uint)((name[4] & 0xF8) >> 3);
                EcuInstance = (uint)(name[4] & 0x07);
                // Manufacturer is 11 bits: the top 3 bits of byte 2 sit below all 8 bits of byte
                // 3, then the whole value is shifted down by 5. Example: byte2=0x40, byte3=0x01
                // gives (0x40|0x100)>>5 = 0x140>>5 = 10.
                Manufacturer = (uint)(((name[2] & 0xE0) | ((uint)name[3] << 8)) >> 5);
                // Identity number is 21 bits: bytes 0 and 1 in full plus the low 5 bits of byte 2,
                // whose top 3 bits belong to Manufacturer.
                Ident = (uint)((uint)name[0] | ((uint)name[1] << 8) | ((name[2] & 0x1F) << 16));

                IndustryGroupText = IsoD.GetIndustryName(IndustryGroup);
                FunctionText = IsoD.GetFunctionName(IndustryGroup, DeviceClass, Function);
                DeviceClassText = IsoD.GetDeviceClassName(IndustryGroup, DeviceClass);


                StringBuilder builder = new StringBuilder();
                for (int i=0; i < 8;i++)
                {                    
                    builder.Append(name[i].ToString("X2") + " ");                    
                }

                NameHexText = builder.ToString();


                // SA must be assigned before NAME, because the text fields built here read it; the
                // constructor sets SA first for this reason.
                SA_DecText = SA.ToString();
                SA_HexText = SA.ToString("X2");

                ManufacturerText = IsoD.GetManufacturerName(Manufacturer);


                CompactName = SA_DecText + " - " + ManufacturerText + " - " + DeviceClassText;

                // Does nothing until a control has been created by GetControl, so the setter is
                // safe to call from the constructor.
                UpdateNAME();
            }
        }

        public ControlFunction(byte[] name, byte sourceAddress, IsobusNetwork _networkInfo)
        {            
            //Initialize Values;
            SA = sourceAddress;
            // Decoding NAME fills Manufacturer, which IsRealManufDigiDevice below depends on.
            NAME = name;

            networkInfo = _networkInfo;


            myTP = new IsobusTP();

            tpConfig = new IsobusTP.ISOBUS_TP_Config();
            tpConfig.ReceiveMsg = new IsobusTP.ISOBUS_TP_ReceiveMsg_Delegate(DiagTp_RxMsg);
            tpConfig.SendMsg = new IsobusTP.ISOBUS_DLink_SendMsg_Delegate(DiagTP_TxMsg);
            tpConfig.TestTxFifoFree = new IsobusTP.ISOBUS_DLink_TestTxFifoFree_Delegate(DiagTP_TestTxFifoFree);
            tpConfig.TpFindRxPgn = new IsobusTP.ISOBUS_TpFindRxPgn_Delegate(DiagTP_TpFindRxPgn);
            // TP replies to this ECU are sent from 0xF9 until a firmware update changes the source
            // address.
            tpConfig.SourceAddress = 0xF9;


            myTP.ISOBUS_TpInit(tpConfig);

            TanRx = 0;
            ETP_Size = 0;
            ETP_Progress = 0;
            oldProgress = 0;

            FirmwareUpdateState = 0;

            //Outgoing data for virtual component
            //Create a stream to send data to the module that emulates a physical serial interface
            //Data written to this stream is encoded into DIAG PGNs and sent to the module
            virtualUartStream = new VirtualUartStream(this);

            // Only the listed manufacturers get a DD_Ecu; for other devices ddEcu stays null.
            if(IsRealManufDigiDevice())
                TestEcu();
            
        }

        

        public void UpdateNAME()
        {


            if (myControl != null)
                myControl.UpdateNAME();

        }

        public Control GetControl()
        {
            if (myControl == null)
                myControl = new UC_ControlFunction(this);

            return myControl;
        }

        // Start Download of new firmware image to the ECU
        public void FirmwareUpdate(String fileName, byte sa)
        {
            // Load File into memory for updating
            // Open file stream
            System.IO.FileInfo fi = new System.IO.FileInfo(fileName);
            FirmwareUpdateLen = (int)fi.Length;
            FirmwareUpdateData = new byte[FirmwareUpdateLen];
            System.IO.FileStream fs =  fi.OpenRead();
            // A single Read call is relied on to fill the buffer; its return count is not checked.
            fs.Read(FirmwareUpdateData, 0, FirmwareUpdateLen);
            fs.Close();

            // Start firmware process
            FirmwareUpdateSender = sa;
            FirmwareUpdateState = 1;

            // Temporarily change the TP Source Address to the designated SA of the firmware update manager.
            tpConfig.SourceAddress = FirmwareUpdateSender;
            myTP.ISOBUS_TpInit(tpConfig);
        }

        // Is module busy with firmware update
        public Boolean FirmwareUpdate_IsInProgress()
        {
            return FirmwareUpdateState != 0;
        }

        public Stream GetStream()
        {
            return virtualUartStream;
        }

        // Called at regular intervals when stuff needs to happen in the background.
        public void Task()
        {            
            // Make isobus TP task work.
            myTP.ISOBUS_TpProcess();

            // Make Progress Bar work
            if (myControl != null)
            {                
                if (myTP.ISOBUS_ETp_IsTxData(ref ETP_Size, ref ETP_Progress))
                {
                    
                    // The progress bar is refreshed only after more than 1000 new bytes, or on the
                    // final byte, so each TP step does not redraw the control.
                    if ((ETP_Progress > (oldProgress + 1000)) || (ETP_Progress == ETP_Size))
                    {                        
                        oldProgress = ETP_Progress;
                        myControl.UpdateProgress((int)ETP_Size, (int)ETP_Progress);
                    }
                    // Rearmed so that the bar and the progress are reset to zero once, on the
                    // first idle tick after a transfer.
                    firstTime = true;
                }
                else
                {
                    if(firstTime)
                    {
                        oldProgress = 0;
                        myControl.UpdateProgress((int)ETP_Size, 0);
                        firstTime = false;
                    }
                        
                }
            }
                
            // Make Firmware Update work.
            if (IsRealManufDigiDevice())
            {
            // Firmware update state machine, advanced one step per Task call. 1 sends the
            // proprietary update request, 2 waits, 3 starts the ETP transfer, 4 waits for TP
            // transmit to stop, 5 waits again before going back to idle. The timers count Task
            // calls, not milliseconds.
            switch (FirmwareUpdateState)
            {
                case 0:
                    FirmwareUpdateTimer = 0;
                    break;

                case 1:
                    CanMsg propA = networkInfo.Send_PropA_DDFwUpdate(FirmwareUpdateSender, SA);
                    networkInfo.CAN_Send.Invoke(propA);

                    FirmwareUpdateTimer = 0;
                    FirmwareUpdateState = 2;
                    break;

                case 2:
                    // If the ECU does not answer with command 0xFB within 30000 ticks, the
                    // download starts anyway.
                    if (++FirmwareUpdateTimer > 30000)
                    {
                        FirmwareUpdateState = 3;
                    }
                    break;

                case 3:
                    // Begin sending the START DLOAD ETP message;
                    SendETP(61184, FirmwareUpdateData, (uint)FirmwareUpdateLen);
                    FirmwareUpdateState = 4;
                    break;

                case 4:
                    // Detect if ETP Tx Busy Has Stopped
                    if (myTP.ISOBUS_TP_GetTxBusy() == 0)
                    {
                        // The timer still holds the count from state 2, so this delay can be
                        // shorter than 10000 ticks.
                        if (++FirmwareUpdateTimer > 10000)
                        {
                            FirmwareUpdateState = 5;
                            FirmwareUpdateTimer = 0;
                        }
                    }

                    break;

                case 5:
                    if (++FirmwareUpdateTimer > 10000)
                    {
                        FirmwareUpdateState = 0;
                        // The TP replies go back to 0xF9, the address used before the update.
                        tpConfig.SourceAddress = 0xF9;
                        myTP.ISOBUS_TpInit(tpConfig);
                    }
                    break;

            }
            }
        }

        public Boolean IsRealManufDigiDevice()
        {
            Boolean mfgReturn = false;
            // Manufacturer codes that turn on the DD-specific handling: firmware update, tunnelled
            // UART and the weight and I/O decoding.
            if (Manufacturer == 842)
                mfgReturn = true;

            if (Manufacturer == 756)
                mfgReturn = true;

            if (Manufacturer == 1189)
                mfgReturn = true;
            return mfgReturn;
        }

        //Called to send a message via transport protocol to this ECU
        public void SendETP(UInt32 pgn, byte[] data, uint len)
        {
            myTP.ISOBUS_TP_SendMsg(pgn, SA, data, len);
        }

        //Called to send BAM message        
        public void SendBAM(UInt32 pgn, byte[] data, uint len)
        {
            // Destination 255 is the global address, so the TP layer sends this as a broadcast.
            myTP.ISOBUS_TP_SendMsg(pgn, 255, data, len);
        }

        // Called by the TP Engine to learn about the pending RX message
        private byte DiagTP_TpFindRxPgn(uint pgn)
        {
            //Asked by ISOBUS_TP Layer to associate a connection with our singletons pgn
            LastTP_Pgn = pgn;

            return 1;  //We are always ready for a TP message            
        }

        private byte DiagTP_TestTxFifoFree()
        {
            //Test if can stack is free to send message
            return 1;
        }

        private void DiagTP_TxMsg(IsobusTP.ISOBUS_DLink_Msg msg)
        {
            CanMsg tpMsg = new CanMsg();
            tpMsg.Id = msg.Msg_ID;
            tpMsg.Len = msg.LEN;
            // Copies only LEN bytes; any remaining bytes of the CanMsg keep their defaults.
            for(int i=0; i < msg.LEN; i++)
            {
                tpMsg.Data[i] = msg.DATA[i];
            }

            networkInfo.CAN_Send.Invoke(tpMsg);
        }

        private void DiagTp_RxMsg(byte[] data, uint total_numbytes, uint bytes_recvd)
        {
            //A complete TP_CM/DT has been received.

            switch (LastTP_Pgn)
            {
                case 64965: // ECU Identification
                    // The payload is decoded with the system default code page, not a fixed
                    // encoding.
                    EcuInfo = Encoding.Default.GetString(data, 0, (int)total_numbytes);                    
                    break;

                case IsoD.PGN_ECU_SW:  // 65242                    
                    EcuSwInfo = Encoding.Default.GetString(data, 0, (int)total_numbytes);
                    break;

                case IsoD.PGN_PRODUCT_IDENT: //64653                    
                    ProductInfo = Encoding.Default.GetString(data, 0, (int)total_numbytes);                    
                    break;
            }
            


        }
        internal void ETP_RxCallback(IsobusTP.ISOBUS_DLink_Msg dlMsg)
        {
            myTP.ISOBUS_ETP_RxCallback(dlMsg);
        }

        internal void TP_RxCallback(IsobusTP.ISOBUS_DLink_Msg dlMsg)
        {
            myTP.ISOBUS_TP_RxCallback(dlMsg);

        }
        


        /* DD-ISOBUS */
        internal void APP_DLRxCallback(CanMsg msg)
        {
            if (IsRealManufDigiDevice())
            {
                // Make Sure this message was addressed to this device, or is global
                if ((msg.DA == SA) || (msg.SA == SA) || (msg.DA == 255))
                {
                    // Process DiagMwIO message
                    if (msg.PF == IsoD.PF_PROPA)
                    {                        
                        switch(msg.Data[0])
                        {
                            case 0xF8: // UART-OVER CAN Diagnostic Message                                                                      
                                // Each UART frame carries a sequence byte in Data[1]. It is
                                // expected to be the previous one plus one, wrapping at 255. Any
                                // gap counts as an error, and the count then resyncs to the
                                // received value.
                                TanRx++;
                                if (TanRx != msg.Data[1])
                                    TanRxErrors++;
                                TanRx = msg.Data[1];
                                for (int i = 2; i < msg.Len; i++)
                                {
                                    byte c = msg.Data[i];
                                    // A zero data byte is passed to the stream as 255.
                                    if (c == 0) c = 255;                                    
                                    virtualUartStream.Push(c);
                                }
                                break;

                            case 0xF9: // XCP-Over CAN Diagnostic Message
                                break;

                            case 0xFB://Start Firmware Image Update                            
                                // The ECU accepts the update request, so the 30000-tick wait in
                                // state 2 is skipped; at any other time the answer is ignored.
                                if (FirmwareUpdateState == 2) FirmwareUpdateState = 3;
                                break;

                        }
                    }
                } // check addresses

            //Check source address to ensure this is from ECU in question
            if(msg.SA == SA)
            { 
            //Process all physical and global PDU1 Messages
            if(msg.PF == IsoD.PF_PROPA)
            {
                // Makes sure ddEcu exists before it is used for parsing.
                TestEcu();

                switch (msg.Data[0])
                {
                    case 254://SW Ident
                        ddEcu.ParseSwCanMsg(msg);
                        break;
                }
            }           
            else if(msg.PF == 255)
            {
                TestEcu();

                switch (msg.PS)
                {                    
                    //SpkWw Sensor State
                    case 2:  //Weight
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                        ddEcu.ParseWeightCanMsg(msg);
                        break;
                    //AgCpuMw Sensor State
                    case 64: // ...+1+2+3+4+5+6
                    case 65:
                    case 66:
                    case 67:
                    case 68:
                    case 69:
                    case 70:
                    case 160: // Command acknowledge
                        ddEcu.ParseMwIOCanMsg(msg);
                        break;

                }
                    
                } //End Pdu2
            } //End Source Address Checking
            } //IsRealManufDigiDevice
        }

        private void TestEcu()
        {
            if (ddEcu == null)
            { 
                // Create ECU
                ddEcu = new DD_Ecu();
            }
        }
        public Boolean DDCan_SwIdentRequest()
        {
            CanMsg sendFrame = new CanMsg();

            // Priority 7 proprietary A frame to this ECU, sent from the network's debug address;
            // unused bytes are padded with 0xFF.
            sendFrame.EncodeID(7, IsoD.PF_PROPA, SA, networkInfo.DebugSA);
            sendFrame.Len = 8;
            sendFrame.Data[0] = 253;
            //Send via CAN!
            sendFrame.Data[1] = 0xFF;
            sendFrame.Data[2] = 0xFF;
            sendFrame.Data[3] = 0xFF;
            sendFrame.Data[4] = 0xFF;
            sendFrame.Data[5] = 0xFF;
            sendFrame.Data[6] = 0xFF;
            sendFrame.Data[7] = 0xFF;
            networkInfo.CAN_Send.Invoke(sendFrame);

            

            return true;
        }

        public Boolean J1939_CommandAddress(byte newSA)
        {
            // Commanded Address payload: the 8-byte NAME followed by the new address. At 9 bytes
            // it exceeds one frame, so it is sent by BAM.
            byte[] data = new byte[9];

            data[0] = NAME[0];
            data[1] = NAME[1];
            data[2] = NAME[2];
            data[3] = NAME[3];
            data[4] = NAME[4];
            data[5] = NAME[5];
            data[6] = NAME[6];
            data[7] = NAME[7];
            data[8] = newSA;

            SendBAM(IsoD.PGN_TS101112_CMD_ADDRESS, data, 9); // 65240

            return true;
        }

        public Boolean DDCan_MwIO_SetDiagnostic(byte ioNum, byte cmd, UInt16 minTime, UInt16 maxTime)
        {
            
            CanMsg sendFrame = new CanMsg();

            sendFrame.EncodeID(7, IsoD.PF_PROPA, SA, networkInfo.DebugSA);
            sendFrame.Len = 8;
            sendFrame.Data[0] = 242;
            //Send via CAN!
            sendFrame.Data[1] = ioNum;
            sendFrame.Data[2] = cmd;
            // The times are written little-endian, low byte first.
            sendFrame.Data[3] = (byte)(minTime & 0xFF);
            sendFrame.Data[4] = (byte)((minTime & 0xFF00) >> 8);
            sendFrame.Data[5] = (byte)(maxTime & 0xFF);
            sendFrame.Data[6] = (byte)((maxTime & 0xFF00) >> 8);
            sendFrame.Data[7] = 0xFF;
            networkInfo.CAN_Send.Invoke(sendFrame);

            return true;
        }

        public Boolean DDCan_DebugSetIO(Byte ioNum, Int32 pin_or_raw, Int32 freq_or_interp, Int32 value3)
        {
            CanMsg sendFrame = new CanMsg();

            sendFrame.EncodeID(7, IsoD.PF_PROPA, SA, networkInfo.DebugSA);
            sendFrame.Len = 8;            
            sendFrame.Data[0] = 83;

            // Send via CAN!
            sendFrame.Data[1] = ioNum;

            
            // Only the low 16 bits of each Int32 are sent, little-endian; higher bits are dropped.
            sendFrame.Data[2] = (byte)(pin_or_raw & 0xFF);
            sendFrame.Data[3] = (byte)((pin_or_raw & 0xFF00) >> 8);


            sendFrame.Data[4] = (byte)(freq_or_interp & 0xFF);
            sendFrame.Data[5] = (byte)((freq_or_interp & 0xFF00) >> 8);


            sendFrame.Data[6] = (byte)(value3 & 0xFF);
            sendFrame.Data[7] = (byte)((value3 & 0xFF00) >> 8);
            networkInfo.CAN_Send.Invoke(sendFrame);

            return true;
        }
        /// <summary>
        /// Orders by source address, ascending, for use with List.Sort.
        /// </summary>
        public static int CompareBySourceAddress(ControlFunction x, ControlFunction y)
        {
            int retVal = 0;
            if (x.SA < y.SA)
            {
                retVal = -1;
            }
            else if (x.SA > y.SA)
            {
                retVal = 1;
            }
            return retVal;
        }
    }
        
}
