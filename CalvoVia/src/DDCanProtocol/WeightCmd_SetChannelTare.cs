/*
 * Builds the tare command: Data[1] holds WeightTare, Data[2] the channel, and bytes 4 to 7 are
 * 0xFF.
 */
namespace CalvoVia.DDCanProtocol
{

    public class WeightCmd_SetChannelTare : WeightCmd
    {

        // ---- Set Weigh Channel Tare command constructor ----
        public WeightCmd_SetChannelTare()
        {
            SubCmdName = "Set Channel Tare";

            // Set obligatory fields
            Data[1] = (byte)CmdId.WeightTare;
            Data[4] = 0xFF;
            Data[5] = 0xFF;
            Data[6] = 0xFF;
            Data[7] = 0xFF;
        }

        public byte Channel
        {
            get
            {
                return Data[2];
            }
            set
            {
                // Channels outside 1 to 5 are stored as 0, so 9 becomes 0.
                if (value < 1 || value > 5) value = 0;
                Data[2] = value;
            }
        }
    }
}
