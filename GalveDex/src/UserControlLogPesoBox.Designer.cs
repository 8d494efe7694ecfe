namespace GalveDex
{
    partial class UserControlLogPesoBox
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

        private void InitializeComponent()
        {
            this.labelTitolo = new System.Windows.Forms.Label();
            this.labelPeso = new System.Windows.Forms.Label();
            this.labelMin = new System.Windows.Forms.Label();
            this.labelMax = new System.Windows.Forms.Label();
            this.labelMedia = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelTitolo
            // 
            this.labelTitolo.BackColor = System.Drawing.Color.LightSteelBlue;
            this.labelTitolo.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelTitolo.Name = "labelTitolo";
            this.labelTitolo.Size = new System.Drawing.Size(80, 18);
            this.labelTitolo.TabIndex = 0;
            this.labelTitolo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelPeso
            // 
            this.labelPeso.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.labelPeso.Location = new System.Drawing.Point(0, 20);
            this.labelPeso.Name = "labelPeso";
            this.labelPeso.Size = new System.Drawing.Size(80, 18);
            this.labelPeso.TabIndex = 1;
            this.labelPeso.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelMin
            // 
            this.labelMin.Location = new System.Drawing.Point(0, 40);
            this.labelMin.Name = "labelMin";
            this.labelMin.Size = new System.Drawing.Size(80, 16);
            this.labelMin.TabIndex = 2;
            // 
            // labelMax
            // 
            this.labelMax.Location = new System.Drawing.Point(0, 56);
            this.labelMax.Name = "labelMax";
            this.labelMax.Size = new System.Drawing.Size(80, 16);
            this.labelMax.TabIndex = 3;
            // 
            // labelMedia
            // 
            this.labelMedia.Location = new System.Drawing.Point(0, 72);
            this.labelMedia.Name = "labelMedia";
            this.labelMedia.Size = new System.Drawing.Size(80, 16);
            this.labelMedia.TabIndex = 4;
            // 
            // UserControlLogPesoBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.labelMedia);
            this.Controls.Add(this.labelMax);
            this.Controls.Add(this.labelMin);
            this.Controls.Add(this.labelPeso);
            this.Controls.Add(this.labelTitolo);
            this.Name = "UserControlLogPesoBox";
            this.Size = new System.Drawing.Size(82, 92);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label labelTitolo;
        private System.Windows.Forms.Label labelPeso;
        private System.Windows.Forms.Label labelMin;
        private System.Windows.Forms.Label labelMax;
        private System.Windows.Forms.Label labelMedia;
    }
}
