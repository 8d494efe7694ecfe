/*
 * Base for weight module responses: it sets CmdName, and ResponseId lists the codes that
 * AccelXY_Msg and the other response classes copy into their ID constants.
 */
namespace CalvoVia.DDCanProtocol
{

    public class WeightModuleMsg:DDCanMsg
    {
        // ---- Weight Module Response Costructor ----
        public WeightModuleMsg()
        {
            CmdName = "Weight Module Response";
        }

        public enum ResponseId
        {
            Weight = 0x02,
            SingleChRead_1_2 = 0x0A,
            SingleChRead_3_4 = 0x0B,
            Accel_XY = 0x0C,
            Accel_Z_and_RawWeight = 0x0D,
            Tilt_2_assi = 0x0E
        }
    }

}
