namespace GalveDex
{
	partial class UserControlConfigPeso
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.label11 = new System.Windows.Forms.Label();
			this.groupBox11 = new System.Windows.Forms.GroupBox();
			this.textBoxNomeImpianto = new System.Windows.Forms.TextBox();
			this.btnScriviNomeImpianto = new System.Windows.Forms.Button();
			this.btnLeggiNomeImpianto = new System.Windows.Forms.Button();
			this.groupBox10 = new System.Windows.Forms.GroupBox();
			this.label4 = new System.Windows.Forms.Label();
			this.btnAzzera = new System.Windows.Forms.Button();
			this.groupBox8 = new System.Windows.Forms.GroupBox();
			this.btnScriviTara = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.groupBox9 = new System.Windows.Forms.GroupBox();
			this.cBoxCalibrazione = new System.Windows.Forms.ComboBox();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.tabControl2 = new System.Windows.Forms.TabControl();
			this.tabPageListaCal = new System.Windows.Forms.TabPage();
			this.btnImpostaCalLista = new System.Windows.Forms.Button();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.label8 = new System.Windows.Forms.Label();
			this.textBoxNumDecimali = new System.Windows.Forms.TextBox();
			this.buttonImpostaCal = new System.Windows.Forms.Button();
			this.label7 = new System.Windows.Forms.Label();
			this.textBoxSensibilita = new System.Windows.Forms.TextBox();
			this.textBoxNumCelle = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.textBoxPortata = new System.Windows.Forms.TextBox();
			this.tabPageCampione = new System.Windows.Forms.TabPage();
			this.labelPesoAttuale = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.btnScriviPesoCampione = new System.Windows.Forms.Button();
			this.textBoxPesoCampione = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.tabPageSysCal = new System.Windows.Forms.TabPage();
			this.btnSysCal30 = new System.Windows.Forms.Button();
			this.btnSysCalZero = new System.Windows.Forms.Button();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.labInfoPeso = new System.Windows.Forms.Label();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this.groupBox11.SuspendLayout();
			this.groupBox10.SuspendLayout();
			this.groupBox8.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.tabControl2.SuspendLayout();
			this.tabPageListaCal.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.tabPageCampione.SuspendLayout();
			this.tabPageSysCal.SuspendLayout();
			this.groupBox6.SuspendLayout();
			this.SuspendLayout();
			// 
			// label11
			// 
			this.label11.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
			this.label11.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label11.Location = new System.Drawing.Point(102, 92);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(96, 20);
			this.label11.TabIndex = 30;
			this.label11.Text = "Channel No";
			// 
			// groupBox11
			// 
			this.groupBox11.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.groupBox11.Controls.Add(this.textBoxNomeImpianto);
			this.groupBox11.Controls.Add(this.btnScriviNomeImpianto);
			this.groupBox11.Controls.Add(this.btnLeggiNomeImpianto);
			this.groupBox11.Location = new System.Drawing.Point(55, 119);
			this.groupBox11.Name = "groupBox11";
			this.groupBox11.Size = new System.Drawing.Size(279, 89);
			this.groupBox11.TabIndex = 29;
			this.groupBox11.TabStop = false;
			this.groupBox11.Text = "Channel name";
			// 
			// textBoxNomeImpianto
			// 
			this.textBoxNomeImpianto.Location = new System.Drawing.Point(27, 20);
			this.textBoxNomeImpianto.Name = "textBoxNomeImpianto";
			this.textBoxNomeImpianto.Size = new System.Drawing.Size(226, 20);
			this.textBoxNomeImpianto.TabIndex = 21;
			// 
			// btnScriviNomeImpianto
			// 
			this.btnScriviNomeImpianto.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnScriviNomeImpianto.ImageIndex = 2;
			this.btnScriviNomeImpianto.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnScriviNomeImpianto.Location = new System.Drawing.Point(158, 46);
			this.btnScriviNomeImpianto.Name = "btnScriviNomeImpianto";
			this.btnScriviNomeImpianto.Size = new System.Drawing.Size(95, 37);
			this.btnScriviNomeImpianto.TabIndex = 20;
			this.btnScriviNomeImpianto.Text = "Write";
			this.btnScriviNomeImpianto.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnScriviNomeImpianto.UseVisualStyleBackColor = true;
			this.btnScriviNomeImpianto.Click += new System.EventHandler(this.btnScriviNomeImpianto_Click);
			// 
			// btnLeggiNomeImpianto
			// 
			this.btnLeggiNomeImpianto.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnLeggiNomeImpianto.ImageIndex = 10;
			this.btnLeggiNomeImpianto.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnLeggiNomeImpianto.Location = new System.Drawing.Point(27, 46);
			this.btnLeggiNomeImpianto.Name = "btnLeggiNomeImpianto";
			this.btnLeggiNomeImpianto.Size = new System.Drawing.Size(95, 37);
			this.btnLeggiNomeImpianto.TabIndex = 15;
			this.btnLeggiNomeImpianto.Text = "Read";
			this.btnLeggiNomeImpianto.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnLeggiNomeImpianto.UseVisualStyleBackColor = true;
			this.btnLeggiNomeImpianto.Click += new System.EventHandler(this.btnLeggiNomeImpianto_Click);
			// 
			// groupBox10
			// 
			this.groupBox10.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.groupBox10.Controls.Add(this.label4);
			this.groupBox10.Controls.Add(this.btnAzzera);
			this.groupBox10.Location = new System.Drawing.Point(360, 380);
			this.groupBox10.Name = "groupBox10";
			this.groupBox10.Size = new System.Drawing.Size(299, 86);
			this.groupBox10.TabIndex = 28;
			this.groupBox10.TabStop = false;
			this.groupBox10.Text = "Zeroing";
			// 
			// label4
			// 
			this.label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label4.Location = new System.Drawing.Point(23, 37);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(158, 20);
			this.label4.TabIndex = 9;
			this.label4.Text = "Perform weight zeroing";
			// 
			// btnAzzera
			// 
			this.btnAzzera.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnAzzera.Location = new System.Drawing.Point(187, 28);
			this.btnAzzera.Name = "btnAzzera";
			this.btnAzzera.Size = new System.Drawing.Size(89, 37);
			this.btnAzzera.TabIndex = 0;
			this.btnAzzera.Text = "Set Zero";
			this.btnAzzera.UseVisualStyleBackColor = true;
			this.btnAzzera.Click += new System.EventHandler(this.btnAzzera_Click);
			// 
			// groupBox8
			// 
			this.groupBox8.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.groupBox8.Controls.Add(this.btnScriviTara);
			this.groupBox8.Controls.Add(this.label3);
			this.groupBox8.Controls.Add(this.textBox1);
			this.groupBox8.Controls.Add(this.groupBox9);
			this.groupBox8.Location = new System.Drawing.Point(55, 365);
			this.groupBox8.Name = "groupBox8";
			this.groupBox8.Size = new System.Drawing.Size(279, 101);
			this.groupBox8.TabIndex = 27;
			this.groupBox8.TabStop = false;
			this.groupBox8.Text = "Modify payload";
			// 
			// btnScriviTara
			// 
			this.btnScriviTara.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnScriviTara.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnScriviTara.ImageIndex = 2;
			this.btnScriviTara.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnScriviTara.Location = new System.Drawing.Point(185, 61);
			this.btnScriviTara.Name = "btnScriviTara";
			this.btnScriviTara.Size = new System.Drawing.Size(92, 37);
			this.btnScriviTara.TabIndex = 6;
			this.btnScriviTara.Text = "Write";
			this.btnScriviTara.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnScriviTara.UseVisualStyleBackColor = true;
			this.btnScriviTara.Click += new System.EventHandler(this.btnScriviTara_Click);
			// 
			// label3
			// 
			this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label3.Location = new System.Drawing.Point(24, 17);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(229, 43);
			this.label3.TabIndex = 8;
			this.label3.Text = "Input the new value of total weight. Tare value will be changed accordingly. (this will not affect calibration)";
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(27, 69);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(131, 20);
			this.textBox1.TabIndex = 7;
			// 
			// groupBox9
			// 
			this.groupBox9.Location = new System.Drawing.Point(0, 202);
			this.groupBox9.Name = "groupBox9";
			this.groupBox9.Size = new System.Drawing.Size(285, 145);
			this.groupBox9.TabIndex = 3;
			this.groupBox9.TabStop = false;
			this.groupBox9.Text = "Info calibration Channel A";
			// 
			// cBoxCalibrazione
			// 
			this.cBoxCalibrazione.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.cBoxCalibrazione.BackColor = System.Drawing.SystemColors.Window;
			this.cBoxCalibrazione.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cBoxCalibrazione.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
			this.cBoxCalibrazione.ForeColor = System.Drawing.SystemColors.InfoText;
			this.cBoxCalibrazione.FormattingEnabled = true;
			this.cBoxCalibrazione.Items.AddRange(new object[] {
			"Channel A",
			"Channel B",
			"Channel C",
			"Channel D"});
			this.cBoxCalibrazione.Location = new System.Drawing.Point(216, 89);
			this.cBoxCalibrazione.Name = "cBoxCalibrazione";
			this.cBoxCalibrazione.Size = new System.Drawing.Size(83, 24);
			this.cBoxCalibrazione.TabIndex = 26;
			this.cBoxCalibrazione.SelectedValueChanged += new System.EventHandler(this.cBoxCalibrazione_SelectedValueChanged);
			// 
			// groupBox5
			// 
			this.groupBox5.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.groupBox5.Controls.Add(this.tabControl2);
			this.groupBox5.Location = new System.Drawing.Point(360, 82);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(299, 292);
			this.groupBox5.TabIndex = 24;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Calibration change";
			// 
			// tabControl2
			// 
			this.tabControl2.Controls.Add(this.tabPageListaCal);
			this.tabControl2.Controls.Add(this.tabPage2);
			this.tabControl2.Controls.Add(this.tabPageCampione);
			this.tabControl2.Controls.Add(this.tabPageSysCal);
			this.tabControl2.Location = new System.Drawing.Point(6, 19);
			this.tabControl2.Name = "tabControl2";
			this.tabControl2.SelectedIndex = 0;
			this.tabControl2.Size = new System.Drawing.Size(287, 266);
			this.tabControl2.TabIndex = 3;
			this.tabControl2.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl2_Selected);
			// 
			// tabPageListaCal
			// 
			this.tabPageListaCal.Controls.Add(this.btnImpostaCalLista);
			this.tabPageListaCal.Controls.Add(this.listBox1);
			this.tabPageListaCal.Location = new System.Drawing.Point(4, 22);
			this.tabPageListaCal.Name = "tabPageListaCal";
			this.tabPageListaCal.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageListaCal.Size = new System.Drawing.Size(279, 240);
			this.tabPageListaCal.TabIndex = 0;
			this.tabPageListaCal.Text = "List";
			this.tabPageListaCal.UseVisualStyleBackColor = true;
			// 
			// btnImpostaCalLista
			// 
			this.btnImpostaCalLista.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnImpostaCalLista.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnImpostaCalLista.Location = new System.Drawing.Point(40, 180);
			this.btnImpostaCalLista.Name = "btnImpostaCalLista";
			this.btnImpostaCalLista.Size = new System.Drawing.Size(205, 36);
			this.btnImpostaCalLista.TabIndex = 3;
			this.btnImpostaCalLista.Tag = "1";
			this.btnImpostaCalLista.Text = "Set calibration";
			this.btnImpostaCalLista.UseVisualStyleBackColor = true;
			this.btnImpostaCalLista.Click += new System.EventHandler(this.btnImpostaCalLista_Click);
			// 
			// listBox1
			// 
			this.listBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.listBox1.FormattingEnabled = true;
			this.listBox1.Location = new System.Drawing.Point(40, 24);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(205, 134);
			this.listBox1.TabIndex = 1;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.label8);
			this.tabPage2.Controls.Add(this.textBoxNumDecimali);
			this.tabPage2.Controls.Add(this.buttonImpostaCal);
			this.tabPage2.Controls.Add(this.label7);
			this.tabPage2.Controls.Add(this.textBoxSensibilita);
			this.tabPage2.Controls.Add(this.textBoxNumCelle);
			this.tabPage2.Controls.Add(this.label6);
			this.tabPage2.Controls.Add(this.label5);
			this.tabPage2.Controls.Add(this.textBoxPortata);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(279, 240);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Manually";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label8.Location = new System.Drawing.Point(37, 135);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(72, 13);
			this.label8.TabIndex = 16;
			this.label8.Text = "Decimal digits";
			// 
			// textBoxNumDecimali
			// 
			this.textBoxNumDecimali.Location = new System.Drawing.Point(166, 132);
			this.textBoxNumDecimali.Name = "textBoxNumDecimali";
			this.textBoxNumDecimali.Size = new System.Drawing.Size(79, 20);
			this.textBoxNumDecimali.TabIndex = 15;
			this.textBoxNumDecimali.Text = "0";
			// 
			// buttonImpostaCal
			// 
			this.buttonImpostaCal.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.buttonImpostaCal.Location = new System.Drawing.Point(40, 180);
			this.buttonImpostaCal.Name = "buttonImpostaCal";
			this.buttonImpostaCal.Size = new System.Drawing.Size(205, 36);
			this.buttonImpostaCal.TabIndex = 14;
			this.buttonImpostaCal.Tag = "1";
			this.buttonImpostaCal.Text = "Set calibration";
			this.buttonImpostaCal.UseVisualStyleBackColor = true;
			this.buttonImpostaCal.Click += new System.EventHandler(this.buttonImpostaCal_Click);
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label7.Location = new System.Drawing.Point(37, 100);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(90, 13);
			this.label7.TabIndex = 13;
			this.label7.Text = "Sensitivity (mV/V)";
			// 
			// textBoxSensibilita
			// 
			this.textBoxSensibilita.Location = new System.Drawing.Point(166, 97);
			this.textBoxSensibilita.Name = "textBoxSensibilita";
			this.textBoxSensibilita.Size = new System.Drawing.Size(79, 20);
			this.textBoxSensibilita.TabIndex = 12;
			this.textBoxSensibilita.Text = "3,0";
			// 
			// textBoxNumCelle
			// 
			this.textBoxNumCelle.Location = new System.Drawing.Point(166, 61);
			this.textBoxNumCelle.Name = "textBoxNumCelle";
			this.textBoxNumCelle.Size = new System.Drawing.Size(79, 20);
			this.textBoxNumCelle.TabIndex = 11;
			this.textBoxNumCelle.Text = "4";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label6.Location = new System.Drawing.Point(37, 64);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(59, 13);
			this.label6.TabIndex = 10;
			this.label6.Text = "Cells count";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label5.Location = new System.Drawing.Point(37, 30);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(48, 13);
			this.label5.TabIndex = 9;
			this.label5.Text = "Capacity";
			// 
			// textBoxPortata
			// 
			this.textBoxPortata.Location = new System.Drawing.Point(166, 27);
			this.textBoxPortata.Name = "textBoxPortata";
			this.textBoxPortata.Size = new System.Drawing.Size(79, 20);
			this.textBoxPortata.TabIndex = 8;
			this.textBoxPortata.Text = "5000";
			// 
			// tabPageCampione
			// 
			this.tabPageCampione.Controls.Add(this.labelPesoAttuale);
			this.tabPageCampione.Controls.Add(this.label10);
			this.tabPageCampione.Controls.Add(this.btnScriviPesoCampione);
			this.tabPageCampione.Controls.Add(this.textBoxPesoCampione);
			this.tabPageCampione.Controls.Add(this.label9);
			this.tabPageCampione.Location = new System.Drawing.Point(4, 22);
			this.tabPageCampione.Name = "tabPageCampione";
			this.tabPageCampione.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageCampione.Size = new System.Drawing.Size(279, 240);
			this.tabPageCampione.TabIndex = 2;
			this.tabPageCampione.Text = "Master weight";
			this.tabPageCampione.UseVisualStyleBackColor = true;
			// 
			// labelPesoAttuale
			// 
			this.labelPesoAttuale.AutoSize = true;
			this.labelPesoAttuale.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.labelPesoAttuale.Location = new System.Drawing.Point(157, 171);
			this.labelPesoAttuale.Name = "labelPesoAttuale";
			this.labelPesoAttuale.Size = new System.Drawing.Size(13, 13);
			this.labelPesoAttuale.TabIndex = 13;
			this.labelPesoAttuale.Text = "0";
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label10.Location = new System.Drawing.Point(23, 171);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(64, 13);
			this.label10.TabIndex = 12;
			this.label10.Text = "Weight now";
			// 
			// btnScriviPesoCampione
			// 
			this.btnScriviPesoCampione.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnScriviPesoCampione.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnScriviPesoCampione.ImageIndex = 2;
			this.btnScriviPesoCampione.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnScriviPesoCampione.Location = new System.Drawing.Point(177, 103);
			this.btnScriviPesoCampione.Name = "btnScriviPesoCampione";
			this.btnScriviPesoCampione.Size = new System.Drawing.Size(89, 37);
			this.btnScriviPesoCampione.TabIndex = 11;
			this.btnScriviPesoCampione.Tag = "1";
			this.btnScriviPesoCampione.Text = "Write";
			this.btnScriviPesoCampione.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnScriviPesoCampione.UseVisualStyleBackColor = true;
			this.btnScriviPesoCampione.Click += new System.EventHandler(this.btnScriviPesoCampione_Click);
			// 
			// textBoxPesoCampione
			// 
			this.textBoxPesoCampione.Location = new System.Drawing.Point(26, 112);
			this.textBoxPesoCampione.Name = "textBoxPesoCampione";
			this.textBoxPesoCampione.Size = new System.Drawing.Size(132, 20);
			this.textBoxPesoCampione.TabIndex = 10;
			// 
			// label9
			// 
			this.label9.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label9.Location = new System.Drawing.Point(23, 42);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(230, 43);
			this.label9.TabIndex = 9;
			this.label9.Text = "Input the new value of total  weight. A new calibration value will be calculated.";
			// 
			// tabPageSysCal
			// 
			this.tabPageSysCal.Controls.Add(this.btnSysCal30);
			this.tabPageSysCal.Controls.Add(this.btnSysCalZero);
			this.tabPageSysCal.Location = new System.Drawing.Point(4, 22);
			this.tabPageSysCal.Name = "tabPageSysCal";
			this.tabPageSysCal.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageSysCal.Size = new System.Drawing.Size(279, 240);
			this.tabPageSysCal.TabIndex = 3;
			this.tabPageSysCal.Text = "SysCal";
			this.tabPageSysCal.UseVisualStyleBackColor = true;
			// 
			// btnSysCal30
			// 
			this.btnSysCal30.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnSysCal30.Location = new System.Drawing.Point(73, 138);
			this.btnSysCal30.Name = "btnSysCal30";
			this.btnSysCal30.Size = new System.Drawing.Size(134, 32);
			this.btnSysCal30.TabIndex = 2;
			this.btnSysCal30.Text = "Set 3.0 mV/V";
			this.btnSysCal30.UseVisualStyleBackColor = true;
			this.btnSysCal30.Click += new System.EventHandler(this.btnSysCal30_Click);
			// 
			// btnSysCalZero
			// 
			this.btnSysCalZero.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnSysCalZero.Location = new System.Drawing.Point(73, 60);
			this.btnSysCalZero.Name = "btnSysCalZero";
			this.btnSysCalZero.Size = new System.Drawing.Size(134, 31);
			this.btnSysCalZero.TabIndex = 1;
			this.btnSysCalZero.Text = "Set Zero";
			this.btnSysCalZero.UseVisualStyleBackColor = true;
			this.btnSysCalZero.Click += new System.EventHandler(this.btnSysCalZero_Click);
			// 
			// groupBox6
			// 
			this.groupBox6.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.groupBox6.Controls.Add(this.labInfoPeso);
			this.groupBox6.Controls.Add(this.groupBox7);
			this.groupBox6.Location = new System.Drawing.Point(55, 214);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(279, 145);
			this.groupBox6.TabIndex = 25;
			this.groupBox6.TabStop = false;
			this.groupBox6.Text = "Info calibration";
			// 
			// labInfoPeso
			// 
			this.labInfoPeso.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.labInfoPeso.Location = new System.Drawing.Point(24, 25);
			this.labInfoPeso.Name = "labInfoPeso";
			this.labInfoPeso.Size = new System.Drawing.Size(229, 117);
			this.labInfoPeso.TabIndex = 4;
			// 
			// groupBox7
			// 
			this.groupBox7.Location = new System.Drawing.Point(0, 202);
			this.groupBox7.Name = "groupBox7";
			this.groupBox7.Size = new System.Drawing.Size(285, 145);
			this.groupBox7.TabIndex = 3;
			this.groupBox7.TabStop = false;
			this.groupBox7.Text = "Info calibration Channel A";
			// 
			// UserControlConfigPeso
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label11);
			this.Controls.Add(this.groupBox11);
			this.Controls.Add(this.groupBox10);
			this.Controls.Add(this.groupBox8);
			this.Controls.Add(this.cBoxCalibrazione);
			this.Controls.Add(this.groupBox5);
			this.Controls.Add(this.groupBox6);
			this.Name = "UserControlConfigPeso";
			this.Size = new System.Drawing.Size(715, 548);
			this.groupBox11.ResumeLayout(false);
			this.groupBox11.PerformLayout();
			this.groupBox10.ResumeLayout(false);
			this.groupBox8.ResumeLayout(false);
			this.groupBox8.PerformLayout();
			this.groupBox5.ResumeLayout(false);
			this.tabControl2.ResumeLayout(false);
			this.tabPageListaCal.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.tabPage2.PerformLayout();
			this.tabPageCampione.ResumeLayout(false);
			this.tabPageCampione.PerformLayout();
			this.tabPageSysCal.ResumeLayout(false);
			this.groupBox6.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.GroupBox groupBox11;
		private System.Windows.Forms.TextBox textBoxNomeImpianto;
		private System.Windows.Forms.Button btnScriviNomeImpianto;
		private System.Windows.Forms.Button btnLeggiNomeImpianto;
		private System.Windows.Forms.GroupBox groupBox10;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button btnAzzera;
		private System.Windows.Forms.GroupBox groupBox8;
		private System.Windows.Forms.Button btnScriviTara;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.GroupBox groupBox9;
		private System.Windows.Forms.ComboBox cBoxCalibrazione;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.TabControl tabControl2;
		private System.Windows.Forms.TabPage tabPageListaCal;
		private System.Windows.Forms.Button btnImpostaCalLista;
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox textBoxNumDecimali;
		private System.Windows.Forms.Button buttonImpostaCal;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox textBoxSensibilita;
		private System.Windows.Forms.TextBox textBoxNumCelle;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox textBoxPortata;
		private System.Windows.Forms.TabPage tabPageCampione;
		private System.Windows.Forms.Label labelPesoAttuale;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Button btnScriviPesoCampione;
		private System.Windows.Forms.TextBox textBoxPesoCampione;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TabPage tabPageSysCal;
		private System.Windows.Forms.Button btnSysCal30;
		private System.Windows.Forms.Button btnSysCalZero;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.Label labInfoPeso;
		private System.Windows.Forms.GroupBox groupBox7;
	}
}
