namespace GalveDex
{
    partial class FormMain
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelConnessione = new System.Windows.Forms.FlowLayoutPanel();
            this.comboBoxPorta = new System.Windows.Forms.ComboBox();
            this.textBoxIP = new System.Windows.Forms.TextBox();
            this.numericUpDownPorta = new System.Windows.Forms.NumericUpDown();
            this.buttonConnetti = new System.Windows.Forms.Button();
            this.buttonDisconnetti = new System.Windows.Forms.Button();
            this.labelInfo = new System.Windows.Forms.Label();
            this.serialPort1 = new System.IO.Ports.SerialPort(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPorta)).BeginInit();
            this.panelConnessione.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelConnessione
            // 
            this.panelConnessione.Controls.Add(this.comboBoxPorta);
            this.panelConnessione.Controls.Add(this.textBoxIP);
            this.panelConnessione.Controls.Add(this.numericUpDownPorta);
            this.panelConnessione.Controls.Add(this.buttonConnetti);
            this.panelConnessione.Controls.Add(this.buttonDisconnetti);
            this.panelConnessione.Controls.Add(this.labelInfo);
            this.panelConnessione.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelConnessione.Name = "panelConnessione";
            this.panelConnessione.Size = new System.Drawing.Size(900, 32);
            // 
            // comboBoxPorta
            // 
            this.comboBoxPorta.Name = "comboBoxPorta";
            this.comboBoxPorta.Size = new System.Drawing.Size(220, 21);
            // 
            // textBoxIP
            // 
            this.textBoxIP.Name = "textBoxIP";
            this.textBoxIP.Size = new System.Drawing.Size(110, 20);
            // 
            // numericUpDownPorta
            // 
            this.numericUpDownPorta.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.numericUpDownPorta.Name = "numericUpDownPorta";
            this.numericUpDownPorta.Size = new System.Drawing.Size(70, 20);
            // 
            // buttonConnetti
            // 
            this.buttonConnetti.Name = "buttonConnetti";
            this.buttonConnetti.Size = new System.Drawing.Size(90, 23);
            this.buttonConnetti.Text = "Connect";
            this.buttonConnetti.Click += new System.EventHandler(this.buttonConnetti_Click);
            // 
            // buttonDisconnetti
            // 
            this.buttonDisconnetti.Name = "buttonDisconnetti";
            this.buttonDisconnetti.Size = new System.Drawing.Size(90, 23);
            this.buttonDisconnetti.Text = "Disconnect";
            this.buttonDisconnetti.Click += new System.EventHandler(this.buttonDisconnetti_Click);
            // 
            // labelInfo
            // 
            this.labelInfo.AutoSize = true;
            this.labelInfo.Name = "labelInfo";
            // 
            // serialPort1
            // 
            this.serialPort1.ReadTimeout = 2000;
            // 
            // FormMain
            // 
            this.ClientSize = new System.Drawing.Size(900, 600);
            this.Controls.Add(this.panelConnessione);
            this.Name = "FormMain";
            this.Text = "GalveDex";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPorta)).EndInit();
            this.panelConnessione.ResumeLayout(false);
            this.panelConnessione.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel panelConnessione;
        private System.Windows.Forms.ComboBox comboBoxPorta;
        private System.Windows.Forms.TextBox textBoxIP;
        private System.Windows.Forms.NumericUpDown numericUpDownPorta;
        private System.Windows.Forms.Button buttonConnetti;
        private System.Windows.Forms.Button buttonDisconnetti;
        private System.Windows.Forms.Label labelInfo;
        private System.IO.Ports.SerialPort serialPort1;
    }
}
