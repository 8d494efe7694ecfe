/*
 * Builds the tilt command: Data[1] holds TILT_ON_OFF, Data[2] a TiltType, and bytes 3 to 7 are
 * 0xFF.
 */
namespace CalvoVia.DDCanProtocol
{
    public class WeightCmd_Tilt : WeightCmd
    {
        // ---- Tilt command constructor ----
        public WeightCmd_Tilt()
        {
            SubCmdName = "Tilt";

            // Set obligatory fields
            Data[1] = (byte)CmdId.TILT_ON_OFF;
            Data[3] = 0xFF;            // Reserved
            Data[4] = 0xFF;            // Reserved
            Data[5] = 0xFF;            // Reserved
            Data[6] = 0xFF;            // Reserved
            Data[7] = 0xFF;            // Reserved
        }

        public TiltType Tilt
        {
            get
            {
                // The byte is cast without a check, so values above 1 come back as unnamed
                // members.
                return (TiltType)Data[2];
            }
            set
            {
                Data[2] = (byte)value;
            }
        }

        public enum TiltType
        {
            /// <summary>
            /// Member numbers are the bytes written to Data[2].
            /// </summary>
            Disable_Tilt_Correction = 0,
            Enable_Tilt_Correction = 1
        }
    }


}
