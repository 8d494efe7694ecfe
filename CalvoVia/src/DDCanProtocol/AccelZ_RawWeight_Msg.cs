/*
 * Maps a response carrying the Z acceleration in bytes 0 to 3 and a raw weight reading in bytes 4
 * to 7, each a signed 32-bit integer stored least significant byte first. ID holds
 * ResponseId.Accel_Z_and_RawWeight as a byte.
 */
namespace CalvoVia.DDCanProtocol
{
 public class AccelZ_RawWeight_Msg:WeightModuleMsg
    {
        public const byte ID = (byte)ResponseId.Accel_Z_and_RawWeight;
        // ---- Weight message costructor ----
       public AccelZ_RawWeight_Msg()
        {
            SubCmdName = "Accel Z + Raw Weight";
        }

        public int AccelZValue
        {
            get
            {
                int v = Data[0];
                v = v + (Data[1] << 8);
                v = v + (Data[2] << 16);
                v = v + (Data[3] << 24);
                return v;
            }
            set
            {
                Data[0] = (byte)(value & 0xFF);
                Data[1] = (byte)((value & 0xFF00) >> 8);
                Data[2] = (byte)((value & 0xFF0000) >> 16);
                Data[3] = (byte)((value & 0xFF000000) >> 24);
            }
        }

        public int RawWeightValue
        {
            get
            {
                // Raw weight is assembled like Z but from Data[4] upward, and the top byte carries
                // the sign, so 0x80 in Data[7] gives a negative value.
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
