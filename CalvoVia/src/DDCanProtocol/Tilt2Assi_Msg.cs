/*
 * Maps a two-axis tilt response: roll in bytes 0 to 3 and pitch in bytes 4 to 7, each a signed
 * 32-bit integer stored least significant byte first. The getters divide by 1000, while the
 * setters write the integer unscaled.
 */
namespace CalvoVia.DDCanProtocol
{
    public class Tilt2Assi_Msg:WeightModuleMsg
    {
        public const byte ID = (byte)ResponseId.Tilt_2_assi;
        // ---- Weight message costructor ----
       public Tilt2Assi_Msg()
        {
            SubCmdName = "Tilt 2 assi";
        }

        public int RollAngleValue
        {
            get
            {
                int v = Data[0];
                v = v + (Data[1] << 8);
                v = v + (Data[2] << 16);
                v = v + (Data[3] << 24);
                // Integer division truncates toward zero, so 12345 reads as 12 and -1500 as -1. A
                // value given to the setter is read back divided by 1000, so it must already be in
                // thousandths.
                return v/1000;
            }
            set
            {
                Data[0] = (byte)(value & 0xFF);
                Data[1] = (byte)((value & 0xFF00) >> 8);
                Data[2] = (byte)((value & 0xFF0000) >> 16);
                Data[3] = (byte)((value & 0xFF000000) >> 24);
            }
        }

        public int PitchAngleValue
        {
            get
            {
                int v = Data[4];
                v = v + (Data[5] << 8);
                v = v + (Data[6] << 16);
                v = v + (Data[7] << 24);
                return v/1000;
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
