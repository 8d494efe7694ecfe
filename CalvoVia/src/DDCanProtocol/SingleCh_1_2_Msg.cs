/*
 * Maps a response with the weight readings of channels 1 and 2, channel 1 in bytes 0 to 3 and
 * channel 2 in bytes 4 to 7, each a signed 32-bit integer stored least significant byte first. ID
 * holds ResponseId.SingleChRead_1_2 as a byte.
 */
namespace CalvoVia.DDCanProtocol
{
 public class SingleCh_1_2_Msg:WeightModuleMsg
    {
        public const byte ID = (byte)ResponseId.SingleChRead_1_2;
        // ---- Weight message costructor ----
       public SingleCh_1_2_Msg()
        {
            SubCmdName = "Single Ch. Readings 1 - 2";
        }

        public int Ch1WeightValue
        {
            get
            {
                // The shifted bytes are added, which gives the same result as OR because their bit
                // ranges never overlap, so 10 00 00 00 reads as 16.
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

        public int Ch2WeightValue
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
