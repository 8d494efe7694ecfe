/*
 * Builds the master weight calibration command. Data[1] holds the MasterWeightCalibration code,
 * the low four bits of Data[2] select channels 1 to 4, and bytes 4 to 7 carry MasterValue as a
 * signed 32-bit integer stored least significant byte first. The constructor fills bytes 4 to 7
 * with 0xFF, so MasterValue reads -1 until it is set.
 */
namespace CalvoVia.DDCanProtocol
{
    public class WeightCmd_MasterWeightCalibration : WeightCmd
    {
        // ---- Set Master Weight command constructor ----
        public WeightCmd_MasterWeightCalibration()
        {
            SubCmdName = "Master Weight Calibration";

            // Set obligatory fields
            Data[1] = (byte)CmdId.MasterWeightCalibration;
            Data[4] = 0xFF;
            Data[5] = 0xFF;
            Data[6] = 0xFF;
            Data[7] = 0xFF;
        }

        public bool EnableCh1
        {
            get
            {
                // Channels map to bits 0 to 3, so enabling channels 1 and 3 gives Data[2] = 0x05.
                return (Data[2] & 0x01) == 0x01;
            }
            set
            {
                // Setting ORs in the bit and clearing ANDs with its complement, which leaves the
                // other channel bits untouched.
                if (value) Data[2] = (byte)(Data[2] | 0x01);
                else Data[2] = (byte)(Data[2] & 0xFE);
            }
        }

        public bool EnableCh2
        {
            get
            {
                return (Data[2] & 0x02) == 0x02;
            }
            set
            {
                if (value) Data[2] = (byte)(Data[2] | 0x02);
                else Data[2] = (byte)(Data[2] & 0xFD);
            }
        }

        public bool EnableCh3
        {
            get
            {
                return (Data[2] & 0x04) == 0x04;
            }
            set
            {
                if (value) Data[2] = (byte)(Data[2] | 0x04);
                else Data[2] = (byte)(Data[2] & 0xFB);
            }
        }

        public bool EnableCh4
        {
            get
            {
                return (Data[2] & 0x08) == 0x08;
            }
            set
            {
                if (value) Data[2] = (byte)(Data[2] | 0x08);
                else Data[2] = (byte)(Data[2] & 0xF7);
            }
        }

        public int MasterValue
        {
            get
            {
                // Bytes are joined least significant first, so 10 27 00 00 reads as 10000.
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
