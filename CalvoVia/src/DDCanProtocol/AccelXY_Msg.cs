/*
 * Maps the eight data bytes of an accelerometer response to two signed 32-bit integers, X in bytes
 * 0 to 3 and Y in bytes 4 to 7, each stored least significant byte first. ID holds the
 * ResponseId.Accel_XY code as a byte.
 */
namespace CalvoVia.DDCanProtocol
{
 public class AccelXY_Msg:WeightModuleMsg
    {
        public const byte ID = (byte)ResponseId.Accel_XY;
        // ---- Weight message costructor ----
       public AccelXY_Msg()
        {
            SubCmdName = "Accel X Y";
        }

        public int AccelXValue
        {
            get
            {
                // Byte 3 shifted by 24 lands in the sign bit, so bytes FF FF FF FF read as -1.
                int v = Data[0];
                v = v + (Data[1] << 8);
                v = v + (Data[2] << 16);
                v = v + (Data[3] << 24);
                return v;
            }
            set
            {
                // Each byte is masked and shifted down, so 0x01020304 is stored as 04 03 02 01.
                Data[0] = (byte)(value & 0xFF);
                Data[1] = (byte)((value & 0xFF00) >> 8);
                Data[2] = (byte)((value & 0xFF0000) >> 16);
                Data[3] = (byte)((value & 0xFF000000) >> 24);
            }
        }

        public int AccelYValue
        {
            get
            {
                int v = Data[4];
                v = v + (Data[5] << 8);
                v = v + (Data[6] << 16);
                v = v + (Data[7] << 24);
                return v;
            }
            set
            {
                Data[4] = (byte)(value & 0xFF);
                Data[5] = (byte)((value & 0xFF00) >> 8);
                Data[6] = (byte)((value & 0xFF0000) >> 16);
                Data[7] = (byte)((value & 0xFF000000) >> 24);
            }
        }
    }
}
