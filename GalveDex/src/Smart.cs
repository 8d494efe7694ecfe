/*
 * Describes a Smart device on top of DPesa. The constructor sets its inherited parameter indices
 * to the consecutive values 0 to 9, and ScreenSnapshot copies the device's display into a
 * SmartDisplay. The snapshot sets a 3000 ms receive timeout, sends the SCRCOPY command, reads 24
 * raw bytes and splits them into display fields, then restores the default timeout whether or not
 * a step threw.
 */
using System;

namespace GalveDex
{
    /// <summary>
    /// Descrizione di una pesa Smart
    /// </summary>
    public class Smart : DPesa
    {
        #region Display
        public class SmartDisplay
        {
            /// <summary>
            /// Four 32-bit words hold 128 segment bits, filled from bytes 0 to 15 of the snapshot.
            /// </summary>
            public Int32[] Segmenti; ///128 bits 4x<Int32>
            public Int16 MaskLed;
            public Int16 MaskLampeggio;
            public String Testo;

            public SmartDisplay()
            {
                Segmenti = new Int32[4];
                MaskLed = 0;
                MaskLampeggio = 0;
                Testo = "";
            }
        }
        #endregion

        #region Const-Enum
        public enum Tasti
        {
            MENU,
            PLAY,
            OK,
            UP,
            DOWN
        }

        #endregion

        #region Costruttori

        public Smart() :
            base()
        {
        // init parametri
            PAR_DIV_PESO_CH0 = 0;
            PAR_VEL_PESO_CH0 = 1;
            PAR_NR_CALIBRAZIONE_CH0 = 2;
            PAR_DEC_PESO_CH0 = 3;
            PAR_COEFF_CONV_LK_CH0 = 4;
            PAR_CELL_COUNT_CH0 = 5;
            PAR_CELL_CAP_CH0 = 6;
            PAR_CELL_SENS_CH0 = 7;
            PAR_RANGE_AUTO_ZERO_CH0 = 8; 
            PAR_TEMPO_AUTO_ZERO_CH0 = 9; 

        }
        #endregion


        public bool ScreenSnapshot(ref SmartDisplay display)
        {
            int i;
            bool ok = true;
            byte[] buffer = new byte[25];
            try
            {
                TimeoutRicevi(3000);
                InviaRicevi("DD.SCRCOPY\r", -1);

                for (i = 0; i < 24; i++)
                {
                    buffer[i] = LeggiByteGrezzo();
                }
                display.Segmenti[0] = BitConverter.ToInt32(buffer, 0);
                display.Segmenti[1] = BitConverter.ToInt32(buffer, 4);
                display.Segmenti[2] = BitConverter.ToInt32(buffer, 8);
                display.Segmenti[3] = BitConverter.ToInt32(buffer, 12);
                // Bytes 16 to 19 become hex text such as "0A-1B-2C-3D", not characters; bytes 20
                // to 23 give the two masks, read in the machine's byte order as BitConverter does.
                // Any exception returns false, and fields already filled keep their new values.
                display.Testo = BitConverter.ToString(buffer, 16, 4);
                display.MaskLed = BitConverter.ToInt16(buffer, 20);
                display.MaskLampeggio = BitConverter.ToInt16(buffer, 22);
            }
            catch
            {
                ok = false;
            }
            DefaultTimeoutRicevi();
            return (ok);
        }
    }
}
