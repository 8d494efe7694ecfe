/*
 * Builds or reads a load cell settings message whose first byte is fixed at 0x22. Byte 1 packs two
 * 4-bit fields, bytes 2 to 3 hold a 16-bit capacity and bytes 4 to 7 a scaled sensitivity, all
 * least significant byte first. DDCanMsg supplies the names and the Send path.
 */
namespace CalvoVia.DDCanProtocol
{

    public class LoadCellsSettings : DDCanMsg
    {
        // ---- Load Cells Settings Costructor ----
        public LoadCellsSettings()
        {
            CmdName = "Load Cells Settings";
            SubCmdName = "";
            Data[0] = 0x22;
        }


        public int Channel
        {
            get
            {
                // Channel is the high nibble of Data[1] and CellsCount the low one, so 0x34 reads
                // as channel 3 with 4 cells.
                return (Data[1] & 0xF0) >> 4;
            }
            set
            {
                // The low nibble is kept before OR-ing so CellsCount survives, and the cast to
                // byte keeps only four bits of value, so 17 becomes channel 1.
                Data[1] = (byte)(Data[1] & (byte)0x0F);
                Data[1] = (byte)(Data[1] | (byte)(value << 4));
            }
        }



        public int CellsCount
        {
            get
            {
                return (Data[1] & 0x0F);
            }
            set
            {
                Data[1] = (byte)(Data[1] & (byte)0xF0);
                Data[1] = (byte)(Data[1] | (byte)value);
            }
        }

        /// <summary>
        /// The setter stores value × 10000 as 32-bit little-endian in bytes 4 to 7; for example,
        /// 2.5 is stored as 25000. The getter scales the stored integer back.
        /// </summary>
        public float Sensitivity
        {
            get
            {
                int v = Data[4];
                v = v + (Data[5] << 8);
                v = v + (Data[6] << 16);
                v = v + (Data[7] << 24);
                return v / 10000f;
            }
            set
            {
                uint v;
                v = (uint)(value * 10000);
                Data[4] = (byte)(v & 0x000000FF);
                Data[5] = (byte)((v & 0x0000FF00) >> 8);
                Data[6] = (byte)((v & 0x00FF0000) >> 16);
                Data[7] = (byte)((v & 0xFF000000) >> 24);
            }
        }

        public int Capacity
        {
            get
            {
                // Unsigned 16-bit value, so 1000 is stored as E8 03.
                return Data[2] + (Data[3] << 8);
            }
            set
            {
                Data[2] = (byte)(value & 0x00ff);
                Data[3] = (byte)((value & 0xff00) >> 8);
            }
        }
    }

}
