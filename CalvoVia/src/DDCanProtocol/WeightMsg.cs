/*
 * Gives typed access to the eight data bytes of the weight-module response whose ID is Weight: a
 * signed weight in bytes 0 to 3, a channel number and four status flags packed into byte 4, a
 * division code in byte 5, a velocity in byte 6 and a reserved byte 7. Getters decode straight
 * from Data and setters write back into it, so the object is only a view on whatever array Data
 * holds. When DD_Ecu.ParseWeightCanMsg fills it, that array is the received frame's own buffer.
 */
namespace CalvoVia.DDCanProtocol
{
    public class WeightMsg : WeightModuleMsg
    {
        /// <summary>
        /// DD_Ecu.ParseWeightCanMsg compares this code with the PS of each incoming frame to pick
        /// this class.
        /// </summary>
        public const byte ID = (byte)ResponseId.Weight;
        // ---- Weight message costructor ----
        public WeightMsg()
        {
            SubCmdName = "Weight";
            // Only a message built here starts with byte 7 at zero; DD_Ecu replaces Data with the
            // received array, and that array keeps whatever byte 7 it carried.
            Data[7] = 0x00;           // Reserved
        }

        /// <summary>
        /// A signed 32-bit little-endian weight in bytes 0 to 3. For example, bytes 10 27 00 00
        /// give 10000.
        /// </summary>
        public int WeightValue
        {
            get
            {
                int v = Data[0];
                v = v + (Data[1] << 8);
                v = v + (Data[2] << 16);
                // Byte 3 lands in the sign bit, so a top byte of 0x80 or more gives a negative
                // result. Example: FF FF FF FF sums to 16777215 plus -16777216, which is -1.
                v = v + (Data[3] << 24);
                return v;
            }
            set
            {
                Data[0] = (byte)(value & 0xFF);
                Data[1] = (byte)((value & 0xFF00) >> 8);
                Data[2] = (byte)((value & 0xFF0000) >> 16);
                // 0xFF000000 is a uint literal, so this masking is done as long; for -1 it still
                // yields 0xFF, so negative weights round-trip through the getter.
                Data[3] = (byte)((value & 0xFF000000) >> 24);
            }
        }

        /// <summary>
        /// The low nibble of byte 4 is the number of the selected channel, 1 to 5; the high nibble
        /// holds the flags below. These setters only ever select, so assigning false leaves byte 4
        /// as it was.
        /// </summary>
        public bool SelectedCh1
        {
            get
            {
                // The whole low nibble is compared, so a value of 0 or 6 to 15 leaves every
                // SelectedChN false.
                return (Data[4] & 0x0F) == 0x01;
            }
            set
            {
                // The flag nibble is kept and the channel nibble is overwritten, so selecting one
                // channel deselects the one selected before.
                if(value) Data[4] = (byte)((Data[4] & 0xF0) | 0x01);
            }
        }

        public bool SelectedCh2
        {
            get
            {
                return (Data[4] & 0x0F) == 0x02;
            }
            set
            {
                if (value) Data[4] = (byte)((Data[4] & 0xF0) | 0x02);
            }
        }

        public bool SelectedCh3
        {
            get
            {
                return (Data[4] & 0x0F) == 0x03;
            }
            set
            {
                if (value) Data[4] = (byte)((Data[4] & 0xF0) | 0x03);
            }
        }

        public bool SelectedCh4
        {
            get
            {
                return (Data[4] & 0x0F) == 0x04;
            }
            set
            {
                if (value) Data[4] = (byte)((Data[4] & 0xF0) | 0x04);
            }
        }

        public bool SelectedCh5
        {
            get
            {
                return (Data[4] & 0x0F) == 0x05;
            }
            set
            {
                if (value) Data[4] = (byte)((Data[4] & 0xF0) | 0x05);
            }
        }

        /// <summary>
        /// Bits 4 to 7 of byte 4 carry locked, decreasing, increasing and stable.
        /// </summary>
        public bool WeightLocked
        {
            get
            {
                return (Data[4] & 0x10) == 0x10;
            }
            set
            {
                // Flags are only ever ORed in; a flag set here stays set until byte 4 is replaced
                // by other code.
                if (value) Data[4] = (byte)(Data[4] | 0x10);
            }
        }

        public bool DecreasingWeight
        {
            get
            {
                return (Data[4] & 0x20) == 0x20;
            }
            set
            {
                if (value) Data[4] = (byte)(Data[4] | 0x20);
            }
        }

        public bool IncreasingWeight
        {
            get
            {
                return (Data[4] & 0x40) == 0x40;
            }
            set
            {
                if (value) Data[4] = (byte)(Data[4] | 0x40);
            }
        }

        public bool StableWeight
        {
            get
            {
                return (Data[4] & 0x80) == 0x80;
            }
            set
            {
                if (value) Data[4] = (byte)(Data[4] | 0x80);
            }
        }

        /// <summary>
        /// Byte 5 holds the DivisionType code, not kilograms; for example, _10Kg is 3.
        /// </summary>
        public DivisionType Division
        {
            get
            {
                // A byte outside 0 to 6 still casts without error and simply has no named member.
                return (DivisionType)Data[5];
            }
            set
            {
                Data[5] = (byte)value;
            }
        }

        public byte VelocityValue
        {
            get
            {
                return Data[6];
            }
            set
            {
                // Values above 9 fall back to 3.
                if (value < 0 || value > 9) value = 3;
                Data[6] = value;
            }
        }

        /// <summary>
        /// Codes run through the 1, 2, 5 series: code n is the nth entry of 1, 2, 5, 10, 20, 50 and
        /// 100 kg.
        /// </summary>
        public enum DivisionType
        {
            _1Kg = 0,
            _2Kg = 1,
            _5Kg = 2,
            _10Kg = 3,
            _20Kg = 4,
            _50Kg = 5,
            _100Kg = 6
        }
    }
}
