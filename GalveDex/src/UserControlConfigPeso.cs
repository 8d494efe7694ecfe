/*
 * Shows and changes the weighing setup of one channel of a DPesa device: channel name, tare, zero,
 * and calibration chosen from a table, typed in by hand, derived from a master weight, or set by
 * system calibration. The index selected in cBoxCalibrazione is the channel number passed to every
 * DPesa call, and choosing a channel loads that channel's values into the controls. Each action
 * that writes tare, zero or calibration ends in ReimpostaInfoPeso, which reinitialises the weight
 * and rereads the info text. All visible texts come from the ResourceManager given to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using System.Threading;


namespace GalveDex
{
	public partial class UserControlConfigPeso : UserControl
	{
		#region Variabili Private

		private DPesa pesa;
		private ResourceManager LocRM;

		#endregion

		#region Init

		/// <summary>
		/// LocRM must be assigned before Init, because Init reads every caption from it.
		/// </summary>
		public UserControlConfigPeso(ResourceManager rm, DPesa _pesa)
		{
			InitializeComponent();

			pesa = _pesa;

			LocRM = rm;
			// Init must run before the SysCal page is removed, because it addresses that page as
			// TabPages[3].
			Init();

			// Replaces the designer's channel names with digits, so channel i shows as the
			// character '1' + i; for example, three channels give the items "1", "2" and "3".
			System.Char fromC = '1';
			cBoxCalibrazione.Items.Clear();
			for (int i = 0; i < pesa.NumeroChPeso; i++)
			{
				string temp = fromC.ToString();
				cBoxCalibrazione.Items.Add(temp);
				fromC++;
			}

			if (pesa.LivelloDiAccesso < DDevice.LivelliDiAccesso.SUPERVISOR)
			{
				// Only access levels at or above SUPERVISOR keep the system calibration page.
				tabControl2.TabPages.Remove(tabPageSysCal);
			}
		}

		/// <summary>
		/// Selects the first channel when none is selected, which raises SelectedValueChanged and
		/// loads that channel. Nothing happens when there are no channels.
		/// </summary>
		public void RefreshFocus()
		{
			if (cBoxCalibrazione.SelectedIndex == -1)
			{
				if (cBoxCalibrazione.Items.Count > 0)
				{
					cBoxCalibrazione.SelectedIndex = 0;
				}
			}
		}

		private void Init()
		{
			label11.Text = LocRM.GetString("strChannelN");

			//inizzializza tuti gli elementi della maschera
			groupBox11.Text = LocRM.GetString("strNomeCanale");
			btnLeggiNomeImpianto.Text = LocRM.GetString("strLeggi");
			btnScriviNomeImpianto.Text = LocRM.GetString("strScrivi");

			groupBox6.Text = LocRM.GetString("strInfoCalibrazione");

			groupBox8.Text = LocRM.GetString("strModificaTara");
			btnScriviTara.Text = LocRM.GetString("strScrivi");
			label3.Text = LocRM.GetString("strInfoTara");


			groupBox5.Text = LocRM.GetString("strModificaCalib");
			tabControl2.TabPages[0].Text = LocRM.GetString("strLista");
			tabControl2.TabPages[1].Text = LocRM.GetString("strManuale");
			tabControl2.TabPages[2].Text = LocRM.GetString("strPesoCampione");
			tabControl2.TabPages[3].Text = LocRM.GetString("strSistema");

			btnImpostaCalLista.Text = LocRM.GetString("strImpostaCalibrazione");
			buttonImpostaCal.Text = LocRM.GetString("strImpostaCalibrazione");
			label9.Text = LocRM.GetString("strInfoCalib");
			btnScriviPesoCampione.Text = LocRM.GetString("strScrivi");
			label10.Text = LocRM.GetString("strPesoAttuale");


			groupBox10.Text = LocRM.GetString("strAzzeramento");
			label4.Text = LocRM.GetString("strAzzPeso");
			btnAzzera.Text = LocRM.GetString("strAzzera");

			btnSysCalZero.Text = LocRM.GetString("strAzzera");
			btnSysCal30.Text = LocRM.GetString("strImposta3mV");

			label5.Text = LocRM.GetString("strCapacità");
			label6.Text = LocRM.GetString("strNCelle");
			label7.Text = LocRM.GetString("strSensibilità");
			label8.Text = LocRM.GetString("strDecimali");
		}

		#endregion

		#region Event Handlers

		private void cBoxCalibrazione_SelectedValueChanged(object sender, System.EventArgs e)
		{
			// The calibration table is read once, on the first channel selection, and the same
			// list is then kept for every channel.
			if (listBox1.Items.Count == 0)
			{
				listBox1.Items.AddRange(pesa.LeggiListaCalibrazioni());
			}
			int ch = cBoxCalibrazione.SelectedIndex;

			labInfoPeso.Text = pesa.LeggiInfoPeso(ch);

			textBoxNomeImpianto.Text = pesa.LeggiNomeImpianto(ch);

			int NCalibrazione = 0;
			NCalibrazione = pesa.LeggiNumCalibrazione(ch);
			// List entry k holds calibration number k + 1. A number of 0 sets -1 and clears the
			// selection. A number beyond the list throws, and the catch leaves the previous
			// selection in place.
			try
			{ listBox1.SelectedIndex = NCalibrazione - 1; }
			catch { }

			tabControl2.SelectedIndex = 0;

			int NumCelle;
			int NumDecimali;
			double PortataCalibrazione;
			double Sensibilita;
			// Fills the "Manually" page with the channel's current parameters, so writing them
			// back unchanged restores the same calibration.
			pesa.LeggiCalibrazioneDaParametri(ch, out NumCelle, out NumDecimali, out PortataCalibrazione, out Sensibilita);
			//impostazione textBox Manuale
			textBoxPortata.Text = Convert.ToString(PortataCalibrazione);
			textBoxSensibilita.Text = Convert.ToString(Sensibilita);
			textBoxNumCelle.Text = Convert.ToString(NumCelle);
			textBoxNumDecimali.Text = Convert.ToString(NumDecimali);
		}

		private void btnScriviTara_Click(object sender, System.EventArgs e)
		{
			// The current total weight is read whatever is entered. If the text does not parse,
			// the catch skips the write and the refresh.
			if (MessageBox.Show(LocRM.GetString("strSetTara"), LocRM.GetString("strTara"), MessageBoxButtons.OKCancel) == DialogResult.OK)
			{
				double pesoTotale = 0;
				double pesoNuovoTotale;
				double TaraNuova = 0;

				int ch = cBoxCalibrazione.SelectedIndex;

				//legge peso attuale (somma di tutti I canali)
				pesa.LeggiPesoTotale(ch, ref pesoTotale);

				try
				{
					//in Kg
					pesoNuovoTotale = Convert.ToDouble(textBox1.Text);

					double tara = pesa.LeggiTara(ch);

					// Shifts the tare by the difference between the read weight and the typed one.
					// For example, tare 10, read 110 and typed 100 give a new tare of 10 + 110 -
					// 100 = 20.
					TaraNuova = tara + pesoTotale - pesoNuovoTotale;

					pesa.ScriviTara(ch, TaraNuova);
					ReimpostaInfoPeso();
				}
				catch { }
			}
		}


		/// <summary>
		/// Blocks the UI thread for at least 700 ms in total, with the sleeps placed around the
		/// device reinitialisation, before the info label is reread.
		/// </summary>
		private void ReimpostaInfoPeso()
		{
			int ch = cBoxCalibrazione.SelectedIndex;

			//lunga attesa...
			Thread.Sleep(200);
			pesa.InizializzaPeso();
			Thread.Sleep(500);

			//Aggiorna info
			labInfoPeso.Text = pesa.LeggiInfoPeso(ch);
		}

		private void btnAzzera_Click(object sender, System.EventArgs e)
		{
			if (MessageBox.Show(LocRM.GetString("strAzzerarePeso"), LocRM.GetString("strAzzeramento"), MessageBoxButtons.OKCancel) == DialogResult.OK)
			{
				int ch = cBoxCalibrazione.SelectedIndex;

				pesa.AzzeraPeso(ch);

				//lunga attesa...
				ReimpostaInfoPeso();
			}
		}

		private void buttonImpostaCal_Click(object sender, System.EventArgs e)
		{
			if (MessageBox.Show(LocRM.GetString("strImpostaCalib"), LocRM.GetString("strCalibrazione"), MessageBoxButtons.OKCancel) == DialogResult.OK)
			{
				int ch = cBoxCalibrazione.SelectedIndex;
				// This parsing is outside any try, so text that does not parse throws out of the
				// handler before anything is written. Convert uses the current culture, and the
				// designer default "3,0" expects a comma as the decimal separator.
				double capacita = Convert.ToDouble(textBoxPortata.Text);
				int decimali = Convert.ToInt32(textBoxNumDecimali.Text);
				int ncelle = Convert.ToInt32(textBoxNumCelle.Text);
				double sensib = Convert.ToDouble(textBoxSensibilita.Text);

				pesa.ForzaCalibrazioneDaParametri(ch, ncelle, decimali, capacita, sensib);

				//lunga attesa...
				ReimpostaInfoPeso();
			}
		}

		private void btnLeggiNomeImpianto_Click(object sender, System.EventArgs e)
		{
			// Sets the receive timeout on the device before the name is read.
			pesa.TimeoutRicevi(2000);

			int ch = cBoxCalibrazione.SelectedIndex;

			textBoxNomeImpianto.Text = pesa.LeggiNomeImpianto(ch);
		}

		private void btnScriviNomeImpianto_Click(object sender, System.EventArgs e)
		{
			int ch = cBoxCalibrazione.SelectedIndex;

			if (pesa.ScriviNomeImpianto(ch, textBoxNomeImpianto.Text))
				MessageBox.Show(LocRM.GetString("strNomeModificato"));
			else
				MessageBox.Show(LocRM.GetString("strErrore"));

		}

		private void btnImpostaCalLista_Click(object sender, System.EventArgs e)
		{
			if (listBox1.SelectedItem == null)
				return;

			if (MessageBox.Show(LocRM.GetString("strImpostaCalibrazione") + "\n\n" + listBox1.SelectedItem.ToString() + "  ?", LocRM.GetString("strCalibrazione"), MessageBoxButtons.OKCancel) == DialogResult.OK)
			{
				int ch = cBoxCalibrazione.SelectedIndex;

				// Converts the list index back to a calibration number, the inverse of the
				// NCalibrazione - 1 mapping used when a channel is selected.
				pesa.ForzaCalibrazioneDaTabella(ch, listBox1.SelectedIndex + 1);

				//lunga attesa...
				ReimpostaInfoPeso();
			}
		}

		private void btnScriviPesoCampione_Click(object sender, System.EventArgs e)
		{
			if (MessageBox.Show(LocRM.GetString("strConfermi"), LocRM.GetString("strCalibrazione"), MessageBoxButtons.OKCancel) == DialogResult.OK)
			{
				double pesoTotale = 0;
				double pesoNuovoTotale;
				double calibrazione;
				double taraAttuale;
				double calibrazioneNuova = 0;
				double taraNuova = 0;

				int ch = cBoxCalibrazione.SelectedIndex;

				//Legge peso attuale (somma di tutti I canali)
				pesa.LeggiPesoTotale(ch, ref pesoTotale);
				// A weight of zero gives no factor, so nothing is written.
				if (pesoTotale == 0)
					return;

				try
				{
					pesoNuovoTotale = Convert.ToDouble(textBoxPesoCampione.Text);

					//Definisco il fattore di moltiplicazione definito dal rapporto tra il peso nuovo e quello letto...
					double fatt = (pesoNuovoTotale / pesoTotale);

					taraAttuale = pesa.LeggiTara(ch);
					calibrazione = pesa.LeggiCalibrazione(ch);

					//nuova TARA
					taraNuova = taraAttuale * fatt;
					//nuova Calibrazione
					calibrazioneNuova = calibrazione * fatt;

					// Tare is written before calibration, and a failure in either one leaves the
					// catch with no rollback.
					pesa.ScriviTara(ch, taraNuova);
					pesa.ScriviCalibrazione(ch, calibrazioneNuova);

					//lunga attesa...
					ReimpostaInfoPeso();
				}
				catch { }

				//lunga attesa...
				ReimpostaInfoPeso();
			}
		}


		private void tabControl2_Selected(object sender, System.Windows.Forms.TabControlEventArgs e)
		{
			int ch = cBoxCalibrazione.SelectedIndex;

			// The weight is read only when the master-weight page is opened. The label then keeps
			// that value and does not follow later weight changes.
			if (e.TabPage == tabPageCampione)
			{

				//leggo valore corretto del peso
				double valoreDecimale = 0;
				pesa.LeggiPesoTotale(ch, ref valoreDecimale);

				labelPesoAttuale.Text = string.Format("{0} Kg", valoreDecimale);
			}
		}

		#endregion

		private void btnSysCalZero_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show(LocRM.GetString("strSysCalZero"), LocRM.GetString("strCalibSistema"), MessageBoxButtons.OKCancel) == DialogResult.OK)
			{
				int ch = cBoxCalibrazione.SelectedIndex;

				// A message is shown only on success. A false result ends without any message.
				if (pesa.SysCalZero(ch))
					MessageBox.Show(LocRM.GetString("strCalibEseguita"));
			}
		}

		private void btnSysCal30_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show(LocRM.GetString("strMaster"), LocRM.GetString("strCalibSistema"), MessageBoxButtons.OKCancel) == DialogResult.OK)
			{
				int ch = cBoxCalibrazione.SelectedIndex;

				if (pesa.SysCal30(ch))
					MessageBox.Show(LocRM.GetString("strCalibEseguita"));
			}
		}
	}
}
