namespace GalveDex
{
    partial class UserControlTermIcon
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlTermIcon));
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.buttonLoadBmpIcon = new System.Windows.Forms.Button();
            this.btnSalvaVideo = new System.Windows.Forms.Button();
            this.btnCatturaVideo = new System.Windows.Forms.Button();
            this.btnSendScreen = new System.Windows.Forms.Button();
            this.btnIconT14 = new System.Windows.Forms.Button();
            this.btnIconT12 = new System.Windows.Forms.Button();
            this.btnIconT10 = new System.Windows.Forms.Button();
            this.btnIconT8 = new System.Windows.Forms.Button();
            this.btnIconT6 = new System.Windows.Forms.Button();
            this.btnIconT4 = new System.Windows.Forms.Button();
            this.btnIconT2 = new System.Windows.Forms.Button();
            this.btnIconT13 = new System.Windows.Forms.Button();
            this.btnIconT11 = new System.Windows.Forms.Button();
            this.btnIconT9 = new System.Windows.Forms.Button();
            this.btnIconT7 = new System.Windows.Forms.Button();
            this.btnIconT5 = new System.Windows.Forms.Button();
            this.btnIconT3 = new System.Windows.Forms.Button();
            this.btnIconT1 = new System.Windows.Forms.Button();
            this.btnIconT16 = new System.Windows.Forms.Button();
            this.btnIconT15 = new System.Windows.Forms.Button();
            this.btnOff = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.groupBox4.Controls.Add(this.buttonLoadBmpIcon);
            this.groupBox4.Controls.Add(this.btnSalvaVideo);
            this.groupBox4.Controls.Add(this.btnCatturaVideo);
            this.groupBox4.Controls.Add(this.btnSendScreen);
            this.groupBox4.Controls.Add(this.btnIconT14);
            this.groupBox4.Controls.Add(this.btnIconT12);
            this.groupBox4.Controls.Add(this.btnIconT10);
            this.groupBox4.Controls.Add(this.btnIconT8);
            this.groupBox4.Controls.Add(this.btnIconT6);
            this.groupBox4.Controls.Add(this.btnIconT4);
            this.groupBox4.Controls.Add(this.btnIconT2);
            this.groupBox4.Controls.Add(this.btnIconT13);
            this.groupBox4.Controls.Add(this.btnIconT11);
            this.groupBox4.Controls.Add(this.btnIconT9);
            this.groupBox4.Controls.Add(this.btnIconT7);
            this.groupBox4.Controls.Add(this.btnIconT5);
            this.groupBox4.Controls.Add(this.btnIconT3);
            this.groupBox4.Controls.Add(this.btnIconT1);
            this.groupBox4.Controls.Add(this.btnIconT16);
            this.groupBox4.Controls.Add(this.btnIconT15);
            this.groupBox4.Controls.Add(this.btnOff);
            this.groupBox4.Controls.Add(this.pictureBox1);
            this.groupBox4.Location = new System.Drawing.Point(96, 61);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(386, 357);
            this.groupBox4.TabIndex = 25;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Display";
            // 
            // buttonLoadBmpIcon
            // 
            this.buttonLoadBmpIcon.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonLoadBmpIcon.ImageIndex = 5;
            this.buttonLoadBmpIcon.ImageList = this.imageList1;
            this.buttonLoadBmpIcon.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonLoadBmpIcon.Location = new System.Drawing.Point(15, 184);
            this.buttonLoadBmpIcon.Name = "buttonLoadBmpIcon";
            this.buttonLoadBmpIcon.Size = new System.Drawing.Size(82, 36);
            this.buttonLoadBmpIcon.TabIndex = 27;
            this.buttonLoadBmpIcon.Text = "Load";
            this.buttonLoadBmpIcon.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonLoadBmpIcon.UseVisualStyleBackColor = true;
            this.buttonLoadBmpIcon.Click += new System.EventHandler(this.buttonLoadBmpIcon_Click);
            // 
            // btnSalvaVideo
            // 
            this.btnSalvaVideo.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSalvaVideo.ImageIndex = 4;
            this.btnSalvaVideo.ImageList = this.imageList1;
            this.btnSalvaVideo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnSalvaVideo.Location = new System.Drawing.Point(15, 310);
            this.btnSalvaVideo.Name = "btnSalvaVideo";
            this.btnSalvaVideo.Size = new System.Drawing.Size(82, 35);
            this.btnSalvaVideo.TabIndex = 7;
            this.btnSalvaVideo.Text = "Save";
            this.btnSalvaVideo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSalvaVideo.UseVisualStyleBackColor = true;
            this.btnSalvaVideo.Click += new System.EventHandler(this.btnSalvaVideo_Click);
            // 
            // btnCatturaVideo
            // 
            this.btnCatturaVideo.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCatturaVideo.ImageIndex = 10;
            this.btnCatturaVideo.ImageList = this.imageList1;
            this.btnCatturaVideo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCatturaVideo.Location = new System.Drawing.Point(15, 267);
            this.btnCatturaVideo.Name = "btnCatturaVideo";
            this.btnCatturaVideo.Size = new System.Drawing.Size(82, 35);
            this.btnCatturaVideo.TabIndex = 6;
            this.btnCatturaVideo.Text = "Aquire";
            this.btnCatturaVideo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnCatturaVideo.UseVisualStyleBackColor = true;
            this.btnCatturaVideo.Click += new System.EventHandler(this.btnCatturaVideo_Click);
            // 
            // btnSendScreen
            // 
            this.btnSendScreen.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSendScreen.ImageIndex = 8;
            this.btnSendScreen.ImageList = this.imageList1;
            this.btnSendScreen.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnSendScreen.Location = new System.Drawing.Point(15, 226);
            this.btnSendScreen.Name = "btnSendScreen";
            this.btnSendScreen.Size = new System.Drawing.Size(82, 35);
            this.btnSendScreen.TabIndex = 26;
            this.btnSendScreen.Text = "Send";
            this.btnSendScreen.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSendScreen.UseVisualStyleBackColor = true;
            this.btnSendScreen.Click += new System.EventHandler(this.btnSendScreen_Click);
            // 
            // btnIconT14
            // 
            this.btnIconT14.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnIconT14.Location = new System.Drawing.Point(241, 254);
            this.btnIconT14.Name = "btnIconT14";
            this.btnIconT14.Size = new System.Drawing.Size(46, 23);
            this.btnIconT14.TabIndex = 25;
            this.btnIconT14.Tag = "13";
            this.btnIconT14.Text = " ";
            this.btnIconT14.UseVisualStyleBackColor = true;
            this.btnIconT14.Click += new System.EventHandler(this.btnIconT1_Click);
            // 
            // btnIconT12
            // 
            this.btnIconT12.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnIconT12.Location = new System.Drawing.Point(241, 221);
            this.btnIconT12.Name = "btnIconT12";
            this.btnIconT12.Size = new System.Drawing.Size(46, 23);
            this.btnIconT12.TabIndex = 24;
            this.btnIconT12.Tag = "11";
            this.btnIconT12.Text = " ";
            this.btnIconT12.UseVisualStyleBackColor = true;
            this.btnIconT12.Click += new System.EventHandler(this.btnIconT1_Click);
            // 
            // btnIconT10
            // 
            this.btnIconT10.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnIconT10.Location = new System.Drawing.Point(241, 188);
            this.btnIconT10.Name = "btnIconT10";
            this.btnIconT10.Size = new System.Drawing.Size(46, 23);
            this.btnIconT10.TabIndex = 23;
            this.btnIconT10.Tag = "9";
            this.btnIconT10.Text = " ";
            this.btnIconT10.UseVisualStyleBackColor = true;
            this.btnIconT10.Click += new System.EventHandler(this.btnIconT1_Click);
            // 
            // btnIconT8
            // 
            this.btnIconT8.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnIconT8.Location = new System.Drawing.Point(241, 155);
            this.btnIconT8.Name = "btnIconT8";
            this.btnIconT8.Size = new System.Drawing.Size(46, 23);
            this.btnIconT8.TabIndex = 22;
            this.btnIconT8.Tag = "7";
            this.btnIconT8.Text = " ";
            this.btnIconT8.UseVisualStyleBackColor = true;
            this.btnIconT8.Click += new System.EventHandler(this.btnIconT1_Click);
            // 
            // btnIconT6
            // 
            this.btnIconT6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnIconT6.Location = new System.Drawing.Point(241, 122);
            this.btnIconT6.Name = "btnIconT6";
            this.btnIconT6.Size = new System.Drawing.Size(46, 23);
            this.btnIconT6.TabIndex = 21;
            this.btnIconT6.Tag = "5";
            this.btnIconT6.Text = " ";
            this.btnIconT6.UseVisualStyleBackColor = true;
            this.btnIconT6.Click += new System.EventHandler(this.btnIconT1_Click);
            // 
            // btnIconT4
            // 
            this.btnIconT4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnIconT4.Location = new System.Drawing.Point(241, 89);
            this.btnIconT4.Name = "btnIconT4";
            this.btnIconT4.Size = new System.Drawing.Size(46, 23);
            this.btnIconT4.TabIndex = 20;
            this.btnIconT4.Tag = "3";
            this.btnIconT4.Text = " ";
            this.btnIconT4.UseVisualStyleBackColor = true;
            this.btnIconT4.Click += new System.EventHandler(this.btnIconT1_Click);
            // 
            // btnIconT2
            // 
            this.btnIconT2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnIconT2.Location = new System.Drawing.Point(241, 56);
            this.btnIconT2.Name = "btnIconT2";
            this.btnIconT2.Size = new System.Drawing.Size(46, 23);
            this.btnIconT2.TabIndex = 19;
            this.btnIconT2.Tag = "1";
            this.btnIconT2.Text = " ";
            this.btnIconT2.UseVisualStyleBackColor = true;
            this.btnIconT2.Click += new System.EventHandler(this.btnIconT1_Click);
            // 
            // btnIconT13
            // 
            this.btnIconT13.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnIconT13.Location = new System.Drawing.Point(111, 254);
            this.btnIconT13.Name = "btnIconT13";
            this.btnIconT13.Size = new System.Drawing.Size(46, 23);
            this.btnIconT13.TabIndex = 18;
            this.btnIconT13.Tag = "12";
            this.btnIconT13.Text = " ";
            this.btnIconT13.UseVisualStyleBackColor = true;
            this.btnIconT13.Click += new System.EventHandler(this.btnIconT1_Click);
            // 
            // btnIconT11
            // 
            this.btnIconT11.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnIconT11.Location = new System.Drawing.Point(111, 221);
            this.btnIconT11.Name = "btnIconT11";
            this.btnIconT11.Size = new System.Drawing.Size(46, 23);
            this.btnIconT11.TabIndex = 17;
            this.btnIconT11.Tag = "10";
            this.btnIconT11.Text = " ";
            this.btnIconT11.UseVisualStyleBackColor = true;
            this.btnIconT11.Click += new System.EventHandler(this.btnIconT1_Click);
            // 
            // btnIconT9
            // 
            this.btnIconT9.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnIconT9.Location = new System.Drawing.Point(111, 188);
            this.btnIconT9.Name = "btnIconT9";
            this.btnIconT9.Size = new System.Drawing.Size(46, 23);
            this.btnIconT9.TabIndex = 16;
            this.btnIconT9.Tag = "8";
            this.btnIconT9.Text = " ";
            this.btnIconT9.UseVisualStyleBackColor = true;
            this.btnIconT9.Click += new System.EventHandler(this.btnIconT1_Click);
            // 
            // btnIconT7
            // 
            this.btnIconT7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnIconT7.Location = new System.Drawing.Point(111, 155);
            this.btnIconT7.Name = "btnIconT7";
            this.btnIconT7.Size = new System.Drawing.Size(46, 23);
            this.btnIconT7.TabIndex = 15;
            this.btnIconT7.Tag = "6";
            this.btnIconT7.Text = " ";
            this.btnIconT7.UseVisualStyleBackColor = true;
            this.btnIconT7.Click += new System.EventHandler(this.btnIconT1_Click);
            // 
            // btnIconT5
            // 
            this.btnIconT5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnIconT5.Location = new System.Drawing.Point(111, 122);
            this.btnIconT5.Name = "btnIconT5";
            this.btnIconT5.Size = new System.Drawing.Size(46, 23);
            this.btnIconT5.TabIndex = 14;
            this.btnIconT5.Tag = "4";
            this.btnIconT5.Text = " ";
            this.btnIconT5.UseVisualStyleBackColor = true;
            this.btnIconT5.Click += new System.EventHandler(this.btnIconT1_Click);
            // 
            // btnIconT3
            // 
            this.btnIconT3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnIconT3.Location = new System.Drawing.Point(111, 89);
            this.btnIconT3.Name = "btnIconT3";
            this.btnIconT3.Size = new System.Drawing.Size(46, 23);
            this.btnIconT3.TabIndex = 13;
            this.btnIconT3.Tag = "2";
            this.btnIconT3.Text = " ";
            this.btnIconT3.UseVisualStyleBackColor = true;
            this.btnIconT3.Click += new System.EventHandler(this.btnIconT1_Click);
            // 
            // btnIconT1
            // 
            this.btnIconT1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnIconT1.Location = new System.Drawing.Point(111, 56);
            this.btnIconT1.Name = "btnIconT1";
            this.btnIconT1.Size = new System.Drawing.Size(46, 23);
            this.btnIconT1.TabIndex = 12;
            this.btnIconT1.Tag = "0";
            this.btnIconT1.Text = " ";
            this.btnIconT1.UseVisualStyleBackColor = true;
            this.btnIconT1.Click += new System.EventHandler(this.btnIconT1_Click);
            // 
            // btnIconT16
            // 
            this.btnIconT16.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnIconT16.Location = new System.Drawing.Point(204, 308);
            this.btnIconT16.Name = "btnIconT16";
            this.btnIconT16.Size = new System.Drawing.Size(46, 23);
            this.btnIconT16.TabIndex = 11;
            this.btnIconT16.Tag = "15";
            this.btnIconT16.Text = " ";
            this.btnIconT16.UseVisualStyleBackColor = true;
            this.btnIconT16.Click += new System.EventHandler(this.btnIconT1_Click);
            // 
            // btnIconT15
            // 
            this.btnIconT15.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnIconT15.Location = new System.Drawing.Point(152, 309);
            this.btnIconT15.Name = "btnIconT15";
            this.btnIconT15.Size = new System.Drawing.Size(46, 23);
            this.btnIconT15.TabIndex = 9;
            this.btnIconT15.Tag = "14";
            this.btnIconT15.Text = " ";
            this.btnIconT15.UseVisualStyleBackColor = true;
            this.btnIconT15.Click += new System.EventHandler(this.btnIconT1_Click);
            // 
            // btnOff
            // 
            this.btnOff.ImageIndex = 12;
            this.btnOff.ImageList = this.imageList1;
            this.btnOff.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnOff.Location = new System.Drawing.Point(189, 19);
            this.btnOff.Name = "btnOff";
            this.btnOff.Size = new System.Drawing.Size(46, 24);
            this.btnOff.TabIndex = 8;
            this.btnOff.UseVisualStyleBackColor = true;
            this.btnOff.Click += new System.EventHandler(this.btnOff_Click_1);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Silver;
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pictureBox1.Location = new System.Drawing.Point(163, 56);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Padding = new System.Windows.Forms.Padding(2);
            this.pictureBox1.Size = new System.Drawing.Size(72, 246);
            this.pictureBox1.TabIndex = 5;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.DoubleClick += new System.EventHandler(this.pictureBox1_DoubleClick);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.White;
            this.imageList1.Images.SetKeyName(0, "clipboard.png");
            this.imageList1.Images.SetKeyName(1, "refresh.png");
            this.imageList1.Images.SetKeyName(2, "contract.png");
            this.imageList1.Images.SetKeyName(3, "delete2.png");
            this.imageList1.Images.SetKeyName(4, "disk_blue.png");
            this.imageList1.Images.SetKeyName(5, "folder.png");
            this.imageList1.Images.SetKeyName(6, "Lock-Unlock-icon.png");
            this.imageList1.Images.SetKeyName(7, "6125_16X16_system-restart-panel.png");
            this.imageList1.Images.SetKeyName(8, "SendToWbox00.ico");
            this.imageList1.Images.SetKeyName(9, "sync-icon.gif");
            this.imageList1.Images.SetKeyName(10, "ReceiveToWbox00.ico");
            this.imageList1.Images.SetKeyName(11, "check2.png");
            this.imageList1.Images.SetKeyName(12, "on-off.png");
            this.imageList1.Images.SetKeyName(13, "stock-clear.png");
            // 
            // UserControlTermIcon
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox4);
            this.Name = "UserControlTermIcon";
            this.Size = new System.Drawing.Size(579, 478);
            this.groupBox4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Button buttonLoadBmpIcon;
        private System.Windows.Forms.Button btnSalvaVideo;
        private System.Windows.Forms.Button btnCatturaVideo;
        private System.Windows.Forms.Button btnSendScreen;
        private System.Windows.Forms.Button btnIconT14;
        private System.Windows.Forms.Button btnIconT12;
        private System.Windows.Forms.Button btnIconT10;
        private System.Windows.Forms.Button btnIconT8;
        private System.Windows.Forms.Button btnIconT6;
        private System.Windows.Forms.Button btnIconT4;
        private System.Windows.Forms.Button btnIconT2;
        private System.Windows.Forms.Button btnIconT13;
        private System.Windows.Forms.Button btnIconT11;
        private System.Windows.Forms.Button btnIconT9;
        private System.Windows.Forms.Button btnIconT7;
        private System.Windows.Forms.Button btnIconT5;
        private System.Windows.Forms.Button btnIconT3;
        private System.Windows.Forms.Button btnIconT1;
        private System.Windows.Forms.Button btnIconT16;
        private System.Windows.Forms.Button btnIconT15;
        private System.Windows.Forms.Button btnOff;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.ImageList imageList1;
    }
}
