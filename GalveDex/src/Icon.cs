/*
 * Talks to a terminal over the DDevice command link. It reads and writes the monochrome LCD as raw
 * bit-packed bytes, reads hardware statistics and polls the dosing status. ScreenSnapshot reads
 * the hardware version first and stores in IsIconJ which of two pixel layouts to decode, while
 * ScreenSend always uses the 64x240 column layout. Both screen methods raise the receive timeout
 * to 3000 and restore the default afterwards, even on failure. ProTerminalAttendiStatus repeatedly
 * calls ProTerminalLeggiStatus and stops early when IsOperazioneTerminata is set.
 */
using System;
using System.Drawing;
using System.Net.Sockets;
using System.Threading;

namespace GalveDex
{
////////////////////////////////////////////////////////////////////////////////
// 
//  Icon.C
//  
////////////////////////////////////////////////////////////////////////////////

	public class Icon : DDevice
	{
		#region .:: DEFINIZIONI ::.

#pragma warning disable 1591
        public GalveDex.Classes.FeederMixer feederMixer;

        public Spreader Spreader;

        public const int HW040_00 = 1;
		public const int HW040_01 = 2;
        /// <summary>
        /// ScreenSnapshot compares this value with HW_VER to set IsIconJ.
        /// </summary>
        public const int HW053_01 = 50;

        public enum Tasti { T1=0, T2=1, T3=2, T4=3, T5=4, T6=5, T7=6, T8=7, T9=8, T10=9,
			                T11=10, T12=11, T13=12, T14=13, T15=14, T16=15, OFF=16 };
		#endregion

		#region .:: FIELDS ::.

		public DDEasyFiles ddEasyFiles;

		/// <summary>
		/// Set by ScreenSnapshot from the hardware version; true selects the 64x144 layout with
		/// vertical pixel bytes.
		/// </summary>
		public bool IsIconJ = true;
#pragma warning restore 1591

		#endregion

		#region .:: COSTRUTTORI/DISTRUTTORI ::.

		public Icon()
		{
			FW_ADDR_BASE = 0xF80000;
            ddEasyFiles = new DDEasyFiles(this);
            feederMixer = new GalveDex.Classes.FeederMixer(this, 50, 40, 20, 40, 20);
            Spreader = null;
		}
		#endregion

		#region .:: PUBLIC METHODS ::.

        public override bool ScreenSnapshot(ref Bitmap bmp)
		{
			const int LCD_WIDTH = 64;
			int i, j;
			byte ch1,ch2;
			Color c;
			bool ok = true;

			try {
				HW_VER = Convert.ToInt16(Get("F80101", 1), 16);
				if (HW_VER == HW053_01)
					IsIconJ = true;
				else
					IsIconJ = false;
				//tempo limitato per scaricare una snapshot
				TimeoutRicevi(3000);
				InviaRicevi("DD.SCRCOPY\r", -1);
                if (!IsIconJ) {
                    // This layout is 1920 bytes: eight byte-columns, each read top to bottom over
                    // 240 rows. In each byte the most significant bit is the leftmost of eight
                    // pixels, so 0x80 at i=1, j=0 blackens only pixel (8,0).
                    bmp = new Bitmap(LCD_WIDTH, 240);
                    for (i = 0; i < LCD_WIDTH / 8; i++) 
                        for (j = 0; j < 240; j++) {
						    ch1 = LeggiByteGrezzo();
						    for (int k = 0; k < 8; k++) {
							    ch2 = (byte)(ch1 & (byte)(1 << (7 - k)));
							    c = Color.White;
							    if (ch2 != 0)
								    c = Color.Black;
							    bmp.SetPixel(i * 8 + k, j, c);
						    }
					    }
                }
                else {
                    // This layout is 1152 bytes: 18 bands of eight rows, each read left to right
                    // over 64 columns. Each byte is a vertical strip whose most significant bit is
                    // the band's top row, so 0x01 at i=2, j=5 blackens only pixel (5,23).
                    bmp = new Bitmap(LCD_WIDTH, 144);
                    for (i = 0; i < 144/8 ; i++) 
                        for (j = 0; j < LCD_WIDTH; j++) {
						    ch1 = LeggiByteGrezzo();
						    for (int k = 0; k < 8; k++) {
							    ch2 = (byte)(ch1 & (byte)(1 << (7 - k)));
							    c = Color.White;
							    if (ch2 != 0)
								    c = Color.Black;
							    bmp.SetPixel(j , i * 8 + k, c);
						    }
					    }
                }
			}
			catch {
				// Any exception above, including a version reply that is not hexadecimal, becomes
				// false, and the timeout is still restored below.
				ok = false;
			}
			DefaultTimeoutRicevi();
			return(ok);
		}

		public override bool ScreenSend(ref Bitmap bmp)
		{
			const int LCD_WIDTH = 64;
			int i, j;
			byte ch;
			Color c;
            bool ok = true, IsMonoChrome = true;
            byte[] buffer= new byte[2];

			try {
                //tempo limitato per scaricare una snapshot
                TimeoutRicevi(3000);
				InviaRicevi("DD.SCRPASTE\r", -1);

			    // Packs the bitmap in the same order as the 64x240 snapshot layout, one byte per
			    // write. A bitmap smaller than 64x240 makes GetPixel throw, and the method returns
			    // false.
			    if ( IsMonoChrome ) { 
                    for (i = 0; i < LCD_WIDTH / 8; i++) 
                        for (j = 0; j < 240; j++) {
                            ch = 0;
                            for (int k = 0; k < 8; k++) {
                                c = bmp.GetPixel(i * 8 + k, j);
                                byte bit = 0;
                                // Only exactly opaque black counts as a set bit; any other colour,
                                // near-black included, sends 0.
                                if(c.ToArgb() == Color.Black.ToArgb())
                                    bit = 1;
                                else
                                    bit = 0;
                                ch = (byte)(ch | (bit << (7 -k)));
                            }
                            buffer[0] = ch;
						    ddStream.Write(buffer, 0, 1);
					    }
                }
            }
			catch {
				ok = false;
			}
			DefaultTimeoutRicevi();
			return(ok);
		}

        /// <summary>
		/// Effettua una lettura di una delle sei configurazioni statiche dell'hardware
		/// </summary>
		/// <param name="NoStats">Numero della configurazione da 0 a 5</param>
		/// <returns>false se errore di trasmissione</returns>
		public override bool LeggiStats(int NoStats)
		{
            string strmsg = "";
            bool res = true;


            // Cases 0 to 3 only send the request and leave the result true; any number other than
            // 0 to 3 and 8 sends nothing and returns true.
            switch (NoStats) {
            case 0:
                strmsg = InviaRicevi("DD.STAT=0\r", 1);
                strmsg = strmsg.Trim();
                // causa problemi di sicronizzazione causati dal modulo remoto
                // non posso dare errore di trasmissione
                if (strmsg != "" && strmsg != "ERROR\r\n") {
                }
                break;
            case 1:
                strmsg = InviaRicevi("DD.STAT=1\r", 1);
                strmsg = strmsg.Trim();
                // causa problemi di sicronizzazione causati dal modulo remoto
                // non posso dare errore di trasmissione
                if (strmsg != "" && strmsg != "ERROR\r\n") {
                }
                break;
            case 2:
                strmsg = InviaRicevi("DD.STAT=2\r", 2);
                strmsg = strmsg.Trim();
                // causa problemi di sicronizzazione causati dal modulo remoto
                if (strmsg != "" && strmsg != "ERROR\r\n") {
                }
                break;
            case 3:
                strmsg = InviaRicevi("DD.STAT=3\r", 2);
                strmsg = strmsg.Trim();
                // causa problemi di sicronizzazione causati dal modulo remoto
                if (strmsg != "" && strmsg != "ERROR\r\n") {
                }
                break;
            case 8:
                strmsg = InviaRicevi("DD.STAT=8\r", 1);
                strmsg = strmsg.Trim();
                // Stores the first three ';' separated fields in NumeroChPeso, NumeroParComuni and
                // NumeroTotaleParametri, in that order.
                if (strmsg != "" && strmsg != "ERROR" && strmsg != "EOF") {
                    string[] strs = strmsg.Split(';');
                    NumeroChPeso = StrToIntDef(strs[0], 0);
                    NumeroParComuni = StrToIntDef(strs[1], 0);
                    NumeroTotaleParametri = StrToIntDef(strs[2], 0);
                }
                else
                {
                    // An EOF reply still sets NumeroChPeso to 2 before reporting false.
                    if(strmsg == "EOF")
                        NumeroChPeso = 2;
                    res = false;
                }
                break;
            }
            
			return(res);

		}



		public bool ProTerminalLeggiStatus(ref StatiTerminal StatoTerminal, ref int StatoDosaggio,
			ref double PesoDosato)
		{
			string strmsg;
			string tmpstr;
			int px;
			
			DefaultTimeoutRicevi();
			strmsg = InviaRicevi("DD.SYS=STS1\r", 1);

			strmsg = strmsg.Trim();
			if (strmsg == "" || strmsg == "ERROR") {
				throw new DDException("STATUS Read: Error/no answer");
			}
				
			// Splits a reply such as 3;1;12.5 into state 3, dosing phase 1 and 12.5 dosed. It
			// takes the first two fields up to each ';' and converts the whole remainder with
			// StrToDouble.
			px = strmsg.IndexOf(';');
			tmpstr = strmsg.Substring(0, px);
			StatoTerminal = (StatiTerminal)StrToIntDef(tmpstr, 0);
			strmsg = strmsg.Remove(0, px + 1);
			px = strmsg.IndexOf(';');
			tmpstr = strmsg.Substring(0, px);
			StatoDosaggio = StrToIntDef(tmpstr, 0);
			strmsg = strmsg.Remove(0, px + 1);
			PesoDosato = StrToDouble(strmsg);
			return true;

		}

		public bool ProTerminalAttendiStatus(StatiTerminal StatoDaAttendere, ref double PesoDosato)
		{
			StatiTerminal StatoTerminal = StatiTerminal.IDLE;
			int StatoDosaggio = 0;
			// Each wait starts afresh: an abort ends only the wait that is running.
			IsOperazioneTerminata = false;

			try
			{
				// Sleeps 100 ms before every read, so a terminal already in the target state still
				// costs one delay. The loop ends on a matching state or when IsOperazioneTerminata
				// becomes true.
				do {
					Thread.Sleep(100);
					ProTerminalLeggiStatus(ref StatoTerminal, ref StatoDosaggio,
						ref PesoDosato);
				} while(!IsOperazioneTerminata && StatoTerminal != StatoDaAttendere);
			}
			catch
			{
				// A read error marks the operation as ended before the exception reaches the
				// caller.
				IsOperazioneTerminata = true;
				throw;
			}
			if (IsOperazioneTerminata)
				return false;
			else
				return true;
		}

        public override GalveDex.Classes.FeederMixer GetFeederMixer()
        {
            return feederMixer;
        }
        #endregion
    }
}
