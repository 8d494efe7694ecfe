/*
 * Keeps a list of the device's easy files and moves them over the owner's link. LeggiListaFile
 * sends "DD.FILE=0" and turns the reply into ListaFile, and the index-based FileDownload and
 * CheckFileDeviceUpdate read entries from that list, so it must be filled first (FileUpload(int)
 * refills it itself). Each transfer sends a DD command through the owner, then starts an XModem
 * worker thread and polls its bResult once a second, moving a progress form until bResult leaves
 * 0.
 */
using System;
using System.Globalization;

namespace GalveDex
{
	/// <summary>
	/// Class that manage DiagnosticAddOn easy device prop computing it on EasyFile Data
	/// </summary>
	public class DDEasyFiles
	{
		/// <summary>
		/// Indexed by each record's Tipo to set TipoStr; the 33 entries cover Tipo 0 to 32, and any
		/// other value throws inside LeggiListaFile, which then returns false.
		/// </summary>
		private string[] ListaTipiLin =
		{
			"none ","Lin RELE Board ","Lin 4-20mA Input Board ","DISPRIP    ","16INPUT    ","Hydra ","Weight Module ","H-Block SPREADER   ","Lin Node PBOX       ","Lin Node MOTRETE    ","MOD_EV     ","Lin Node Digital Input ","Lin Node MOTFILO    ","Lin Node ACTUATOR   ","Remote Viewer " , "LIN Node Buzzer ","BigBlock   ","H-Block BALE WRAPPER ","BigBlock SPREADER","BigBlock TANKER  ","H-Block TANKER  ","Bucket  ", "A-Block","unknown","unknown","unknown","unknown","unknown","unknown","unknown","unknown","unknown","unknown"
		};


		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="own">Base object</param>
		public DDEasyFiles(DDevice own)
		{
			owner = own;
			ListaFile = new System.Collections.Generic.List<EasyFile>();
		}


		/// <summary>
		/// File download from DDevice
		/// </summary>
		/// <param name="fileNo">File number</param>
		public void FileDownload(int fileNo)
		{
			// fileNo is a position in ListaFile, not the device file number; an empty or short
			// list throws here.
			EasyFile ef = ListaFile[fileNo];
			FileDownload(ef.PercorsoFileOrigine, ef.Numero, ef.Media, ef.StartAdd);
		}

		/// <summary>
		/// File download to DD
		/// </summary>
		/// <param name="FileName">Source file</param>
		/// <param name="fileNo">File number</param>
		/// <param name="media">Media used</param>
		/// <param name="StartAdd">File starting address</param>
		public void FileDownload(string FileName, int fileNo, int media, int StartAdd)
		{
			System.Threading.Thread trd;
			DDevice.ThreadXModem xm;
			int icount = -2;


			xm = new DDevice.ThreadXModem(FileName, owner);

			// Example: file 1, media 4, start 786432, 5000-byte file sends "DD.DWLOAD=1 4 000C0000
			// 00001388".
			owner.Invia(string.Format("DD.DWLOAD={0:d1} {1:d1} {2:X8} {3:X8}\r", fileNo, media, StartAdd, xm.DataFileLength));
			xm.NoCommand = true;

			trd = new System.Threading.Thread(new System.Threading.ThreadStart(xm.ThreadProc));

			FormProg form = new FormProg();
			form.Show();
			form.Testo("Wait please.");
			// The bar counts kilobytes plus one, so 5000 bytes gives 4 + 1 = 5 steps.
			form.SettaBarra((Int32)(xm.DataFileLength / 1024) + 1);
			trd.Start();

			// Blocks the caller until the worker sets bResult; icount starts at -2, so the first
			// pass always redraws, and later passes only when ProgressKb changed.
			while (xm.bResult == 0)
			{
				System.Threading.Thread.Sleep(1000);
				if (icount != xm.ProgressKb)
				{
					form.Barra(xm.ProgressKb);
					System.Windows.Forms.Application.DoEvents();
				}
				icount = xm.ProgressKb;
			}

			// 3 means done, 2 stopped by the user, 1 or any other value an error.
			switch (xm.bResult)
			{
				case 3:
					form.Testo("File downloaded.");
					break;
				case 2:
					form.Testo("Terminate by user.");
					break;
				case 1:
				default:
					form.Testo("Error.");
					break;
			}
			owner.DefaultTimeoutRicevi();
			form.Close();

		}


		/// <summary>
		/// File upload to DD
		/// </summary>
		/// <param name="fileNo">File number</param>
		//--------------------------------------
		public void FileUpload(int fileNo)
		{
			// Refreshes the list so Size is current; a Size of 0 makes the read cover the whole
			// MaxSize slot.
			LeggiListaFile();
			EasyFile ef = ListaFile[fileNo];
			if (ef.Size == 0)
				ef.Size = ef.MaxSize;

			FileUpload(fileNo, ef.Media, ef.StartAdd, ef.Size);
		}


		/// <summary>
		/// File upload to DD
		/// </summary>
		/// <param name="fileNo">File number</param>
		/// <param name="media">Media used</param>
		/// <param name="StartAdd">File starting address</param>
		/// <param name="LenFile">File length</param>
		//--------------------------------------
		public void FileUpload(int fileNo, int media, int StartAdd, int LenFile)
		{
			System.Threading.Thread trd;
			DDevice.ThreadXModem xm;
			int icount = -2;

			System.Windows.Forms.SaveFileDialog saveFileDialog1;
			saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();

			saveFileDialog1.DefaultExt = "txt";
			saveFileDialog1.Filter = "Txt File|*.txt";
			saveFileDialog1.FileName = "REPORT.TXT";
			if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				xm = new DDevice.ThreadXModem(saveFileDialog1.FileName, owner, StartAdd, LenFile);

				// Example: media 4, start 524288, length 262144 sends "DD.UPLOAD=4 00080000
				// 00040000" and the bar gets 257 steps.
				owner.Invia(string.Format("DD.UPLOAD={0:d1} {1:X8} {2:X8}\r", media, StartAdd, LenFile));
				xm.NoCommand = true;
				trd = new System.Threading.Thread(new System.Threading.ThreadStart(xm.ThreadProcUpload));

				FormProg frmp = new FormProg("File Upload");
				frmp.Show();
				frmp.Testo("Wait please.");
				frmp.SettaBarra((LenFile / 1024) + 1);
				trd.Start();

				while (xm.bResult == 0)
				{
					System.Threading.Thread.Sleep(1000);
					if (icount != xm.ProgressKb)
					{
						frmp.Barra(xm.ProgressKb);
						System.Windows.Forms.Application.DoEvents();
					}
					icount = xm.ProgressKb;
				}

				switch (xm.bResult)
				{
					case 3:
						frmp.Testo("File sent.");
						System.Windows.Forms.Application.DoEvents();
						owner.AttendiTempo(1000);
						// Only after a good upload: waits a second, then sends "DD.FILE=1" with
						// the file number.
						owner.InviaRicevi(string.Format("DD.FILE=1 {0:d1}\r", fileNo), 1);
						break;
					default:
						frmp.Testo("Error.");
						break;
				}
				owner.DefaultTimeoutRicevi();
				frmp.Close();

			}

		}


		/// <summary>
		/// Read Easy Files list from DDevice
		/// </summary>
		//--------------------------------------
		public bool LeggiListaFile()
		{
			bool ret = true;
			NumberFormatInfo provider = new CultureInfo("en-US", false).NumberFormat;
			provider.NumberDecimalSeparator = ".";


			// pulisce la lista file
			ListaFile.Clear();

			// invia comando di lettura lista file
			string risposta = owner.InviaRicevi("DD.FILE=0\r", 8).Trim();
			if (risposta == "")
			{
				return false;
			}

			// An ERROR reply yields two fixed entries, files 0 and 1, with Used 170, media 4,
			// 262144 bytes each, starting at 524288 and 786432, and counts as success.
			if (risposta == "ERROR")
			{
				EasyFile ef = new EasyFile();

				ef.Numero = 0;
				ef.Used = 170;
				ef.Media = 4;
				ef.StartAdd = 524288;
				ef.MaxSize = 262144;
				ef.Size = 0;
				ef.Tipo = 0;
				ef.Nome = "";
				ListaFile.Add(ef);
				ef = new EasyFile();
				ef.Numero = 1;
				ef.Used = 170;
				ef.Media = 4;
				ef.StartAdd = 786432;
				ef.MaxSize = 262144;
				ef.Size = 0;
				ef.Tipo = 0;
				ef.Nome = "";
				ListaFile.Add(ef);
				return true;
			}


			// Each CR-separated line holds semicolon fields: number and Tipo in decimal; Used,
			// media, start, max size and size in hex; then an optional name. A bad line stops
			// parsing and returns false, keeping entries already added.
			try
			{
				// spezza la stringa in tante righe separate da CR
				string[] strrighe = risposta.Split(new char[] { '\r' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string strriga in strrighe)
				{
					EasyFile ef = new EasyFile();
					string[] strParti = strriga.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
					ef.Numero = Convert.ToInt32(strParti[0].Trim());
					ef.Used = Convert.ToInt32(strParti[1].Trim(), 16);
					ef.Media = Convert.ToInt32(strParti[2].Trim(), 16);
					ef.StartAdd = Convert.ToInt32(strParti[3].Trim(), 16);
					ef.MaxSize = Convert.ToInt32(strParti[4].Trim(), 16);
					ef.Size = Convert.ToInt32(strParti[5].Trim(), 16);
					ef.Tipo = Convert.ToInt32(strParti[6].Trim());
					ef.TipoStr = ListaTipiLin[ef.Tipo];

					// Installed device config problem (rel 0.23 or previus). In this case the standard easy device file address
					// is not used; so we set the correct values
					if ((ef.Used == 0xff) && (ef.Media == 0xff) && ef.Tipo > 0)
					{
						if (ef.Numero == 0)
						{
							ef.Used = 170;
							ef.Media = 4;
							ef.StartAdd = 524288;
							ef.MaxSize = 262144;
						}
						if (ef.Numero == 1)
						{
							ef.Used = 170;
							ef.Media = 4;
							ef.StartAdd = 786432;
							ef.MaxSize = 262144;
						}
					}
					// The name is the eighth field; because empty fields are dropped by the split,
					// a missing or empty name leaves it blank.
					try
					{
						ef.Nome = strParti[7];
					}
					catch
					{
						ef.Nome = "";
					}

					// aggiunge file in lista files
					ListaFile.Add(ef);
				}
			}
			catch
			{
				ret = false;
			}
			return ret;
		}


		/// <summary>
		/// Returns true when the update file's Proj contains the tag mapped from the entry's Tipo;
		/// Tipo 5 also accepts Sw035, Sw030 or Sw038, Tipo 22 also XBLK, and unlisted types look
		/// for "xxx". Any exception shows its message and returns false.
		/// </summary>
		public bool CheckFileDeviceUpdate(int nfile, string filename)
		{
			bool ret = false;
			try
			{
				EasyFile easyfileToUpdate = ListaFile[nfile];

				GardaLia.DDVersion ddv = new GardaLia.DDVersion();

				// read ddupdatefile
				GardaLia.DDVersion.UpdateFileInfo updatefile = ddv.LeggiFileUpdateInfo(filename);

				#region Check project/board type
				string devType = "xxx";

				switch (easyfileToUpdate.Tipo)
				{
					case 6:
						devType = "WM";
						break;
					case 7:
					case 17:
					case 20:
						devType = "Sprd";
						break;
					case 16:
					case 18:
					case 19:
						devType = "BBLK";
						break;
					case 5:
						devType = "Sw039";
						if (updatefile.Proj.Contains("Sw035")) ret = true;
						if (updatefile.Proj.Contains("Sw030")) ret = true;
						if (updatefile.Proj.Contains("Sw038")) ret = true;
						break;
					case 21:
						devType = "ABLK";
						break;
					case 22:
						devType = "ABLK";
						if (updatefile.Proj.Contains("XBLK")) ret = true;
						break;
				}
				if (updatefile.Proj.Contains(devType)) ret = true;
				#endregion

			}
			catch (Exception er)
			{
				ret = false;
				System.Windows.Forms.MessageBox.Show(er.Message);
			}
			return ret;
		}


		#region Dichiarazioni
		/// <summary>
		/// Positions here are the indexes every method takes; LeggiListaFile clears and rebuilds
		/// it.
		/// </summary>
		public System.Collections.Generic.List<EasyFile> ListaFile;
		private DDevice owner;
		#endregion


	} // Class DDEasyFiles


} // Nemespace
