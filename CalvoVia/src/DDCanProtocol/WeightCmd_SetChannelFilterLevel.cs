/*
 * Builds the filter level command: Data[1] holds SetChannelFilterLevel, Data[2] a channel, Data[3]
 * a level, and bytes 4 to 7 are 0xFF.
 */
namespace CalvoVia.DDCanProtocol
{
    public class WeightCmd_SetChannelFilterLevel : WeightCmd
    {
        // ---- Set Weigh Channel Filter Level command constructor ----
        public WeightCmd_SetChannelFilterLevel()
        {
            SubCmdName = "Set Channel Filter Level";

            // Set obligatory fields
            Data[1] = (byte)CmdId.SetChannelFilterLevel;
            Data[4] = 0xFF;
            Data[5] = 0xFF;
            Data[6] = 0xFF;
            Data[7] = 0xFF;
        }

        public byte FilterLevel
        {
            get
            {
                return Data[3];
            }
            set
            {
                // A byte is never negative, so only values above 9 are replaced, and 12 is stored
                // as 3.
                if (value < 0 || value > 9) value = 3;
                Data[3] = value;
            }
        }

        public byte Channel
        {
            get
            {
                return Data[2];
            }
            set
            {
                // Values outside 1 to 5 become 0, so 6 is stored as 0.
                if (value < 1 || value > 5) value = 0;
                Data[2] = value;
            }
        }
    }
}
