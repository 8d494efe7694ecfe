namespace GalveDex
{
    using System;
    using System.IO;

    public class DPesa : DDevice
	{
		/// <summary>
		/// Without a weight structure the address is this offset plus the channel number, so the
		/// step of 4 fits channels 0 to 3; channel 4 would land on the next parameter's offset.
		/// </summary>
		protected int PAR_DIV_PESO_CH0=0;
		protected int PAR_VEL_PESO_CH0=4;
		protected int PAR_NR_CALIBRAZIONE_CH0=8;
		protected int PAR_DEC_PESO_CH0=12;
		protected int PAR_COEFF_CONV_LK_CH0=16;
		protected int PAR_CELL_COUNT_CH0=20;
		protected int PAR_CELL_CAP_CH0=24;
		protected int PAR_CELL_SENS_CH0=28;
		protected int PAR_RANGE_AUTO_ZERO_CH0=32;
		protected int PAR_TEMPO_AUTO_ZERO_CH0=36;

		/// <summary>
		/// These stay zero here; a zero STRUTT_WEIGHT selects the flat parameter and EEPROM path in
		/// every accessor below.
		/// </summary>
		protected int PAR_ZERO=0;
		protected int PAR_CALIBRAZIONE=0;
		protected int PAR_CAL_30=0;
		protected int PAR_CAL_ZERO=0;
		protected int STRUTT_WEIGHT=0;

		private System.ComponentModel.IContainer components = null;


        #region Peso totale
        public virtual bool LeggiPesoTotale(int NumCanale, ref double Peso)
		{
			string	DataRead="";
			string	Send;

            DefaultTimeoutRicevi();
            // The P command takes a 1-based channel, so channel 0 sends "P1\r\n"; d1 sets only a
            // minimum width, so channel 9 sends "P10".
            Send = string.Format("P{0:d1}\r\n",NumCanale+1);

            DataRead = InviaRicevi(Send,1);
			if (DataRead!="")
			{
				try 
				{
					// On an empty or unparsable reply the method returns false and Peso keeps its
					// previous value.
					Peso = DDevice.StrToDouble(DataRead);
					return true;
				} 
				catch { return false; }
			}
			else	
				return false;
		}
		#endregion

		#region Azzeramento
		public bool AzzeraPeso(int NumCanale)
		{
			string	Send;
			string Receive;
			bool DataAvail = false;

			// DD.CMD commands take the channel 0-based, unlike the P command.
			Send="DD.CMD=Z " + NumCanale.ToString() + "\r";
			Receive = InviaRicevi(Send,1);
			if (Receive.Trim() =="OK") DataAvail = true;
			return DataAvail;
		}
		#endregion
		#region Inizializzazione
		public bool InizializzaPeso()
		{
			string	Send;
			string Receive;
			bool DataAvail = false;

			Send="DD.CMD=I 0\r";
			Receive = InviaRicevi(Send,1);
			if (Receive.Trim() =="OK") DataAvail = true;
			return DataAvail;
		}
		#endregion
		#region Calibrazione
		public bool SysCalZero(int NumCanale)
		{
			string	Send;
			string Receive;
			bool DataAvail = false;

			Send="DD.CMD=y " + NumCanale.ToString() + "\r";
			Receive = InviaRicevi(Send,1);
			if (Receive.Trim() =="OK") DataAvail = true;
			return DataAvail;
		}
		public bool SysCal30(int NumCanale)
		{
			string	Send;
			string Receive;
			bool DataAvail = false;

			Send="DD.CMD=Y " + NumCanale.ToString() + "\r";
			Receive = InviaRicevi(Send,1);
			if (Receive.Trim() =="OK") DataAvail = true;
			return DataAvail;
		}
		public bool ForzaCalibrazioneDaTabella(int NumCanale, int NumCalibrazione)
		{
			string	Send;
			string Receive;
			bool DataAvail = false;

			// The table number must be stored before the F command, which acts on the stored
			// value.
			ScriviParPeso(PAR_NR_CALIBRAZIONE_CH0 ,NumCanale, NumCalibrazione);

			Send="DD.CMD=F " + NumCanale.ToString() + "\r";
			Receive = InviaRicevi(Send,1);
			if (Receive.Trim() =="OK") DataAvail = true;
			return DataAvail;
		}

		private void LeggiParPeso(int nPar, int nCanale, ref double val)
		{
			if (this.STRUTT_WEIGHT != 0)
			{
				Parametro pp = new Parametro();
				pp.Struttura = this.STRUTT_WEIGHT;
				pp.IndiceStruttura = nCanale;
				pp.Numero = nPar;
				LeggiParametroStruttura(ref pp);
				val = pp.Valore;
			}
			else
			{
				LeggiParametro(nPar+nCanale, ref val);
			}
		}
		private void ScriviParPeso(int nPar, int nCanale, double val)
		{
			if (this.STRUTT_WEIGHT != 0)
			{
				Parametro pp = new Parametro();
				pp.Struttura = this.STRUTT_WEIGHT;
				pp.IndiceStruttura = nCanale;
				pp.Numero = nPar;
				// The entry is read first so its other fields go back to the device unchanged with
				// the new Valore.
				LeggiParametroStruttura(ref pp);
				pp.Valore = val;
				ScriviParametroStruttura(pp);
			}
			else
			{
				ScriviParametro(nPar+nCanale, val);
			}
		}
		public bool ForzaCalibrazioneDaParametri(int NumCanale, int NumCelle, int NumDecimali, double Capacita, double Sensibilita)
		{
			string	Send;
			string Receive;
			bool DataAvail = false;

			// All four cell values must be stored before the R command recalculates from them.
			ScriviParPeso(PAR_CELL_COUNT_CH0 ,NumCanale, NumCelle);
			ScriviParPeso(PAR_DEC_PESO_CH0, NumCanale, NumDecimali);
			ScriviParPeso(PAR_CELL_CAP_CH0, NumCanale, Capacita);
			ScriviParPeso(PAR_CELL_SENS_CH0, NumCanale, Sensibilita);
			
			Send="DD.CMD=R " + NumCanale.ToString() + "\r";
			Receive = InviaRicevi(Send,1);
			if (Receive.Trim() =="OK") DataAvail = true;
			return DataAvail;
		}
		public bool LeggiCalibrazioneDaParametri(int NumCanale, out int NumCelle, out int NumDecimali, out double Capacita, out double Sensibilita)
		{
			double val = 0;

			LeggiParPeso(PAR_CELL_COUNT_CH0, NumCanale, ref val);
			NumCelle = (int) val;

			LeggiParPeso(PAR_DEC_PESO_CH0, NumCanale, ref val);
			NumDecimali = (int) val;

			LeggiParPeso(PAR_CELL_CAP_CH0, NumCanale, ref val);
			Capacita = val;

			LeggiParPeso(PAR_CELL_SENS_CH0, NumCanale, ref val);
			Sensibilita = val;

			// Returns true whatever the four reads did.
			return true;
		}
	
		public string LeggiInfoPeso(int NumCanale)
		{
			float Tara;
			float FCal30;
			float FCal2;
			float FCal08;
			float FCalUser;

			Tara = (float) LeggiTara(NumCanale);
			FCal30 = LeggiCal30(NumCanale); //Precaricata dalla fabbrica in EEprom
			FCalUser = (float) LeggiCalibrazione(NumCanale);
			// Scales the 3.0 mV/V user calibration down by ratio; 3000 gives 800 here and 2000 on
			// the next line.
			FCal08 = FCalUser*0.8F/3; // Calibrazione utente 800/3000;
			FCal2 = FCalUser*2/3; //Calibrazione utente 2000/3000

			string InfoPeso="Tare = " + Tara.ToString() + "\r\n\r\n";
			InfoPeso += "Converter (3.0 mV/V) = " + FCal30.ToString();
			InfoPeso += "\r\n\r\n";
			InfoPeso += "Cal.User (3.0 mV/V) = " + FCalUser.ToString() +"\r\n";
			InfoPeso += "Cal.User (2.0 mV/V) = " + FCal2.ToString() +"\r\n";
			InfoPeso += "Cal.User (0.8 mV/V) = " + FCal08.ToString() +"\r\n";

			return InfoPeso;
		}
		#endregion

		#region Lettura Nome Impianto
		public string LeggiNomeImpianto(int NumCanale)
		{
			string	Send;
			string	Risposta;

			// The G request has no space before the channel, while the S write below has one.
			Send="DD.NAME=G"+NumCanale.ToString()+"\r";
			Risposta = InviaRicevi(Send,1);
			return Risposta.Trim();
		}
		#endregion

		#region Scrivi Nome Impianto
		public bool ScriviNomeImpianto(int NumCanale, string NomeImpianto)
		{
			string	Send;
			string	Receive;
			bool DataAvail = false;

			// Longer names are cut to 18 characters without trimming; shorter or equal ones are
			// trimmed and padded with spaces, so the field is always exactly 18 characters.
			if (NomeImpianto.Length>18) 
				NomeImpianto = NomeImpianto.Substring(0,18);
			else 
			{
				string s1 = NomeImpianto.Trim();
				NomeImpianto = s1.PadRight(18,(char) 0x20);
			}

			Send="DD.NAME="+
				"S"+NumCanale.ToString()+" "+
				NomeImpianto +
				"\r";
			Receive=InviaRicevi(Send,1);
			if (Receive.Trim() =="OK") DataAvail = true;
			return DataAvail;
		}
		#endregion

		#region Lista calibrazioni
		public string[] LeggiListaCalibrazioni()
		{
			string buffer="";
			string[] stringSeparators = new string[] {"\r", "\n"}; //Separatore di righe windows 

			buffer=InviaRicevi("DD.STAT=7\r",50);

			buffer=buffer.Trim();

			//Lista salvata in buffer separata da \r e da \n
			string[] fields = buffer.Split( stringSeparators, System.StringSplitOptions.RemoveEmptyEntries );
			return fields;
		}
		#endregion
		#region Tara
		public double LeggiTara(int NumCanale)
		{
			double Tara = 0;
			int	n;
			int Start;

			// Per-channel EEPROM block: tare float at 1152 + 64·channel, Cal30 int at +4, user
			// calibration float at +8; channel 2's tare is at 1280.
			n = NumCanale * 64;
			Start = 1152; // Prima di questa locazione ci sono le info per la seriale 1, la velocità dei display e le info databus. 
						   // A partire da qui ci sono le info per il canale 0. Ogni canale occupa 64 bytes.  

			if (this.STRUTT_WEIGHT == 0)
				Tara =  LeggiEEPromFloat(Start+n);
			else 
				LeggiParPeso(PAR_ZERO, NumCanale, ref Tara);

			return Tara;
		}
		public bool ScriviTara(int NumCanale, double Tara)
		{
			if (this.STRUTT_WEIGHT == 0)
			{
				// Only the first 4 bytes are filled (little-endian float) and only those 4 are
				// written to the EEPROM.
				byte[] buffer = new byte[9];
				int n;
				int Start;

				n = NumCanale * 64;
				Start = 1152; // Prima di questa locazione ci sono le info per la seriale 1, la velocità dei display e le info databus. 
						   // A partire da qui ci sono le info per il canale 0. Ogni canale occupa 64 bytes.  
   
				MemoryStream stream = new MemoryStream(buffer, true);
   
				BinaryWriter bwriter = new BinaryWriter(stream);
				bwriter.Write((float) Tara);
				ScriviEEProm(ref buffer ,Start+n ,4);
			}
			else
				ScriviParPeso(PAR_ZERO, NumCanale ,Tara);

			return true;
		}
		#endregion
		#region Calibrazione a 3.0mV/V
		public int LeggiCal30(int NumCanale)
		{
			int Cal30 = 0;
			int n;
			int Start;

			n = NumCanale * 64;
			Start = 1156; // Prima di questa locazione ci sono le info per la seriale 1, la velocità dei display e le info databus. 
						   // A partire da qui ci sono le info per il canale 0. Ogni canale occupa 64 bytes.  

			if (this.STRUTT_WEIGHT == 0)
				Cal30 = LeggiEEPromInt32(Start+n);
			else 
			{
				double val = 0;
				LeggiParPeso(PAR_CAL_30, NumCanale, ref val);
				Cal30 = (int) val;
			}
			
			return Cal30;
		}
		public bool ScriviCal30(int NumCanale, int cal30)
		{
			if (this.STRUTT_WEIGHT == 0)
			{
				// Same layout as the tare, 4 bytes later; the int is written little-endian.
				byte[] buffer = new byte[9];
				int n;

				int Start;

				n = NumCanale * 64;
				Start = 1156; // Prima di questa locazione ci sono le info per la seriale 1, la velocità dei display e le info databus. 
						   // A partire da qui ci sono le info per il canale 0. Ogni canale occupa 64 bytes.  
   
				MemoryStream stream = new MemoryStream(buffer, true);
   
				BinaryWriter bwriter = new BinaryWriter(stream);
				bwriter.Write(cal30);
				ScriviEEProm(ref buffer ,Start+n ,4);
			}
			else
				ScriviParPeso(PAR_CAL_30, NumCanale, cal30);

			return true;
		}
		#endregion
		#region Calibrazione generica
		public double LeggiCalibrazione(int NumCanale)
		{
			double Calibrazione;
			int	n;

			int Start;

			n = NumCanale * 64;
			Start = 1160; // Prima di questa locazione ci sono le info per la seriale 1, la velocità dei display e le info databus. 
						   // A partire da qui ci sono le info per il canale 0. Ogni canale occupa 64 bytes.  

			if (this.STRUTT_WEIGHT == 0)
				Calibrazione =LeggiEEPromFloat(Start+n);
			else 
			{
				Calibrazione=1;
				LeggiParPeso(PAR_CALIBRAZIONE, NumCanale, ref Calibrazione);
			}
			return Calibrazione;
		}

		public int LeggiNumCalibrazione(int NumCanale)
		{
			double Calibrazione;

			Calibrazione=0;
			LeggiParPeso(PAR_NR_CALIBRAZIONE_CH0, NumCanale, ref Calibrazione);

			return (int) Calibrazione;
		}

		public bool ScriviCalibrazione(int NumCanale, double Calib)
		{
			if (this.STRUTT_WEIGHT == 0)
			{
				// Stored as a 4-byte float, so the double loses precision on the EEPROM path.
				byte[] buffer = new byte[9];
				int n;
				int Start;

				n = NumCanale * 64;
				Start = 1160; // Prima di questa locazione ci sono le info per la seriale 1, la velocità dei display e le info databus. 
						   // A partire da qui ci sono le info per il canale 0. Ogni canale occupa 64 bytes.  
   
				MemoryStream stream = new MemoryStream(buffer, true);
   
				BinaryWriter bwriter = new BinaryWriter(stream);
				bwriter.Write((float) Calib);
				ScriviEEProm(ref buffer ,Start+n ,4);
			}
			else
				ScriviParPeso(PAR_CALIBRAZIONE, NumCanale, Calib);
			return true;
		}
        #endregion

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
    }
}
