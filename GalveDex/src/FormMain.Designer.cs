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
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.passwordToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.monitorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.apriMonitorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.salvaListaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.firmwareToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.isobusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControlSchermi = new System.Windows.Forms.TabControl();
            this.tabPageMonitor = new System.Windows.Forms.TabPage();
            this.flowLayoutPanelMonitor = new System.Windows.Forms.FlowLayoutPanel();
            this.timerMonitor = new System.Windows.Forms.Timer(this.components);
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPorta)).BeginInit();
            this.panelConnessione.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.tabPageMonitor.SuspendLayout();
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
            this.panelConnessione.AutoSize = true;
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
            this.numericUpDownPorta.Value = new decimal(new int[] { 50101, 0, 0, 0 });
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
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.passwordToolStripMenuItem,
            this.monitorToolStripMenuItem,
            this.firmwareToolStripMenuItem,
            this.isobusToolStripMenuItem});
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(900, 24);
            // 
            // passwordToolStripMenuItem
            // 
            this.passwordToolStripMenuItem.Name = "passwordToolStripMenuItem";
            this.passwordToolStripMenuItem.Text = "Password";
            this.passwordToolStripMenuItem.Click += new System.EventHandler(this.passwordToolStripMenuItem_Click);
            // 
            // monitorToolStripMenuItem
            // 
            this.monitorToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.apriMonitorToolStripMenuItem,
            this.salvaListaToolStripMenuItem});
            this.monitorToolStripMenuItem.Name = "monitorToolStripMenuItem";
            this.monitorToolStripMenuItem.Text = "Variable monitor";
            // 
            // apriMonitorToolStripMenuItem
            // 
            this.apriMonitorToolStripMenuItem.Name = "apriMonitorToolStripMenuItem";
            this.apriMonitorToolStripMenuItem.Text = "Open map and watch list...";
            this.apriMonitorToolStripMenuItem.Click += new System.EventHandler(this.apriMonitorToolStripMenuItem_Click);
            // 
            // salvaListaToolStripMenuItem
            // 
            this.salvaListaToolStripMenuItem.Name = "salvaListaToolStripMenuItem";
            this.salvaListaToolStripMenuItem.Text = "Save watch list";
            this.salvaListaToolStripMenuItem.Click += new System.EventHandler(this.salvaListaToolStripMenuItem_Click);
            // 
            // firmwareToolStripMenuItem
            // 
            this.firmwareToolStripMenuItem.Name = "firmwareToolStripMenuItem";
            this.firmwareToolStripMenuItem.Text = "Firmware update...";
            this.firmwareToolStripMenuItem.Click += new System.EventHandler(this.firmwareToolStripMenuItem_Click);
            // 
            // isobusToolStripMenuItem
            // 
            this.isobusToolStripMenuItem.Name = "isobusToolStripMenuItem";
            this.isobusToolStripMenuItem.Text = "ISOBUS analyser";
            this.isobusToolStripMenuItem.Click += new System.EventHandler(this.isobusToolStripMenuItem_Click);
            // 
            // tabControlSchermi
            // 
            this.tabControlSchermi.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlSchermi.Name = "tabControlSchermi";
            // 
            // tabPageMonitor
            // 
            this.tabPageMonitor.Controls.Add(this.flowLayoutPanelMonitor);
            this.tabPageMonitor.Name = "tabPageMonitor";
            this.tabPageMonitor.Text = "Monitor";
            // 
            // flowLayoutPanelMonitor
            // 
            this.flowLayoutPanelMonitor.AutoScroll = true;
            this.flowLayoutPanelMonitor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanelMonitor.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanelMonitor.Name = "flowLayoutPanelMonitor";
            this.flowLayoutPanelMonitor.WrapContents = false;
            // 
            // timerMonitor
            // 
            this.timerMonitor.Interval = 500;
            this.timerMonitor.Tick += new System.EventHandler(this.timerMonitor_Tick);
            // 
            // FormMain
            // 
            this.ClientSize = new System.Drawing.Size(900, 680);
            this.Controls.Add(this.tabControlSchermi);
            this.Controls.Add(this.panelConnessione);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "FormMain";
            this.Text = "GalveDex";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPorta)).EndInit();
            this.panelConnessione.ResumeLayout(false);
            this.panelConnessione.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.tabPageMonitor.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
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
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem passwordToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem monitorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem apriMonitorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem salvaListaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem firmwareToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem isobusToolStripMenuItem;
        private System.Windows.Forms.TabControl tabControlSchermi;
        private System.Windows.Forms.TabPage tabPageMonitor;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelMonitor;
        private System.Windows.Forms.Timer timerMonitor;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
    }
}
