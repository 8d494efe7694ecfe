/*
 * Shows and edits one variable held by a MonitorDebugger as a single row of labels, a text box and
 * a check box. Read asks the monitor to fill the variable and then calls Aggiorna to redraw the
 * row. Write turns the text box back into the variable according to its type and view mode, sends
 * it through the monitor and redraws. ReadLoop polls only while the check box is ticked. Keys
 * pressed in the text box write the value, cycle the type, toggle the change flash or switch
 * between hex and decimal.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GalveDex
{
	public class UserControlVarDbg : UserControl
	{
		public MonitorDebugger.Variabile var;	// variabile associata al "tag" monitor
		private MonitorDebugger mon;
		/// <summary>
		/// Only affects non-String types; String values are always shown as text.
		/// </summary>
		private bool isHexView = false;
		private bool abilitaLampeggio = false;
		public bool Selezionato
		{
			get { return this.checkBox1.Checked; }
			set { this.checkBox1.Checked = value; }
		}
		///<summary>
		/// Gruppo: Accesso ai dati
		/// metodo leggi periodico
		///</summary>
		public void ReadLoop()
		{
			if (checkBox1.Checked)
				Read();
		}
		///<summary>
		/// Aggiorna la faccia visiva del controle
		///</summary>
		public void Aggiorna()
		{
			String siglaViewStringa;
			String strVal = "";
			String oldVal = "";
			// The hex form is taken as the source, so it is converted before any field is shown.
			var.AggiornaDaHex();
			labelAdd.Text = var.IndirizzoStr;
			labelNome.Text = var.Simbolo;
			labelTipo.Text = var.Tipo.ToString();
			oldVal = textBox1.Text;
			switch(var.Tipo)
			{
				case MonitorDebugger.Variabile.TypeVar.String:
					strVal = var.ValAscii;
					siglaViewStringa = "T";
					break;
				default:
					if (isHexView)
					{
						strVal = var.ValHex;
						siglaViewStringa = "H";
					}
					else
					{
						strVal = Convert.ToString(var.Valore);
						siglaViewStringa = "D";
					}
					break;
			}

			labelView.Text = siglaViewStringa;
			textBox1.Text = strVal;

			// The row flashes only when the shown text really changed; restarting the timer makes
			// the 200 ms count from this change before Tick restores the background.
			if (oldVal != strVal && abilitaLampeggio)
			{
				this.BackColor = Color.GreenYellow;
				timer1.Stop();
				timer1.Start();
			}
		}
		///<summary>
		/// Legge solo la variabile
		///</summary>
		public void Read()
		{
			mon.LeggiVariabile(var);
			Aggiorna();
		}
		///<summary>
		/// Scrive solo la variabile
		///</summary>
		public void Write()
		{
			this.Validate();
			if (var.Tipo == MonitorDebugger.Variabile.TypeVar.String)
			{
				// Shown as text, so written as its bytes, padded with zeros to the variable's size.
				var.ValHex = "";
				foreach (char c in textBox1.Text.PadRight(var.Size, '\0').Substring(0, var.Size))
					var.ValHex += ((byte)c).ToString("X2");
			}
			else if (isHexView)
			{
				// The typed text is passed on as hex without checking.
				var.ValHex = textBox1.Text;
				// da variabile hex in var.valore ho traferito nel valore double il dato hex letto
				var.AggiornaDaHex();
			}
			else
			{
				var.Valore = Convert.ToDouble(textBox1.Text);
				var.AggiornaDaDouble();
			}
			mon.ScriviVariabile(var);
			Aggiorna();
		}

		#region Eventi
		private void textBox1_KeyDown(object sender, KeyEventArgs e)
		{
			// per aggiornare variabile aggiornata
			bool mustUpdate = false;
			if (e.KeyCode == Keys.Return)
			{
				Write();
				mustUpdate = true;
			}
			if (e.KeyCode == Keys.Cancel)
			{
				// tolgo dalla lista variabili utente
				mon.TogliVarUser(var);
			}
			if (e.KeyCode == Keys.F1)
			{
					var.Tipo++;	// se supera l'ultima elemento enum questo viene settato automaticamente al primo
					mustUpdate = true;
					if (var.Tipo > MonitorDebugger.Variabile.TypeVar.Struct)
						var.Tipo = MonitorDebugger.Variabile.TypeVar.Byte;
			}
			if (e.KeyCode == Keys.F2)
			{
				abilitaLampeggio = !abilitaLampeggio;
				if (abilitaLampeggio)
				{
					timer1.Start();
					this.BackColor = Color.GreenYellow;
				}
			}
			if(e.KeyCode == Keys.F12)
			{
				isHexView = !isHexView;
				mustUpdate = true;
			}
			// Enter, F1 and F12 redraw the row; Cancel and F2 alone do not.
			if(mustUpdate)	// per non aggiornare variabile aggiornata
				Aggiorna();
		}

		private void labelNome_DoubleClick(object sender, EventArgs e)
		{
			Read();
		}
		#endregion

		private System.ComponentModel.IContainer components = null;
		private Label labelAdd;
		private Label labelTipo;
		private Label labelView;
		private TextBox textBox1;
		private CheckBox checkBox1;
		public Label labelNome;
		private ToolTip toolTip1;
		private Timer timer1;

		public UserControlVarDbg(MonitorDebugger _mon, MonitorDebugger.Variabile _var)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.var = _var;	// variabile associata
			this.mon = _mon;	// monitor associata

			// New rows start ticked, so ReadLoop polls them at once.
			Selezionato = true;	// di default viene selezionata
			toolTip1.ToolTipTitle = "Info";
		}

		/// <summary>
		/// Leaving the box ends edit mode and drops the key help.
		/// </summary>
		private void textBox1_Leave(object sender, EventArgs e)
		{
			textBox1.BackColor = SystemColors.Control;
			textBox1.ReadOnly = true;
			toolTip1.RemoveAll();
		}

		private void textBox1_Click(object sender, EventArgs e)
		{
			// Clicking puts the box in edit mode and shows the key help.
			textBox1.ReadOnly = false;
			textBox1.BackColor = Color.Silver;
			toolTip1.SetToolTip(textBox1, "F1: toggle VAR Type\nF2: toggle blinking\nF12: toggle Hex / Dec");
		}

		private void timer1_Tick(object sender, EventArgs e)
		{
			// Ends a flash by restoring the normal background.
			this.BackColor = SystemColors.Control;	// il lampeggio
			Application.DoEvents();
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.labelNome = new System.Windows.Forms.Label();
			this.labelAdd = new System.Windows.Forms.Label();
			this.labelTipo = new System.Windows.Forms.Label();
			this.labelView = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// labelNome
			// 
			this.labelNome.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelNome.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelNome.Location = new System.Drawing.Point(17, 5);
			this.labelNome.Name = "labelNome";
			this.labelNome.Size = new System.Drawing.Size(342, 26);
			this.labelNome.TabIndex = 0;
			this.labelNome.Text = "label1";
			this.labelNome.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labelNome.DoubleClick += new System.EventHandler(this.labelNome_DoubleClick);
			// 
			// labelAdd
			// 
			this.labelAdd.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelAdd.Location = new System.Drawing.Point(365, 5);
			this.labelAdd.Name = "labelAdd";
			this.labelAdd.Size = new System.Drawing.Size(64, 26);
			this.labelAdd.TabIndex = 2;
			this.labelAdd.Text = "label2";
			this.labelAdd.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelTipo
			// 
			this.labelTipo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelTipo.Location = new System.Drawing.Point(582, 5);
			this.labelTipo.Name = "labelTipo";
			this.labelTipo.Size = new System.Drawing.Size(53, 26);
			this.labelTipo.TabIndex = 3;
			this.labelTipo.Text = "label2";
			this.labelTipo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelView
			// 
			this.labelView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelView.Location = new System.Drawing.Point(548, 5);
			this.labelView.Name = "labelView";
			this.labelView.Size = new System.Drawing.Size(31, 26);
			this.labelView.TabIndex = 7;
			this.labelView.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBox1
			// 
			this.textBox1.BackColor = System.Drawing.SystemColors.Control;
			this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.textBox1.Location = new System.Drawing.Point(432, 5);
			this.textBox1.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			this.textBox1.Size = new System.Drawing.Size(113, 26);
			this.textBox1.TabIndex = 5;
			this.textBox1.Click += new System.EventHandler(this.textBox1_Click);
			this.textBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyDown);
			this.textBox1.Leave += new System.EventHandler(this.textBox1_Leave);
			// 
			// checkBox1
			// 
			this.checkBox1.AutoSize = true;
			this.checkBox1.Location = new System.Drawing.Point(2, 12);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(15, 14);
			this.checkBox1.TabIndex = 6;
			this.checkBox1.UseVisualStyleBackColor = true;
			// 
			// toolTip1
			// 
			this.toolTip1.IsBalloon = true;
			// 
			// timer1
			// 
			this.timer1.Interval = 200;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// UserControlVarDbg
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.labelNome);
			this.Controls.Add(this.checkBox1);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.labelView);
			this.Controls.Add(this.labelTipo);
			this.Controls.Add(this.labelAdd);
			this.Name = "UserControlVarDbg";
			this.Size = new System.Drawing.Size(643, 35);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#endregion

	}
}
