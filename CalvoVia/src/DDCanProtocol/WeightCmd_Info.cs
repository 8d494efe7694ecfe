/*
 * Builds the info command: Data[1] holds INFO_ON_OFF, Data[2] the chosen InfoType, and bytes 3 to
 * 7 are filled with 0xFF.
 */
namespace CalvoVia.DDCanProtocol
{

    public class WeightCmd_Info : WeightCmd
    {
        // ---- Info command constructor ----
        public WeightCmd_Info()
        {
            SubCmdName = "Info";

            // Set obligatory fields
            Data[1] = (byte)CmdId.INFO_ON_OFF;
            Data[3] = 0xFF;            // Reserved
            Data[4] = 0xFF;            // Reserved
            Data[5] = 0xFF;            // Reserved
            Data[6] = 0xFF;            // Reserved
            Data[7] = 0xFF;            // Reserved
        }


        public InfoType Info
        {
            get
            {
                // The cast does not check the byte, so an unlisted value such as 7 comes back as
                // an unnamed InfoType.
                return (InfoType)Data[2];
            }
            set
            {
                Data[2] = (byte)value;
            }
        }

        public enum InfoType
        {
            /// <summary>
            /// Each member's number is the byte written to Data[2].
            /// </summary>
            Stop_sending_of_additional_information = 0,
            Start_sending_additional_info = 1,
            Start_sending_single_channels_weight_value = 2,
            Start_Tilt_Angles_too = 3
        }
    }

}
