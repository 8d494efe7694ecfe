/*
 * Describes a WBox device on top of DPesa. Its parameter indices depend on a standard or wide
 * layout chosen by SetWBox, and it adds a display capture and a statistics query. The constructor
 * selects the standard layout, and callers switch to the wide one with SetWBox(true).
 * ScreenSnapshot reads the display as raw bytes into a bitmap under a longer timeout and then
 * restores the default. LeggiStats with code 8 stores the channel and parameter counts the device
 * reports, and the communication in both methods goes through the inherited InviaRicevi.
 */
using System;
using System.Drawing;

namespace GalveDex
{
    /// <summary>
    /// Descrizione di una peso WBox-P
    /// </summary>
    public  class WBox : DPesa
    {
        public Boolean IsWide;

        #region Const & Enum
        public enum Tasti
        {
            OK,
            CANCEL,
            MENU,
            OFF
        }

        #endregion

        #region Costruttori & distruttori
        public WBox() : base()
        {
          SetWBox(false);
        }
        #endregion


        /// <summary>
        /// Sets the parameter indices and STRUTT_WEIGHT for the chosen layout. The standard layout
        /// spaces ten indices four apart, from 0 to 36, with structure 0; the wide one uses indices
        /// 6 to 16 plus the calibration and zero indices, with structure 2. Fields set only in the
        /// wide branch, such as PAR_ZERO, keep their wide values if SetWBox(false) is called later.
        /// </summary>
        public void SetWBox(Boolean isWide)
        {
            IsWide = isWide;
            if (!IsWide)
            {
                PAR_DIV_PESO_CH0 = 0;
                PAR_VEL_PESO_CH0 = 4;
                PAR_NR_CALIBRAZIONE_CH0 = 8;
                PAR_DEC_PESO_CH0 = 12;
                PAR_COEFF_CONV_LK_CH0 = 16;
                PAR_CELL_COUNT_CH0 = 20;
                PAR_CELL_CAP_CH0 = 24;
                PAR_CELL_SENS_CH0 = 28;
                PAR_RANGE_AUTO_ZERO_CH0 = 32;
                PAR_TEMPO_AUTO_ZERO_CH0 = 36;

                STRUTT_WEIGHT = 0;
            }
            else
            { // wide
                PAR_CELL_CAP_CH0 = 6;
                PAR_CELL_SENS_CH0 = 7;
                PAR_CELL_COUNT_CH0 = 8;
                PAR_TEMPO_AUTO_ZERO_CH0 = 9;
                PAR_NR_CALIBRAZIONE_CH0 = 11; // wide
                PAR_DIV_PESO_CH0 = 12;        // wide
                PAR_VEL_PESO_CH0 = 13;        // wide
                PAR_DEC_PESO_CH0 = 14;        // wide
                PAR_COEFF_CONV_LK_CH0 = 15;        // wide
                PAR_RANGE_AUTO_ZERO_CH0 = 16; // wide
                PAR_ZERO = 0;                 // wide
                PAR_CAL_30 = 1;               // wide
                PAR_CALIBRAZIONE = 2;         //wide
                PAR_CAL_ZERO = 5;             // wide

                STRUTT_WEIGHT = 2;
            }
        }

        /// <summary>
        /// Reads 128 rows of 30 bytes, 3840 bytes in all, where each byte gives eight pixels with
        /// the highest bit leftmost, so bmp must be at least 240 by 128 pixels. A set bit paints
        /// black and a clear bit white; for example, byte 0xA0 at column byte 2 paints x=16 and
        /// x=18 black and x=17 and 19 to 23 white. Any exception, including one from a too-small
        /// bitmap, gives false.
        /// </summary>
        public override  bool ScreenSnapshot(ref Bitmap bmp)
        {
            int i, j;
            Color pixColor;
            bool ok = true;
            try
            {
                TimeoutRicevi(3000);
                InviaRicevi("DD.SCRCOPY\r", -1);

                for (i = 0; i < 128; i++)
                    for (j = 0; j < 30; j++)
                    {
                        byte pixel = LeggiByteGrezzo();
                        for (byte m = 0; m < 8; m++)
                        {
                            byte t = (byte)(pixel & (1 << (7 - m)));
                            pixColor = Color.White;
                            if (t != 0)
                                pixColor = Color.Black;
                            bmp.SetPixel(j * 8 + m, i, pixColor);
                        }

                    }

            }
            catch 
            { 
                ok = false; 
            }
            DefaultTimeoutRicevi();
            return (ok);
        }

        public override  bool  LeggiStats(int NoStats)
        {
            string result="";
            bool eseguito=true;

            switch (NoStats)
            {
                case 0:		    /* STATISTICHE  PESO */
                    result = InviaRicevi("DD.STAT=0\r", 1);
                    result = result.Trim();
                    if (result != "" && result != "ERROR\r\n")
                    {
                        
                    }
                    break;

                case 1:		    /* STATISTICHE  PESO */
                    result = InviaRicevi("DD.STAT=1\r", 1);
                    result = result.Trim();
                    if (result != "" && result != "ERROR\r\n")
                    {
                       
                    }
                    break;
                case 2:		    /* STATISTICHE  PESO */
                    result = InviaRicevi("DD.STAT=2\r", 2);
                    result = result.Trim();
                    if (result != "" && result != "ERROR\r\n")
                    {
                  
                    }
                    break;
                case 3:		    /* STATISTICHE  PESO */
                    result = InviaRicevi("DD.STAT=3\r", 2);
                    result = result.Trim();
                    if (result != "" && result != "ERROR\r\n")
                    {
                      
                    }
                    break;

                // The reply is split on semicolons into channel count, common parameter count and
                // total parameter count, so "2;10;40" sets 2, 10 and 40. A reply with fewer than
                // three fields throws IndexOutOfRangeException to the caller.
                case 8:
                    result = InviaRicevi("DD.STAT=8\r", 1);
                    result = result.Trim();
                    if (result != "" && result != "ERROR" && result!="EOF")
                    {
                        string[] s = result.Split(';');
                        NumeroChPeso = StrToIntDef(s[0], 0); 	            // numero di canali di peso
                        NumeroParComuni = StrToIntDef(s[1], 0);				// numero di parametri comuni
                        NumeroTotaleParametri = StrToIntDef(s[2], 0);
                    }
                    else
                    {
                        // An "EOF" reply still sets two weight channels before reporting failure;
                        // an empty or "ERROR" reply leaves the counts unchanged.
                        if( result=="EOF")
                            NumeroChPeso=2; // vedi  caso qu485 24v
                        eseguito = false;
                    }

                    break;

            }
            // Codes other than 0 to 3 and 8 send nothing and return true.
            return (eseguito);
        }
   }
}
