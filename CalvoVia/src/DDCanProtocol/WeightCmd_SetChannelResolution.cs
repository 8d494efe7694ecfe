namespace CalvoVia.DDCanProtocol
{
    public class WeightCmd_SetChannelResolution : WeightCmd
    {
        // ---- Set Weigh Channel Resolution command constructor ----
        public WeightCmd_SetChannelResolution()
        {
            SubCmdName = "Set Channel Resolution";

            // Set obligatory fields
            Data[1] = (byte)CmdId.SetChannelFilterResolution;
            // Unused bytes 4 to 7 are padded with 0xFF.
            Data[4] = 0xFF;
            Data[5] = 0xFF;
            Data[6] = 0xFF;
            Data[7] = 0xFF;
        }
        /// <summary>
        /// Stores the enum code, not kilograms. For example, Resolution_10_kg goes out as 0x03.
        /// </summary>
        public ResolutionType Resolution
        {
            get
            {
                return (ResolutionType)Data[3];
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
                // Only channels 1 to 5 are kept; any other value is sent as 0.
                if (value < 1 || value > 5) value = 0;
                Data[2] = value;
            }
        }

        // === DEFINITIONS ===
        public enum ResolutionType
        {
            Resolution_1_kg = 0x00,        // 1 kg ch. Resolution
            Resolution_2_kg = 0x01,        // 2 kg ch. Resolution
            Resolution_5_kg = 0x02,        // 5 kg ch. Resolution
            Resolution_10_kg = 0x03,       // 10 kg ch. Resolution
            Resolution_20_kg = 0x04,       // 20 kg ch. Resolution
            Resolution_50_kg = 0x05,       // 50 kg ch. Resolution
            Resolution_100_kg = 0x06       // 100 kg ch. Resolution
        }

    }
}
