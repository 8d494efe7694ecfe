/*
 * Keeps the decoded state of one controller on a CAN bus and turns its incoming frames into typed
 * objects. Frames reach ParseWeightCanMsg, ParseMwIOCanMsg or ParseSwCanMsg. The I/O parser keys
 * channel objects by the first data byte in SortedLists: it creates an object on a channel's first
 * frame and calls Update on later ones. Each channel object decodes its bytes into fields and
 * refreshes its Windows Forms control only while that control has a live handle. Name frames fill
 * byte buffers that become text only when a mapping-style frame arrives; that style also picks how
 * GetBoardInName and GetBoardOutName render channel numbers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using CalvoVia.DDCanProtocol;

namespace CalvoVia
{
    public class DD_Ecu
    {
        public byte SA;

        /// <summary>
        /// Each I/O list is keyed by the channel number from Data[0] of the frame that created the
        /// entry, so a channel has at most one object, and later frames for it update that object
        /// in place.
        /// </summary>
        public SortedList<int, MwIO_InAnalog> InAnalogList;
        public SortedList<int, MwIO_InDigital> InDigitalList;
        public SortedList<int, MwIO_Out> OutList;
        public SortedList<int, MwIO_CurrentCtrl> CurrentCtrlList;
        public SortedList<int, MwIO_Motor> MotorlList;
        public SortedList<int, App_DDI> App_DDIList;

        public SwIdentity SwIdent;
        public class SwIdentity
        {
            /// <summary>
            /// All fields are filled only by ParseSwCanMsg and stay zero until such a frame
            /// arrives.
            /// </summary>
            public byte DevType;
            public byte HwType;
            public byte HwBoot;
            public int SwVerHi;
            public int SwVerMi;
            public int SwVerLo;

            public override string ToString()
            {
                // Example: SwVerHi 1, SwVerMi 2 and SwVerLo 3 format as 01.02.003; d3 only pads,
                // so 4660 prints as 4660.
                return string.Format("BeltaDor ECU rel {0:d2}.{1:d2}.{2:d3}", this.SwVerHi, this.SwVerMi, this.SwVerLo);
            }
        };

        /// <summary>
        /// Used for style 0 and for any unknown style, on both inputs and outputs: 1 maps to IOB1,
        /// 11 to IOC1 and 19 to IOD1.
        /// </summary>
        protected enum XB_IO_Names_OldStyle
        {
            IO_NULL = 0, IOB1, IOB2, IOB3, IOB4, IOB5, IOB6, IOB7, IOB8, IOB9, IOB10,
            IOC1, IOC2, IOC3, IOC4, IOC5, IOC6, IOC7, IOC8,
            IOD1, IOD2, IOD3, IOD4, IOD5, IOD6, IOD7, IOD8, IOD9,
            IO_NUM
        }

        /// <summary>
        /// Style 2 input table: the enum position is the channel number, so 1 renders as IB2, 4 as
        /// ID1 and 12 as IB1.
        /// </summary>
        protected enum XB_In_Names
        {
            IN_NULL = 0, IB2, IB3, IB4, ID1,
            ID2, IB5, ID6, ID5, IC4,
            IC5, IC6, IB1, ID3, ID4,
            IC3, IC1, IC2, IN_NUM
        }

        /// <summary>
        /// Style 2 output table, read the same way: 1 renders as OB6, 5 as OD1 and 23 as VBUS.
        /// </summary>
        protected enum XB_Out_Names
        {
            OUT_NULL = 0, OB6, OB7, OB8, OB9, OD1,
            OD2, OD7, OD8, OC3, OC4,
            OC1, OC2, OB2, OB1, OB10,
            OB4, OD6, OB5, OD3, OD5,
            OD9, OD4, VBUS, OC7, OC6,
            OC5, OUT_NUM
        }

        /// <summary>
        /// Selects how channel numbers are rendered: 1 gives a generic label, 2 the board tables
        /// above, and any other value the old-style table; the constructor sets 2 and an 0xFF name
        /// frame can change it.
        /// </summary>
        public uint OutNames_Mapping_Style;
        public uint InNames_Mapping_Style;

        /// <summary>
        /// Name fragments per channel number, filled by 0x45 and 0x46 frames and turned into text
        /// only by the 0xFF mapping-style branch of ParseMwIOCanMsg.
        /// </summary>
        protected SortedList<int, MwIO_Name> InNameList;
        protected SortedList<int, MwIO_Name> OutNameList;

        /// <summary>
        /// Example with output 5: style 1 gives OUT5, style 2 gives OD1, style 0 gives IOB5. A
        /// number the enum does not define comes back from ToString as its digits.
        /// </summary>
        public string GetBoardOutName(int noOut)
        {
            string tmpString;
            try
            {
                switch (this.OutNames_Mapping_Style)
                {
                    case 1:
                        tmpString = string.Format("OUT{0}", noOut);
                        break;
                    case 2:
                        tmpString = ((DD_Ecu.XB_Out_Names)noOut).ToString();
                        break;
                    case 0:
                    default:
                        tmpString = ((DD_Ecu.XB_IO_Names_OldStyle)noOut).ToString();
                        break;
                }
            }
            catch { tmpString = ""; }
            return tmpString;
        }

        /// <summary>
        /// Same three styles as GetBoardOutName, but style 2 uses the input table: input 4 gives
        /// IN4, ID1 or IOB4 for styles 1, 2 and 0.
        /// </summary>
        public string GetBoardInName(int noIn) 
        {
            string tmpString;
            try
            {
                tmpString = ((DD_Ecu.XB_In_Names)noIn).ToString();
                switch (this.InNames_Mapping_Style)
                {
                    case 1:
                        tmpString = string.Format("IN{0}", noIn);
                        break;
                    case 2:
                        tmpString = ((DD_Ecu.XB_In_Names)noIn).ToString();
                        break;
                    case 0:
                    default:
                        tmpString = ((DD_Ecu.XB_IO_Names_OldStyle)noIn).ToString();
                        break;
                }
            }
            catch { tmpString = ""; }
            return tmpString;
        }

        /// <summary>
        /// Every list starts empty, so the parse methods can call ContainsKey and Add without null
        /// checks, and both name styles start at the board-table style 2.
        /// </summary>
        public DD_Ecu()
        {
            this.OutList = new SortedList<int, MwIO_Out>();
            this.CurrentCtrlList = new SortedList<int, MwIO_CurrentCtrl>();
            this.MotorlList      = new SortedList<int, MwIO_Motor>();
            this.InAnalogList    = new SortedList<int, MwIO_InAnalog>();
            this.InDigitalList   = new SortedList<int, MwIO_InDigital>();     
            this.App_DDIList   = new SortedList<int, App_DDI>();
            this.InNameList    = new SortedList<int, MwIO_Name>();
            this.OutNameList   = new SortedList<int, MwIO_Name>();

            this.SwIdent = new SwIdentity();

            this.InNames_Mapping_Style = 2;
            this.OutNames_Mapping_Style = 2;
        }



        /// <summary>
        /// Each of these stays null until its first frame arrives. After that the same object is
        /// reused, so a callback that keeps a reference sees the fields change with later frames.
        /// </summary>
        public WeightMsg WeightMsg;
        public SingleCh_1_2_Msg SingleCh_1_2_Msg;
        public SingleCh_3_4_Msg SingleCh_3_4_Msg;
        public AccelXY_Msg AccelXY_Msg;
        public AccelZ_RawWeight_Msg AccelZ_RawWeight_Msg;
        public Tilt2Assi_Msg Tilt2Assi_Msg;
        /// <summary>
        /// Since the message types below are handed to this delegate, each must derive from CanMsg.
        /// </summary>
        public delegate void WeightMsgDelegate(CanMsg msg);
        public WeightMsgDelegate WeightMsg_Callback;
        /// <summary>
        /// Dispatches on msg.PS. A PS value with no matching case is ignored and the callback is
        /// not called.
        /// </summary>
        public void ParseWeightCanMsg(CanMsg msg)
        {
            switch (msg.PS)
            {
                case WeightMsg.ID:  //0x02
                    // The object is created lazily, then its Id, Len and Data are taken from the
                    // incoming frame before the callback receives the stored object, not msg
                    // itself.
                    if (this.WeightMsg == null) this.WeightMsg = new WeightMsg();
                    this.WeightMsg.Id   = msg.Id;
                    this.WeightMsg.Len  = msg.Len;
                    this.WeightMsg.Data = msg.Data;
                    if (WeightMsg_Callback != null) WeightMsg_Callback(WeightMsg);
                    break;

                case SingleCh_1_2_Msg.ID:  //0x0A
                    if (this.SingleCh_1_2_Msg == null) this.SingleCh_1_2_Msg = new SingleCh_1_2_Msg();
                    this.SingleCh_1_2_Msg.Id   = msg.Id;
                    this.SingleCh_1_2_Msg.Len  = msg.Len;
                    this.SingleCh_1_2_Msg.Data = msg.Data;
                    if (WeightMsg_Callback != null) WeightMsg_Callback(SingleCh_1_2_Msg);
                    break;

                case SingleCh_3_4_Msg.ID:  //0x0B
                    if (this.SingleCh_3_4_Msg == null) this.SingleCh_3_4_Msg = new SingleCh_3_4_Msg();
                    this.SingleCh_3_4_Msg.Id   = msg.Id;
                    this.SingleCh_3_4_Msg.Len  = msg.Len;
                    this.SingleCh_3_4_Msg.Data = msg.Data;
                    if (WeightMsg_Callback != null) WeightMsg_Callback(SingleCh_3_4_Msg);
                    break;

                case AccelXY_Msg.ID:  //0x0C
                    if (this.AccelXY_Msg == null) this.AccelXY_Msg = new AccelXY_Msg();
                    this.AccelXY_Msg.Id         = msg.Id;
                    this.AccelXY_Msg.Len        = msg.Len;
                    this.AccelXY_Msg.Data       = msg.Data;
                    if (WeightMsg_Callback != null) WeightMsg_Callback(AccelXY_Msg);
                    break;

                case AccelZ_RawWeight_Msg.ID:  //0x0D
                    if (this.AccelZ_RawWeight_Msg == null) this.AccelZ_RawWeight_Msg = new AccelZ_RawWeight_Msg();
                    this.AccelZ_RawWeight_Msg.Id   = msg.Id;
                    this.AccelZ_RawWeight_Msg.Len  = msg.Len;
                    this.AccelZ_RawWeight_Msg.Data = msg.Data;
                    if (WeightMsg_Callback != null) WeightMsg_Callback(AccelZ_RawWeight_Msg);
                    break;

                case Tilt2Assi_Msg.ID: //0x0E
                    if (this.Tilt2Assi_Msg == null) this.Tilt2Assi_Msg = new Tilt2Assi_Msg();
                    this.Tilt2Assi_Msg.Id   = msg.Id;
                    this.Tilt2Assi_Msg.Len  = msg.Len;
                    this.Tilt2Assi_Msg.Data = msg.Data;
                    if (WeightMsg_Callback != null) WeightMsg_Callback(Tilt2Assi_Msg);
                    break;
            }
        }

        /// <summary>
        /// Dispatches on msg.PS; the first data byte picks the channel in every case, and a PS
        /// value that matches no case is dropped without effect.
        /// </summary>
        public void ParseMwIOCanMsg(CanMsg msg)
        {
            switch (msg.PS)
            {
                case 0x40:  //InDigital
                    byte InDigitalNo = msg.Data[0];
                    if (InDigitalList.ContainsKey(InDigitalNo))
                    {
                        this.InDigitalList[InDigitalNo].Update(msg);
                    }
                    else this.InDigitalList.Add(InDigitalNo, new MwIO_InDigital(msg, this));
                    break;

                case 0x41:  //InAnalog
                    byte InAnalogNo = msg.Data[0];
                    if (InAnalogList.ContainsKey(InAnalogNo))
                    {
                        InAnalogList[InAnalogNo].Update(msg);
                    }
                    else InAnalogList.Add(InAnalogNo, new MwIO_InAnalog(msg, this));
                    break;

                case 0x42:  //Output
                    byte OutNo = msg.Data[0];
                    if (OutList.ContainsKey(OutNo))
                    {
                        OutList[OutNo].Update(msg);
                    }
                    else OutList.Add(OutNo, new MwIO_Out(msg, this));
                    break;

                case 0x43:  //CurrentCtrl
                    byte CurrentCtrlNo = msg.Data[0];
                    if (CurrentCtrlList.ContainsKey(CurrentCtrlNo))
                    {
                        this.CurrentCtrlList[CurrentCtrlNo].Update(msg);
                    }
                    else this.CurrentCtrlList.Add(CurrentCtrlNo, new MwIO_CurrentCtrl(msg, this));
                    break;

                case 0x44:  //Motor
                    byte MotorNo = msg.Data[0];
                    if (MotorlList.ContainsKey(MotorNo))
                    {
                        MotorlList[MotorNo].Update(msg);
                    }
                    else MotorlList.Add(MotorNo, new MwIO_Motor(msg, this));
                    break;

                // Data[0] 0xFF is a control frame carrying the style in Data[1]; any other value
                // is a name fragment for that input number.
                case 0x45:  //IN Name
                    byte MwIoNo = msg.Data[0];
                    if (MwIoNo == 0xFF)  //Mapping Name Style
                    {
                        this.InNames_Mapping_Style = msg.Data[1];

                        // Names are rebuilt before being copied, so the copies below read current
                        // buffers rather than null.
                        foreach (KeyValuePair<int, MwIO_Name> entry in this.InNameList) entry.Value.BuildName();

                        foreach (KeyValuePair<int, MwIO_InDigital> entry in this.InDigitalList)
                        {
                            try
                            {
                                // An input with no received name throws KeyNotFoundException here;
                                // the catch skips it and its ApplicationName keeps its previous
                                // value.
                                entry.Value.ApplicationName = this.InNameList[entry.Key].Name;
                            }
                            catch { }
                        }

                        foreach (KeyValuePair<int, MwIO_InAnalog> entry in this.InAnalogList)
                        {
                            try
                            {
                                entry.Value.ApplicationName = this.InNameList[entry.Key].Name;
                            }
                            catch { }
                        }
                    }
                    else
                    {
                        if (InNameList.ContainsKey(MwIoNo))
                        {
                            this.InNameList[MwIoNo].Update(msg);
                        }
                        else this.InNameList.Add(MwIoNo, new MwIO_Name(msg));
                    }
                    break;

                case 0x46:  //Out Name
                    byte MwOutNo = msg.Data[0];
                    if (MwOutNo == 0xFF)  //Mapping BName Style
                    {
                        // Output names follow the same scheme as 0x45, but only output channels
                        // get ApplicationName; the current-control and motor lists are not
                        // touched.
                        this.OutNames_Mapping_Style = msg.Data[1];

                        foreach (KeyValuePair<int, MwIO_Name> entry in this.OutNameList) entry.Value.BuildName();

                        foreach (KeyValuePair<int, MwIO_Out> entry in this.OutList)
                        {
                            try
                            {
                                entry.Value.ApplicationName = this.OutNameList[entry.Key].Name;
                            }
                            catch { }
                        }
                    }
                    else
                    {
                        if (OutNameList.ContainsKey(MwOutNo))
                        {
                            this.OutNameList[MwOutNo].Update(msg);
                        }
                        else this.OutNameList.Add(MwOutNo, new MwIO_Name(msg));
                    }
                    break;

                case 0xA0:  //DDI
                    // The key is the first four data bytes read little-endian with the high nibble
                    // of byte 0 (the low element-number bits) left out, so the track key is built
                    // from the command nibble and bytes 1 to 3; the frame itself is passed on
                    // unchanged, so App_DDI below decodes the whole element number.
                    int trackId = BitConverter.ToInt32(msg.Data, 0) & ~0xF0;
                    // Frames that differ only in the low element-number bits therefore share one
                    // entry, which keeps whatever the latest of them carried.
                    if (App_DDIList.ContainsKey(trackId))
                    {
                        this.App_DDIList[trackId].Update(msg);
                    }
                    else this.App_DDIList.Add(trackId, new App_DDI(msg));
                    break;
            }
        }

        /// <summary>
        /// Byte 0 is not read. SwVerLo is a 16-bit little-endian value: Data[6]=0x34 and
        /// Data[7]=0x12 give 0x1234, which is 4660.
        /// </summary>
        public void ParseSwCanMsg(CanMsg msg)
        {
            this.SwIdent.DevType = msg.Data[1];
            this.SwIdent.HwType  = msg.Data[2];
            this.SwIdent.HwBoot  = msg.Data[3];
            this.SwIdent.SwVerHi = msg.Data[4];
            this.SwIdent.SwVerMi = msg.Data[5];
            this.SwIdent.SwVerLo = msg.Data[6] + (msg.Data[7] << 8);
        }

        /// <summary>
        /// Base for every channel type: subclasses override Update to decode a frame and GetControl
        /// to provide their UI, and ApplicationName starts empty until a name frame sets it.
        /// </summary>
        public class MwIO
        {
            public DD_Ecu Ecu;

            virtual public void Update(CanMsg msg)  { }
            virtual public Control GetControl() { return null; }

            /// <summary>
            /// Returns true only for a control that exists, is not disposing or disposed and
            /// already has a window handle, so Update never touches a control that is not on
            /// screen.
            /// </summary>
            protected bool CheckControl(Control control)
            {
                bool r = false;

                if (control != null)
                {
                    if (!control.Disposing && !control.IsDisposed)
                    {
                        if (control.IsHandleCreated) r = true;
                    }
                }
                return r;
            }

            public string ApplicationName = "";
            public string GetApplicationName()
            {
                return this.ApplicationName;
            }

        }

        /// <summary>
        /// The constructor runs Update before Ecu is assigned, so Update must not use Ecu.
        /// </summary>
        public class MwIO_Out : MwIO
        {
            public byte OutputNo;
            public byte Diag;
            public bool Fault;
            public bool IsPwm;
            public bool UseCsExt;
            public bool LastPinState;
            public ushort Pwm;
            public ushort LoadCurrent;
            public ushort SetPoint;
            /// <summary>
            /// Byte layout: high nibble is Diag, then bits 3, 2, 1 and 0 are the flags. Example:
            /// 0x5D gives Diag 5, Fault true, IsPwm true, UseCsExt false, LastPinState true.
            /// </summary>
            public byte Info { set
                                {
                                this.Diag       = (byte)((value & 0xF0) >> 4);
                                this.Fault      = (value & 0x08) == 0x08;
                                this.IsPwm      = (value & 0x04) == 0x04;
                                this.UseCsExt   = (value & 0x02) == 0x02;
                                this.LastPinState = (value & 0x01) == 0x01;
                                }
                             }
            public MwIO_Out(CanMsg msg, DD_Ecu _ecu)
            {
                this.Update(msg);
                this.Ecu = _ecu;
            }
            /// <summary>
            /// Needs at least eight data bytes. Bytes 2 to 3, 4 to 5 and 6 to 7 are read as
            /// unsigned 16-bit values in host byte order by BitConverter.
            /// </summary>
            public override void Update(CanMsg msg)
            {
                OutputNo   = msg.Data[0];
                Info       = msg.Data[1];
                Pwm        = BitConverter.ToUInt16(msg.Data, 2);
                LoadCurrent= BitConverter.ToUInt16(msg.Data, 4);
                SetPoint   = BitConverter.ToUInt16(msg.Data, 6);
                if (this.CheckControl(this.myControl)) this.myControl?.UpdateControl();
            }

            private UserControl_Mw_Out myControl;
            /// <summary>
            /// The control is built once on the first call and reused, so every later Update
            /// refreshes that same instance.
            /// </summary>
            public override Control GetControl()
            {
                if (this.myControl == null) this.myControl = new UserControl_Mw_Out(this);
                return this.myControl;
            }

            /// <summary>
            /// Uses the ECU's current output mapping style, so the result changes when a 0xFF name
            /// frame changes the style.
            /// </summary>
            public string GetName()
            {
                return this.Ecu.GetBoardOutName((int)this.OutputNo);
            }


        }

        public class MwIO_CurrentCtrl : MwIO
        {
            public byte OutputNo;
            public byte Diag;
            public bool ErrKpSat;
            public bool ErrKiSat;
            public bool IntegSatH;
            public bool IntegSatL;
            public bool OutSatH;
            public bool OutSatL;
            public bool State;
            public ushort ErrorPid;
            public ushort LoadCurrent;
            public ushort SetPoint;

            private byte _info;
            /// <summary>
            /// The raw byte is kept in _info. Bit 7 is State and bits 5 to 0 are the saturation
            /// flags; bit 6 is not decoded.
            /// </summary>
            public byte Info { 
                               get{ return this._info; }
                               set
                               {
                                    this._info      = value;
                                    this.State      = (value & 0x80) == 0x80;
                                    this.OutSatL    = (value & 0x20) == 0x20;
                                    this.OutSatH    = (value & 0x10) == 0x10;
                                    this.IntegSatL  = (value & 0x08) == 0x08;
                                    this.IntegSatH  = (value & 0x04) == 0x04;
                                    this.ErrKiSat   = (value & 0x02) == 0x02;
                                    this.ErrKpSat   = (value & 0x01) == 0x01;
                                }
                             }
            public MwIO_CurrentCtrl(CanMsg msg, DD_Ecu _ecu)
            {
                this.Update(msg);
                this.Ecu = _ecu;
            }
            public override void Update(CanMsg msg)
            {
                OutputNo    = msg.Data[0];
                Info        = msg.Data[1];
                ErrorPid    = BitConverter.ToUInt16(msg.Data, 2);
                LoadCurrent = BitConverter.ToUInt16(msg.Data, 4);
                SetPoint    = BitConverter.ToUInt16(msg.Data, 6);
                if (this.CheckControl(this.myControl)) this.myControl?.UpdateControl();
            }

            private UserControl_Mw_CurrentCtrl myControl;
            public override Control GetControl()
            {
                if (this.myControl == null ) this.myControl = new UserControl_Mw_CurrentCtrl(this);
                return this.myControl;
            }

            /// <summary>
            /// Always uses the style 2 output table, whatever OutNames_Mapping_Style is; an
            /// undefined number comes back as its digits.
            /// </summary>
            public string GetName()
            {
                string name;
                try
                {
                    name = ((XB_Out_Names)this.OutputNo).ToString();
                }
                catch
                {
                    name = "";
                }
                return name;
            }

        }

        public class MwIO_Motor : MwIO
        {
            public byte MotNo;
            public byte State;
            public byte LastPwm;
            public bool ErrKpSat;
            public bool ErrKiSat;
            public bool IntegSatH;
            public bool IntegSatL;
            public bool OutSatH;
            public bool OutSatL;
            public bool FourQuadrantsCtrl;
            public bool Direction;
            public ushort ErrorPid;
            public ushort LoadCurrent;
            public ushort SetPoint;

            private byte _info;
            /// <summary>
            /// Bit 6 is Direction and bits 5 to 0 are the same saturation flags as in
            /// MwIO_CurrentCtrl; bit 7 is not decoded.
            /// </summary>
            public byte Info { get { return this._info; }
                               set
                               {
                                    this._info      = value;
                                    this.Direction  = (value & 0x40) == 0x40;
                                    this.OutSatL    = (value & 0x20) == 0x20;
                                    this.OutSatH    = (value & 0x10) == 0x10;
                                    this.IntegSatL  = (value & 0x08) == 0x08;
                                    this.IntegSatH  = (value & 0x04) == 0x04;
                                    this.ErrKiSat   = (value & 0x02) == 0x02;
                                    this.ErrKpSat   = (value & 0x01) == 0x01;
                                }
                             }
            public MwIO_Motor(CanMsg msg, DD_Ecu _ecu)
            {
                this.Update(msg);
                this.Ecu = _ecu;
            }
            /// <summary>
            /// Unlike the other channel types, bytes 2 and 3 are single-byte State and LastPwm;
            /// only bytes 4 to 7 are 16-bit values.
            /// </summary>
            public override void Update(CanMsg msg)
            {
                MotNo   = msg.Data[0];
                Info    = msg.Data[1];
                State   = msg.Data[2];
                LastPwm = msg.Data[3];
                LoadCurrent = BitConverter.ToUInt16(msg.Data, 4);
                SetPoint    = BitConverter.ToUInt16(msg.Data, 6);
                if (this.CheckControl(this.myControl))  this.myControl?.UpdateControl();
            }

            private UserControl_Mw_Motor myControl;
            public override Control GetControl()
            {
                if (this.myControl == null) this.myControl = new UserControl_Mw_Motor(this);
                return this.myControl;
             }

            public string GetName()
            {
                string name;
                try
                {
                    name = this.MotNo.ToString();
                }
                catch
                {
                    name = "";
                }
                return name;
            }
        }

        /// <summary>
        /// Decides when an input value should be sent again: on a change, on a change of the
        /// counter, or after a run of quiet calls.
        /// </summary>
        public class RealTimeIn
        {
            public int      Value;
            public int  OldValue;
            public int     Counter;
            public int  OldCounter;
            public int       Timer;

            public RealTimeIn()
            {
                this.Value      = 0;
                // OldValue starts at -1 while Value starts at 0, so the first IsSendNeeded call
                // always reports a change.
                this.OldValue   = -1;
                this.Counter    = 0;
                this.OldCounter = 0;
                this.Timer      = 0;
            }


            /// <summary>
            /// Example: after a call that returns true, Timer is 0. Calls with nothing changed then
            /// return false 101 times, and the 102nd sees Timer 101 and returns true. The Counter
            /// check catches changes other code made to Counter between calls, because a change
            /// here has already set r.
            /// </summary>
            public bool IsSendNeeded()
            {
                bool r = false;

                if (this.Value != this.OldValue)
                {
                    r = true;
                    this.Counter++;
                }

                if (this.Counter != this.OldCounter) r = true;

                if (this.Timer++ > 100) r = true;
                
                if (r)  this.Timer = 0;

                // Storing both values after the checks makes the next call compare against this
                // call's state.
                this.OldCounter = this.Counter;
                this.OldValue = this.Value;

                return r;
            }
        }

        public class MwIO_InAnalog : MwIO
        {
            public byte InputNo;
            public byte Type;
            public ushort RawValue;
            public ushort Derivative;
            public ushort FinalValue;
            public RealTimeIn RtIn;

            /// <summary>
            /// Only the high nibble is kept; the low four bits of the info byte are discarded.
            /// </summary>
            public byte Info { set
                                {
                                    this.Type = (byte)((value & 0xF0) >> 4);
                                }
                             }
            public MwIO_InAnalog(CanMsg msg, DD_Ecu _ecu)
            {
                // RtIn is created before Update and is never touched by Update, so frames do not
                // change its Value.
                this.RtIn = new RealTimeIn();
                this.Update(msg);
                this.Ecu = _ecu;
            }
            public override void Update(CanMsg msg)
            {
                InputNo     = msg.Data[0];
                Info        = msg.Data[1];
                RawValue    = BitConverter.ToUInt16(msg.Data, 2);
                Derivative  = BitConverter.ToUInt16(msg.Data, 4);
                FinalValue  = BitConverter.ToUInt16(msg.Data, 6);
                if (this.CheckControl(this.myControl)) this.myControl?.UpdateControl();
            }


            private UserControl_Mw_In myControl;
            public override Control GetControl()
            {
                if (this.myControl == null) this.myControl = new UserControl_Mw_In(this);
                return this.myControl;
            }

            public string GetName()
            {
                return this.Ecu.GetBoardInName((int)this.InputNo);
            }


        }

        public class MwIO_InDigital : MwIO
        {

            public enum Types
            {
                DI_NPN_5V = 0, DI_NPN_10V, DI_NPN_24V, DI_PNP,
                FI_NPN_5V, FI_NPN_10V, FI_NPN_24V,FI_PNP
            };

            public byte InputNo;
            public ushort Multiplier;
            public float Frequency;
            public uint Counter;
            public bool PinState;
            public bool IsFreq;
            public Types Type;
            public RealTimeIn RtIn;

            /// <summary>
            /// Example: 0x53 gives Type 5 (FI_NPN_10V), Multiplier 1, PinState true and IsFreq
            /// true. Types 4 to 7 are the FI entries, so IsFreq marks them.
            /// </summary>
            public byte Info { set
                                {
                                    this.Type = (MwIO_InDigital.Types)(((value & 0xF0) >> 4));
                                    this.Multiplier = (byte)((value & 0x0E) >>1);
                                    this.PinState   = ((value & 0x01) == 0x01);
                                    this.IsFreq = ((byte)this.Type) >= 4;
                                }
                             }
            public MwIO_InDigital(CanMsg msg, DD_Ecu _ecu)
            {
                this.RtIn = new RealTimeIn();
                this.Update(msg);
                this.Ecu = _ecu;
            }
            /// <summary>
            /// Info must be assigned first, because the switch reads the Multiplier that it just
            /// decoded.
            /// </summary>
            public override void Update(CanMsg msg)
            {
                InputNo = msg.Data[0];
                Info    = msg.Data[1];

                // The multiplier scales bytes 2 to 3. Example: raw 12345 gives 12345, 12.345,
                // 123.45, 1234.5 or 12345000 for multipliers 0 to 4, and 0 for 5 to 7.
                switch (this.Multiplier)
                {
                    case 0:
                        Frequency       = BitConverter.ToUInt16(msg.Data, 2);
                        break;

                    case 1:
                        Frequency       = BitConverter.ToUInt16(msg.Data, 2) / (float)1E3;
                        break;

                    case 2:
                        Frequency       = BitConverter.ToUInt16(msg.Data, 2) / (float)1E2;
                        break;

                    case 3:
                        Frequency       = BitConverter.ToUInt16(msg.Data, 2) / (float)1E1;
                        break;

                    case 4:
                        Frequency       = BitConverter.ToUInt16(msg.Data, 2) * (float)1E3;
                        break;

                    default:
                        Frequency       = 0;
                        break;
                }

                // Bytes 4 to 7 form one 32-bit counter, so this frame type has no separate 16-bit
                // fields there.
                Counter            = BitConverter.ToUInt32(msg.Data, 4);
                if (this.CheckControl(this.myControl)) this.myControl?.UpdateControl();
            }

            private UserControl_Mw_In myControl;
            /// <summary>
            /// A new control is made on every call and only the newest is kept, so earlier controls
            /// no longer receive updates.
            /// </summary>
            public override Control GetControl()
            {
                this.myControl = new UserControl_Mw_In(this);
                return this.myControl;
            }

            public string GetName()
            {
                return this.Ecu.GetBoardInName((int)this.InputNo);
            }


        }

        public class App_DDI : MwIO
        {
            public byte Cmd;
            public byte Producer;
            public ushort DDI;
            public ushort ElemNum;
            public uint Value;
            public bool IsFloat;
            public uint CountRx;

            /// <summary>
            /// Unlike the other channel types, no ECU is passed in, so Ecu stays null for DDI
            /// entries.
            /// </summary>
            public App_DDI(CanMsg msg)
            {
                this.Update(msg);
            }
            public override void Update(CanMsg msg)
            {
                // Command is the low nibble of byte 0.
                Cmd       = (byte)(msg.Data[0] & 0x0F);
                // Element number is 12 bits: byte 1 gives bits 4 to 11 and the high nibble of byte
                // 0 bits 0 to 3. Example: Data[0]=0x35, Data[1]=0x12 gives 0x123.
                ElemNum   = (ushort)((msg.Data[1] << 4) | (msg.Data[0] >> 4));
                // DDI comes from bytes 2 to 3 and Value from bytes 4 to 7, both in host byte
                // order.
                DDI       = BitConverter.ToUInt16(msg.Data, 2);
                Value     = BitConverter.ToUInt32(msg.Data, 4);
                Producer  = msg.SA;
                // Counts every frame applied to this entry, including the first one from the
                // constructor.
                CountRx++;
                if (this.CheckControl(this.myControl)) this.myControl?.UpdateControl();
            }

            private UserControl_AppDDI myControl;
            public override Control GetControl()
            {
                // As with MwIO_InDigital, each call replaces the stored control, and only the
                // latest one is refreshed by Update.
                this.myControl = new UserControl_AppDDI(this);
                return this.myControl;
            }
            public string GetName()
            {
                string name;
                try
                {
                    name = this.DDI.ToString();
                }
                catch
                {
                    name = "";
                }
                return name;
            }
        }

        /// <summary>
        /// Puts a channel name together from six-byte fragments, which can arrive in any order and
        /// can repeat.
        /// </summary>
        public class MwIO_Name
        {
            public int IoNo;
            byte[] ByteBuffer;
            public string Name;

            /// <summary>
            /// Name stays null until BuildName runs.
            /// </summary>
            public MwIO_Name(CanMsg msg)
            {
                this.ByteBuffer = new byte[50];
                this.Update(msg);
            }

            /// <summary>
            /// Data[1] is the chunk index, so fragment idx fills positions 6*idx to 6*idx+5; idx 2
            /// fills 12 to 17. Positions from 50 up are dropped, so idx 8 stores only two bytes and
            /// higher indexes store nothing.
            /// </summary>
            public void Update(CanMsg msg)
            {
                // IoNo is overwritten by every fragment, so it reflects the last frame received.
                IoNo = (int)msg.Data[0];

                int idx = msg.Data[1];

                for (int i = 0; i < 6; i++)
                {
                    int l = i + 6 * idx;
                    if (l < 50) ByteBuffer[l] = msg.Data[i + 2];
                }
            }

            public void BuildName()
            {
                // The whole 50-byte buffer is decoded with the system default code page and the
                // unfilled positions at its end are cut off; the name is rebuilt only when a
                // mapping-style message arrives.
                Name = System.Text.Encoding.Default.GetString(ByteBuffer).TrimEnd('\0');
            }
        }
    }
}
