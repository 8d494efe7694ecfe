namespace GalveDex
{
    partial class UserControlWeightGraph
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

        #region Codice generato da Progettazione componenti

        /// <summary> 
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.zGraph1 = new ZedGraph.ZedGraphControl();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonOpen = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.checkBoxFixY = new System.Windows.Forms.CheckBox();
            this.checkBoxFixX = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.checkBoxFixX);
            this.splitContainer1.Panel1.Controls.Add(this.checkBoxFixY);
            this.splitContainer1.Panel1.Controls.Add(this.buttonOpen);
            this.splitContainer1.Panel1.Controls.Add(this.flowLayoutPanel1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.zGraph1);
            this.splitContainer1.Size = new System.Drawing.Size(517, 416);
            this.splitContainer1.SplitterDistance = 90;
            this.splitContainer1.TabIndex = 0;
            // 
            // zGraph1
            // 
            this.zGraph1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zGraph1.Location = new System.Drawing.Point(0, 0);
            this.zGraph1.Name = "zGraph1";
            this.zGraph1.ScrollGrace = 0D;
            this.zGraph1.ScrollMaxX = 0D;
            this.zGraph1.ScrollMaxY = 0D;
            this.zGraph1.ScrollMaxY2 = 0D;
            this.zGraph1.ScrollMinX = 0D;
            this.zGraph1.ScrollMinY = 0D;
            this.zGraph1.ScrollMinY2 = 0D;
            this.zGraph1.Size = new System.Drawing.Size(423, 416);
            this.zGraph1.TabIndex = 39;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 81);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(85, 332);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // buttonOpen
            // 
            this.buttonOpen.Location = new System.Drawing.Point(3, 3);
            this.buttonOpen.Name = "buttonOpen";
            this.buttonOpen.Size = new System.Drawing.Size(60, 23);
            this.buttonOpen.TabIndex = 1;
            this.buttonOpen.Text = "Open";
            this.buttonOpen.UseVisualStyleBackColor = true;
            this.buttonOpen.Click += new System.EventHandler(this.buttonOpen_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // checkBoxFixY
            // 
            this.checkBoxFixY.AutoSize = true;
            this.checkBoxFixY.Location = new System.Drawing.Point(7, 32);
            this.checkBoxFixY.Name = "checkBoxFixY";
            this.checkBoxFixY.Size = new System.Drawing.Size(49, 17);
            this.checkBoxFixY.TabIndex = 2;
            this.checkBoxFixY.Text = "Fix Y";
            this.checkBoxFixY.UseVisualStyleBackColor = true;
            this.checkBoxFixY.CheckedChanged += new System.EventHandler(this.checkBoxFixY_CheckedChanged);
            // 
            // checkBoxFixX
            // 
            this.checkBoxFixX.AutoSize = true;
            this.checkBoxFixX.Location = new System.Drawing.Point(7, 55);
            this.checkBoxFixX.Name = "checkBoxFixX";
            this.checkBoxFixX.Size = new System.Drawing.Size(49, 17);
            this.checkBoxFixX.TabIndex = 3;
            this.checkBoxFixX.Text = "Fix X";
            this.checkBoxFixX.UseVisualStyleBackColor = true;
            this.checkBoxFixX.CheckedChanged += new System.EventHandler(this.checkBoxFixX_CheckedChanged);
            // 
            // UserControlWeightGraph
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "UserControlWeightGraph";
            this.Size = new System.Drawing.Size(517, 416);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private ZedGraph.ZedGraphControl zGraph1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button buttonOpen;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.CheckBox checkBoxFixY;
        private System.Windows.Forms.CheckBox checkBoxFixX;
    }
}
