namespace CalvoVia
{
    partial class UserControl_IsobusAnalyser
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelComandi = new System.Windows.Forms.Panel();
            this.buttonAvvia = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.buttonScan = new System.Windows.Forms.Button();
            this.buttonPulisci = new System.Windows.Forms.Button();
            this.labelStato = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.flowLayoutPanelCF = new System.Windows.Forms.FlowLayoutPanel();
            this.textBoxTraccia = new System.Windows.Forms.TextBox();
            this.timerTraccia = new System.Windows.Forms.Timer(this.components);
            this.panelComandi.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelComandi
            // 
            this.panelComandi.Controls.Add(this.buttonAvvia);
            this.panelComandi.Controls.Add(this.buttonStop);
            this.panelComandi.Controls.Add(this.buttonScan);
            this.panelComandi.Controls.Add(this.buttonPulisci);
            this.panelComandi.Controls.Add(this.labelStato);
            this.panelComandi.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelComandi.Location = new System.Drawing.Point(0, 0);
            this.panelComandi.Name = "panelComandi";
            this.panelComandi.Size = new System.Drawing.Size(900, 34);
            this.panelComandi.TabIndex = 0;
            // 
            // buttonAvvia
            // 
            this.buttonAvvia.Location = new System.Drawing.Point(4, 4);
            this.buttonAvvia.Name = "buttonAvvia";
            this.buttonAvvia.Size = new System.Drawing.Size(75, 26);
            this.buttonAvvia.TabIndex = 0;
            this.buttonAvvia.Text = "Start";
            this.buttonAvvia.UseVisualStyleBackColor = true;
            this.buttonAvvia.Click += new System.EventHandler(this.buttonAvvia_Click);
            // 
            // buttonStop
            // 
            this.buttonStop.Location = new System.Drawing.Point(85, 4);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new System.Drawing.Size(75, 26);
            this.buttonStop.TabIndex = 1;
            this.buttonStop.Text = "Stop";
            this.buttonStop.UseVisualStyleBackColor = true;
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // buttonScan
            // 
            this.buttonScan.Location = new System.Drawing.Point(166, 4);
            this.buttonScan.Name = "buttonScan";
            this.buttonScan.Size = new System.Drawing.Size(100, 26);
            this.buttonScan.TabIndex = 2;
            this.buttonScan.Text = "Address Claim";
            this.buttonScan.UseVisualStyleBackColor = true;
            this.buttonScan.Click += new System.EventHandler(this.buttonScan_Click);
            // 
            // buttonPulisci
            // 
            this.buttonPulisci.Location = new System.Drawing.Point(272, 4);
            this.buttonPulisci.Name = "buttonPulisci";
            this.buttonPulisci.Size = new System.Drawing.Size(75, 26);
            this.buttonPulisci.TabIndex = 3;
            this.buttonPulisci.Text = "Clear";
            this.buttonPulisci.UseVisualStyleBackColor = true;
            this.buttonPulisci.Click += new System.EventHandler(this.buttonPulisci_Click);
            // 
            // labelStato
            // 
            this.labelStato.Location = new System.Drawing.Point(356, 10);
            this.labelStato.Name = "labelStato";
            this.labelStato.Size = new System.Drawing.Size(300, 16);
            this.labelStato.TabIndex = 4;
            this.labelStato.Text = "PCAN";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 34);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.flowLayoutPanelCF);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.textBoxTraccia);
            this.splitContainer1.Size = new System.Drawing.Size(900, 466);
            this.splitContainer1.SplitterDistance = 380;
            this.splitContainer1.TabIndex = 1;
            // 
            // flowLayoutPanelCF
            // 
            this.flowLayoutPanelCF.AutoScroll = true;
            this.flowLayoutPanelCF.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanelCF.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanelCF.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanelCF.Name = "flowLayoutPanelCF";
            this.flowLayoutPanelCF.Size = new System.Drawing.Size(380, 466);
            this.flowLayoutPanelCF.TabIndex = 0;
            this.flowLayoutPanelCF.WrapContents = false;
            // 
            // textBoxTraccia
            // 
            this.textBoxTraccia.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxTraccia.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxTraccia.Location = new System.Drawing.Point(0, 0);
            this.textBoxTraccia.Multiline = true;
            this.textBoxTraccia.Name = "textBoxTraccia";
            this.textBoxTraccia.ReadOnly = true;
            this.textBoxTraccia.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxTraccia.Size = new System.Drawing.Size(516, 466);
            this.textBoxTraccia.TabIndex = 0;
            this.textBoxTraccia.WordWrap = false;
            // 
            // timerTraccia
            // 
            this.timerTraccia.Interval = 200;
            this.timerTraccia.Tick += new System.EventHandler(this.timerTraccia_Tick);
            // 
            // UserControl_IsobusAnalyser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panelComandi);
            this.Name = "UserControl_IsobusAnalyser";
            this.Size = new System.Drawing.Size(900, 500);
            this.panelComandi.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelComandi;
        private System.Windows.Forms.Button buttonAvvia;
        private System.Windows.Forms.Button buttonStop;
        private System.Windows.Forms.Button buttonScan;
        private System.Windows.Forms.Button buttonPulisci;
        private System.Windows.Forms.Label labelStato;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelCF;
        private System.Windows.Forms.TextBox textBoxTraccia;
        private System.Windows.Forms.Timer timerTraccia;
    }
}
