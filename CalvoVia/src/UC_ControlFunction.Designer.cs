namespace CalvoVia
{
    partial class UC_ControlFunction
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
            this.labelSA = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.labelNameHex = new System.Windows.Forms.Label();
            this.labelInfo = new System.Windows.Forms.Label();
            this.progressBarFw = new System.Windows.Forms.ProgressBar();
            this.buttonSeleziona = new System.Windows.Forms.Button();
            this.buttonIO = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelSA
            // 
            this.labelSA.BackColor = System.Drawing.Color.White;
            this.labelSA.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSA.Location = new System.Drawing.Point(4, 4);
            this.labelSA.Name = "labelSA";
            this.labelSA.Size = new System.Drawing.Size(48, 58);
            this.labelSA.TabIndex = 0;
            this.labelSA.Text = "SA";
            // 
            // labelName
            // 
            this.labelName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelName.Location = new System.Drawing.Point(58, 4);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(230, 18);
            this.labelName.TabIndex = 1;
            this.labelName.Text = "Name";
            // 
            // labelNameHex
            // 
            this.labelNameHex.Font = new System.Drawing.Font("Courier New", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelNameHex.Location = new System.Drawing.Point(58, 22);
            this.labelNameHex.Name = "labelNameHex";
            this.labelNameHex.Size = new System.Drawing.Size(230, 14);
            this.labelNameHex.TabIndex = 2;
            this.labelNameHex.Text = "NAME";
            // 
            // labelInfo
            // 
            this.labelInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelInfo.Location = new System.Drawing.Point(58, 36);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(230, 12);
            this.labelInfo.TabIndex = 3;
            this.labelInfo.Text = "Info";
            // 
            // progressBarFw
            // 
            this.progressBarFw.Location = new System.Drawing.Point(58, 50);
            this.progressBarFw.Name = "progressBarFw";
            this.progressBarFw.Size = new System.Drawing.Size(230, 12);
            this.progressBarFw.TabIndex = 4;
            // 
            // buttonSeleziona
            // 
            this.buttonSeleziona.Location = new System.Drawing.Point(294, 4);
            this.buttonSeleziona.Name = "buttonSeleziona";
            this.buttonSeleziona.Size = new System.Drawing.Size(60, 28);
            this.buttonSeleziona.TabIndex = 5;
            this.buttonSeleziona.Text = "Select";
            this.buttonSeleziona.UseVisualStyleBackColor = true;
            this.buttonSeleziona.Click += new System.EventHandler(this.buttonSeleziona_Click);
            // 
            // buttonIO
            // 
            this.buttonIO.Location = new System.Drawing.Point(294, 34);
            this.buttonIO.Name = "buttonIO";
            this.buttonIO.Size = new System.Drawing.Size(60, 28);
            this.buttonIO.TabIndex = 6;
            this.buttonIO.Text = "I/O";
            this.buttonIO.UseVisualStyleBackColor = true;
            this.buttonIO.Click += new System.EventHandler(this.buttonIO_Click);
            // 
            // UC_ControlFunction
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.labelSA);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.labelNameHex);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.progressBarFw);
            this.Controls.Add(this.buttonSeleziona);
            this.Controls.Add(this.buttonIO);
            this.Name = "UC_ControlFunction";
            this.Size = new System.Drawing.Size(360, 66);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label labelSA;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.Label labelNameHex;
        private System.Windows.Forms.Label labelInfo;
        private System.Windows.Forms.ProgressBar progressBarFw;
        private System.Windows.Forms.Button buttonSeleziona;
        private System.Windows.Forms.Button buttonIO;
    }
}
