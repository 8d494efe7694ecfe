/*
 * Builds the reference command: Data[1] holds REFERENCE_GET_DEL, Data[2] a ReferenceType, and
 * bytes 3 to 7 are set to 0xFF.
 */
namespace CalvoVia.DDCanProtocol
{

    public class WeightCmd_Reference : WeightCmd
    {
        // ---- Reference command constructor ----
        public WeightCmd_Reference()
        {
            SubCmdName = "Reference";

            // Set obligatory fields
            Data[1] = (byte)CmdId.REFERENCE_GET_DEL;
            Data[3] = 0xFF;            // Reserved
            Data[4] = 0xFF;            // Reserved
            Data[5] = 0xFF;            // Reserved
            Data[6] = 0xFF;            // Reserved
            Data[7] = 0xFF;            // Reserved
        }

        public ReferenceType Reference
        {
            get
            {
                // Any byte is cast without a check, so values other than 0 and 1 come back as
                // unnamed members.
                return (ReferenceType)Data[2];
            }
            set
            {
                Data[2] = (byte)value;
            }
        }

        public enum ReferenceType
        {
            Erase_Vertical_Reference = 0,
            Get_Vertical_Reference = 1
        }
    }


}
