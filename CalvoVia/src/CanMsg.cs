/*
 * Holds one CAN frame with a 29-bit identifier and up to 8 data bytes. Setting Id splits it into
 * the ISOBUS fields SA, DA, PF, PS and PGN, and EncodeID builds an identifier from its parts and
 * stores it through that same setter.
 */
namespace CalvoVia
{
    public class CanMsg
    {
        public CanMsg()
        {
            Id = 0;
            Data = new byte [8];
            Len = 8;
        }
        private uint idExt;
        public uint Id
        {
            get
            {
                return idExt;
            }
            set
            {
                idExt = value;
                SA = (byte)((value & 0xFF));
                DA = (byte)((value & 0xFF00)>>8);
                PF = (byte)((value & 0xFF0000) >> 16);

                // PF of 240 or more means the middle byte is a group extension, so it goes into PS
                // and the PGN and DA becomes 0. Below 240 it is the destination and the PGN's low
                // byte is 0. For example, Id 0x18EEFF05 gives PF 0xEE, DA 0xFF, PGN 0xEE00 and SA
                // 5.
                if (PF >= 240)
                {
                    DA = 0;
                    PGN = (ushort)((value & 0xFFFF00)>>8);
                    PS = (byte)((value & 0xFF00) >> 8);
                }
                else
                {
                    DA = (byte)((value & 0xFF00) >> 8);
                    PGN = (ushort)((value & 0xFF0000) >> 8);
                    PS = 0;
                }
            }
        }

        public uint EncodeID(byte priority, byte pf, byte ps, byte sa)
        {
            // Priority lands in bits 26 to 28, and the data page bit stays 0.
            uint eid = ((uint)priority << 26) | ((uint)pf << 16) | ((uint)ps << 8) | sa;
            this.Id = eid;
            return eid;
        }


        public byte SA;
        public byte DA;
        public byte PF;
        public byte PS;
        public ushort PGN;
        public byte[] Data;
        public int Len;



    }
}
