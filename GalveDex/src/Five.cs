using System;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using System.Net.Sockets;
using ZedGraph;

namespace GalveDex
{
////////////////////////////////////////////////////////////////////////////////
// 
//  FIVE.C
//  
////////////////////////////////////////////////////////////////////////////////

	public class Five : DPesa
	{
#pragma warning disable 1591
        #region .:: DEFINIZIONI GLOBALI ::.
		public enum Tasti { MENU=0, PLAY=1, OK=2, UP=3, DOWN=4 };
		#endregion
#pragma warning restore 1591
        #region .:: COSTRUTTORI/DISTRUTTORI ::.

#pragma warning disable 1591
		public GalveDex.Classes.FeederMixer feederMixer;

		public Five()
		{
			PAR_DIV_PESO_CH0		= 0;
			PAR_VEL_PESO_CH0		= 1;
			PAR_NR_CALIBRAZIONE_CH0 = 2;
			PAR_DEC_PESO_CH0		= 3;
			PAR_COEFF_CONV_LK_CH0	= 4;
			PAR_CELL_COUNT_CH0		= 5;
			PAR_CELL_CAP_CH0		= 6;
			PAR_CELL_SENS_CH0		= 7;
			PAR_RANGE_AUTO_ZERO_CH0 = 8;
			PAR_TEMPO_AUTO_ZERO_CH0 = 9;
			feederMixer = new GalveDex.Classes.FeederMixer(this, 50, 40, 20, 40, 20);
		}
#pragma warning restore 1591
		#endregion

        #region .:: METHOD ::.

        /// <summary>
        /// Metodo che restituisce lo stato corrente del terminale
        /// </summary>
        /// <param name="StatoTerminal">Enumerazione che rappresenta lo stato corrente del terminale</param>
        /// <param name="StatoDosaggio">intero che rappresenta la fase di erogazione corrente</param>
        /// <param name="PesoDosato">Double che rappresenta il peso dosato finora</param>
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
				
			px = strmsg.IndexOf(';');
			tmpstr = strmsg.Substring(0, px);
			// An unparsable field becomes 0 and is cast to StatiTerminal without a range check.
			StatoTerminal = (StatiTerminal)StrToIntDef(tmpstr, 0);
			strmsg = strmsg.Remove(0, px + 1);
			px = strmsg.IndexOf(';');
			tmpstr = strmsg.Substring(0, px);
			StatoDosaggio = StrToIntDef(tmpstr, 0);
			strmsg = strmsg.Remove(0, px + 1);
			PesoDosato = StrToDouble(strmsg);
			return true;

		}

        /// <summary>
        /// Metodo che ciclicamente interroga lo stato del terminale finchè non si raggiunge quello desiderato
        /// </summary>
        /// <param name="StatoDaAttendere">Enumerazione che rappresenta lo stato che deve raggiungere il terminale</param>
        /// <param name="PesoDosato">Double che rappresenta il peso dosato finora</param>
        public bool ProTerminalAttendiStatus(StatiTerminal StatoDaAttendere, ref double PesoDosato)
		{
			StatiTerminal StatoTerminal = StatiTerminal.IDLE;
			int StatoDosaggio = 0;
			// Each wait starts afresh: an abort ends only the wait that is running.
			IsOperazioneTerminata = false;

			try
			{
				do {
					Thread.Sleep(100);
					ProTerminalLeggiStatus(ref StatoTerminal, ref StatoDosaggio,
						ref PesoDosato);
				} while(!IsOperazioneTerminata && StatoTerminal != StatoDaAttendere);
			}
			catch
			{
				// Setting the flag before rethrowing makes a read failure count as an ended
				// operation.
				IsOperazioneTerminata = true;
				throw;
			}
			if (IsOperazioneTerminata)
				return false;
			else
				return true;
		}

        /// <summary>
        /// Metodo che restituisce il feedermixer relativo
        /// </summary>
        public override GalveDex.Classes.FeederMixer GetFeederMixer()
		{
			return feederMixer;
		}

		#endregion
	}
}
