/*
 * Builds the UT control command: Data[1] holds UT_Ctrl_ON_OFF, Data[2] an on/off flag, Data[3] an
 * instance number, Data[4] a VTModeEnum, and bytes 5 to 7 are 0xFF.
 */
namespace CalvoVia.DDCanProtocol
{
    public class WeightCmd_SetUTControl : WeightCmd
    {
        // ---- UT Control command constructor ----
        public WeightCmd_SetUTControl()
        {
            SubCmdName = "Set UT Control";

            // Set obligatory fields
            Data[1] = (byte)CmdId.UT_Ctrl_ON_OFF;
            Data[5] = 0xFF;            // Reserved
            Data[6] = 0xFF;            // Reserved
            Data[7] = 0xFF;            // Reserved
        }


        public byte UTControlOnOff
        {
            get
            {
                return Data[2];
            }
            set
            {
                // A byte is never negative, so any value above 1 is stored as 1, and 5 becomes 1.
                if (value < 0 || value > 1) value = 1;
                Data[2] = value;
            }
        }

        public byte FunctInst
        {
            get
            {
                return Data[3];
            }
            set
            {
                // Values above 8 fall back to 0, while 0 to 8 are kept.
                if (value < 0 || value > 8) value = 0;
                Data[3] = value;
            }
        }

        public VTModeEnum VTMode
        {
            get
            {
                return (VTModeEnum)Data[4];
            }
            // Unlike the two fields above, the mode is not range-checked.
            set
            {
                Data[4] = (byte)value;
            }
        }

        public enum VTModeEnum
        {
            VT_OFF = 0x00,
            VT_ALWAYS_ON = 0x01,
            VT_SLEEP = 0x02
        }

    }
}
