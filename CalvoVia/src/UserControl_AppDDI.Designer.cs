namespace CalvoVia
{
    partial class UserControl_AppDDI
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
            this.labelValue3 = new System.Windows.Forms.Label();
            this.labelValue2 = new System.Windows.Forms.Label();
            this.labelDesc3 = new System.Windows.Forms.Label();
            this.labelDesc2 = new System.Windows.Forms.Label();
            this.labelDesc1 = new System.Windows.Forms.Label();
            this.labelValue1 = new System.Windows.Forms.Label();
            this.labelInNo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelValue3
            // 
            this.labelValue3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelValue3.Location = new System.Drawing.Point(255, 16);
            this.labelValue3.Name = "labelValue3";
            this.labelValue3.Size = new System.Drawing.Size(96, 32);
            this.labelValue3.TabIndex = 14;
            this.labelValue3.Text = "Off";
            // 
            // labelValue2
            // 
            this.labelValue2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelValue2.Location = new System.Drawing.Point(160, 16);
            this.labelValue2.Name = "labelValue2";
            this.labelValue2.Size = new System.Drawing.Size(96, 32);
            this.labelValue2.TabIndex = 13;
            this.labelValue2.Text = "Off";
            // 
            // labelDesc3
            // 
            this.labelDesc3.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDesc3.Location = new System.Drawing.Point(257, 2);
            this.labelDesc3.Name = "labelDesc3";
            this.labelDesc3.Size = new System.Drawing.Size(56, 10);
            this.labelDesc3.TabIndex = 12;
            this.labelDesc3.Text = "Off";
            // 
            // labelDesc2
            // 
            this.labelDesc2.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDesc2.Location = new System.Drawing.Point(166, 2);
            this.labelDesc2.Name = "labelDesc2";
            this.labelDesc2.Size = new System.Drawing.Size(56, 10);
            this.labelDesc2.TabIndex = 11;
            this.labelDesc2.Text = "Off";
            // 
            // labelDesc1
            // 
            this.labelDesc1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDesc1.Location = new System.Drawing.Point(60, 2);
            this.labelDesc1.Name = "labelDesc1";
            this.labelDesc1.Size = new System.Drawing.Size(56, 10);
            this.labelDesc1.TabIndex = 10;
            this.labelDesc1.Text = "Off";
            // 
            // labelValue1
            // 
            this.labelValue1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelValue1.Location = new System.Drawing.Point(58, 16);
            this.labelValue1.Name = "labelValue1";
            this.labelValue1.Size = new System.Drawing.Size(96, 32);
            this.labelValue1.TabIndex = 9;
            this.labelValue1.Text = "Off";
            // 
            // labelInNo
            // 
            this.labelInNo.BackColor = System.Drawing.Color.Pink;
            this.labelInNo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelInNo.Location = new System.Drawing.Point(8, 2);
            this.labelInNo.Name = "labelInNo";
            this.labelInNo.Size = new System.Drawing.Size(48, 46);
            this.labelInNo.TabIndex = 8;
            this.labelInNo.Text = "In 1";
            // 
            // UserControl_AppDDI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelValue3);
            this.Controls.Add(this.labelValue2);
            this.Controls.Add(this.labelDesc3);
            this.Controls.Add(this.labelDesc2);
            this.Controls.Add(this.labelDesc1);
            this.Controls.Add(this.labelValue1);
            this.Controls.Add(this.labelInNo);
            this.Name = "UserControl_AppDDI";
            this.Size = new System.Drawing.Size(358, 50);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label labelValue3;
        private System.Windows.Forms.Label labelValue2;
        private System.Windows.Forms.Label labelDesc3;
        private System.Windows.Forms.Label labelDesc2;
        private System.Windows.Forms.Label labelDesc1;
        private System.Windows.Forms.Label labelValue1;
        private System.Windows.Forms.Label labelInNo;
    }
}
