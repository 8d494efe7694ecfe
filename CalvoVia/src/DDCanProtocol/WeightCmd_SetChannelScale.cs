/*
 * Builds the channel scale command: Data[1] holds SetWeightMultiplier, Data[2] the channel,
 * Data[3] a ScaleType code, and bytes 4 to 7 are 0xFF.
 */
namespace CalvoVia.DDCanProtocol
{

    public class WeightCmd_SetChannelScale : WeightCmd
    {
        // ---- Set Weigh Channel Scale command constructor ----
        public WeightCmd_SetChannelScale()
        {
            SubCmdName = "Set Channel Scale";

            // Set obligatory fields
            Data[1] = (byte)CmdId.SetWeightMultiplier;
            Data[4] = 0xFF;
            Data[5] = 0xFF;
            Data[6] = 0xFF;
            Data[7] = 0xFF;
        }

        public ScaleType Scale
        {
            get
            {
                // Unlisted codes such as 0x05 are returned as unnamed members.
                return (ScaleType)Data[3];
            }
            set
            {
                Data[3] = (byte)value;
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
                // Channels outside 1 to 5 are stored as 0.
                if (value < 1 || value > 5) value = 0;
                Data[2] = value;
            }
        }

        public enum ScaleType
        {
            /// <summary>
            /// Read as a signed byte, each code is the power of ten named by its member: 0x04 is 4
            /// for 10000 and 0xFC is -4 for 0.0001.
            /// </summary>
            Scale_1 = 0x00,      /* Scale 1 */
            Scale_10 = 0x01,     /* Scale 10 */
            Scale_100 = 0x02,    /* Scale 100 */
            Scale_1000 = 0x03,   /* Scale 1000 */
            Scale_10000 = 0x04,  /* Scale 10000 */
            Scale_0_0001 = 0xFC, /* Scale 0.0001 */
            Scale_0_001 = 0xFD,  /* Scale 0.001 */
            Scale_0_01 = 0xFE,   /* Scale 0.01 */
            Scale_0_1 = 0xFF     /* Scale 0.1 */
        }


    }
}
