using System;
using System.Windows.Forms;

namespace GalveDex
{
    /// <summary>
    /// Componente generico DD (virtuale) su cui si implementa un DD specifico (modello)
    /// </summary>
    public partial class Next : DPesa
    {
        #region public

        // proprietà ed oggetti

        public GalveDex.Classes.FeederMixer feederMixer;

        #endregion

        #region Construction, Destruction

        public Next()
        {
            InitializeComponent();

            PAR_CELL_CAP_CH0 = 6;       //P15
            PAR_CELL_SENS_CH0 = 7;      //P16
            PAR_CELL_COUNT_CH0 = 8;     //P17
            PAR_TEMPO_AUTO_ZERO_CH0 = 9;//P18
            PAR_NR_CALIBRAZIONE_CH0 = 11;
            PAR_DIV_PESO_CH0 = 12;
            PAR_VEL_PESO_CH0 = 13;
            PAR_DEC_PESO_CH0 = 14;
            PAR_COEFF_CONV_LK_CH0 = 15;
            PAR_RANGE_AUTO_ZERO_CH0 = 16;


            PAR_ZERO = 0;
            PAR_CAL_30 = 1;
            PAR_CALIBRAZIONE = 2;
            PAR_CAL_ZERO = 5;

            STRUTT_WEIGHT = 8;

            //DP100/150 e DP018
            feederMixer = new GalveDex.Classes.FeederMixer(this, 50, 40, 20, 40, 20);
        }

        /// <summary>
        /// Costruttore specifico del Next
        /// </summary>
        /// <param name="container"></param>
        public Next(System.ComponentModel.IContainer container) : this()
        {
            container.Add(this);
        }

        /// <summary>
        /// Classe relativa al display
        /// </summary>
        public class NextDisplay
        {
            /// <summary>
            /// Dati relativi a ciascun segmento
            /// </summary>
            public int[] Segmenti;
            /// <summary>
            /// Mask relativa agli indicatori luminosi
            /// </summary>
            public int MaskLed;
            /// <summary>
            /// Mask relativa a quali indicatori stanno lampeggiando
            /// </summary>
            public int MaskLampeggio;
            /// <summary>
            /// Stinga relativa al testo riportatao sul display
            /// </summary>
            public string Testo;
            /// <summary>
            /// Bitmap riportante l'immagine effettiva del display al momento della richiesta
            /// </summary>
            public System.Drawing.Bitmap Bmp;

            /// <summary>
            /// Costruttore base per la classe NextDisplay
            /// </summary>
            public NextDisplay()
            {
                //creo l'oggetto
                Segmenti = new int[6];
                // Bmp stays null until a snapshot builds it.
                MaskLed = 0;
                MaskLampeggio = 0;
                Testo = "";
            }
        }

        /// <summary>
        /// Access snapshot of the displayed screen
        /// </summary>
        /// <param name="display">Valid only if function returns true</param>
        /// <returns>true if success, else false</returns>
        public bool ScreenSnapshot(ref NextDisplay display)
        {
            int i;
            bool ok = true;
            //array di byte dove salvo quello che ricevo 
            byte[] BTemp = new byte[1000];
            try
            {
                // The longer timeout covers the whole multi-byte reply. It is reset after the
                // catch, so the default returns on success and failure alike.
                TimeoutRicevi(3000);
                InviaRicevi("DD.SCRCOPY\r", -1);
                //alttro comando ed estarzione dei valori
                for (i = 0; i < 32; i++)
                {
                    // The reply starts with a 32-byte header of eight 4-byte integers: six segment
                    // words, then the lamp mask, then the blink mask.
                    BTemp[i] = LeggiByteGrezzo();
                }
                
                // BitConverter uses the machine's byte order, so these values assume a
                // little-endian host. A null display, or a Segmenti shorter than six, lands in the
                // catch and returns false.
                display.Segmenti[0] = BitConverter.ToInt32(BTemp, 0);
                display.Segmenti[1] = BitConverter.ToInt32(BTemp, 4);
                display.Segmenti[2] = BitConverter.ToInt32(BTemp, 8);
                display.Segmenti[3] = BitConverter.ToInt32(BTemp, 12);
                display.Segmenti[4] = BitConverter.ToInt32(BTemp, 16);
                display.Segmenti[5] = BitConverter.ToInt32(BTemp, 20);
                display.MaskLed = BitConverter.ToInt32(BTemp, 24);
                display.MaskLampeggio = BitConverter.ToInt32(BTemp, 28);

                // The display is 192 columns by 32 rows. After the header, 768 bytes are read
                // straight from the stream: 4 bands × 192 columns × 1 byte.
                display.Bmp = new System.Drawing.Bitmap(192, 32);

                //riga
                for(int riga=0; riga<4; riga++)
                {
                    //colonna
                    for(int colonna=0; colonna<192; colonna++)
                    {
                        //leggio 1 byte
                        byte B = LeggiByteGrezzo();
                        for (byte j = 0; j < 8; j++)
                        {
                            // Bit 7 is the top pixel of the 8-row band, so byte 0x80 in band 1
                            // sets only row 8 of that column.
                            byte Px = (byte)(B & (byte)(1 << (7-j)));
                            System.Drawing.Color C = System.Drawing.Color.White;
                            
                            if(Px != 0)
                                C = System.Drawing.Color.Black;

                            display.Bmp.SetPixel(colonna, riga * 8 + j, C);
                        }
                    }
                }
            }
            catch
            {
                // Any failure, including a short read, gives false. By then display may already
                // hold some new values.
                ok = false;
            }
            DefaultTimeoutRicevi();
            return ok;
        }

        /// <summary>
        /// Funzione che restituisce l'oggetto FeederMixer appartenente al DD
        /// </summary>
        /// <returns></returns>
        public override GalveDex.Classes.FeederMixer GetFeederMixer()
        {
            return feederMixer;
        }
        #endregion
    }
}
