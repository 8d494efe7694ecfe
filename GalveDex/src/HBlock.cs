using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Net.Sockets;

#pragma warning disable 1591
namespace GalveDex
{
	/// <summary>
	/// Control unit whose set readout is the same as on Icon, including the two-channel fallback on
	/// "EOF".
	/// </summary>
	public class HBlock: DEcu
	{
		public HBlock()
		{
		}

        /// <summary>
        /// Effettua una lettura di una delle configurazioni statiche dell'hardware
        /// </summary>
        /// <param name="NoStats">Numero della configurazione da 0 a 5</param>
        /// <returns>false se errore di trasmissione</returns>
        public override bool LeggiStats(int NoStats)
		{
			string strmsg = "";
			bool res = true;

			// Sets 0 to 3 always return true because the reply is ignored; numbers that are not
			// handled send nothing and also return true.
			switch(NoStats)
			{
				case 0:
					strmsg = InviaRicevi("DD.STAT=0\r", 1);
					strmsg = strmsg.Trim();
					// causa problemi di sicronizzazione causati dal modulo remoto
					// non posso dare errore di trasmissione
					if ( strmsg != "" && strmsg != "ERROR\r\n" )
					{
					}
					break;


				case 1:
					strmsg = InviaRicevi("DD.STAT=1\r", 1);
					strmsg = strmsg.Trim();
					// causa problemi di sicronizzazione causati dal modulo remoto
					// non posso dare errore di trasmissione
					if ( strmsg != "" && strmsg != "ERROR\r\n" )
					{
					}
					break;


				case 2:
					strmsg = InviaRicevi("DD.STAT=2\r", 2);
					strmsg = strmsg.Trim();
					// causa problemi di sicronizzazione causati dal modulo remoto
					if ( strmsg != "" && strmsg != "ERROR\r\n" )
					{
					}
					break;


				case 3:
					strmsg = InviaRicevi("DD.STAT=3\r", 2);
					strmsg = strmsg.Trim();
					// causa problemi di sicronizzazione causati dal modulo remoto
					if ( strmsg != "" && strmsg != "ERROR\r\n" )
					{
					}
					break;


				case 8:
					strmsg = InviaRicevi("DD.STAT=8\r", 1);
					strmsg = strmsg.Trim();
					// A reply with fewer than three ';' separated fields returns false.
					if ( strmsg != "" && strmsg != "ERROR" && strmsg != "EOF" && strmsg.Split(';').Length >= 3)
					{
						string[] strs = strmsg.Split(';');
						NumeroChPeso = StrToIntDef(strs[0], 0);
						NumeroParComuni = StrToIntDef(strs[1], 0);
						NumeroTotaleParametri = StrToIntDef(strs[2], 0);
					}
					else
					{
						//Icon .NET EOF se non supportato ritorna che le celle sono 2
						if(strmsg == "EOF")
							NumeroChPeso = 2;
						res = false;
					}
					break;
			}
			return(res);

		}
	}
}
#pragma warning restore 1591
