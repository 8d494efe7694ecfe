/*
 * Shows a Smart device's four-character display and lets the user press the device's keys
 * remotely, fetch the screen again, copy it or save it. The constructor keeps the resource manager
 * and the device, derives the save-name prefix and localizes three captions. The fetch button and
 * the five key buttons all end in AggiornaDisplaySmart, which takes one snapshot and pushes four
 * segment values into the digit controls. The key buttons first send their key through PremiTasto
 * and wait half a second before reading. CatturaSchermo renders the panel for both copy and save,
 * so both export what the digits show at that moment.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Resources;
using System.Windows.Forms;

namespace GalveDex
{
	/// <summary>
	/// Shows a Smart device's display as four 16-segment digits. A fetch only updates the digits;
	/// the clipboard changes only through the copy button.
	/// </summary>
	public class UserControlTermSmart : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Icons for the copy, save and fetch buttons, which use ImageIndex 0, 4 and 10.
		/// </summary>
		private System.Windows.Forms.ImageList imageList1;
		/// <summary>
		/// One dialog that lives as long as the control and is reused by every save; each save
		/// resets its default name first.
		/// </summary>
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.GroupBox groupBox13;
        private System.Windows.Forms.Button buttonCopyBmp;
        private System.Windows.Forms.Panel panelDisplay;
        private Display16Segmenti display16Segmenti4;
        private Display16Segmenti display16Segmenti3;
        private Display16Segmenti display16Segmenti2;
        private Display16Segmenti display16Segmenti1;
        private System.Windows.Forms.Button btnDown;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnUp;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button5;
        /// <summary>
        /// Device that receives the key presses and the snapshot requests; it is assigned only in
        /// the constructor.
        /// </summary>
        private Smart smart;
		private System.Resources.ResourceManager LocRM;
		/// <summary>
		/// Prefix of the form "type-serial" used for the save dialog's default name, fixed when the
		/// control is built.
		/// </summary>
		private string BaseNomeFile;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Both arguments are used at once, so neither may be null.
		/// </summary>
		public UserControlTermSmart(System.Resources.ResourceManager rm, Smart _sm)
		{
			// This call is required by the Windows.Forms Form Designer.
			InitializeComponent();
            LocRM = rm;
            smart = _sm;
			BaseNomeFile = smart.DeviceType.ToString()+"-"+smart.NumeroSeriale;
            //-For the buttons ( IT or EN language )
            button4.Text = LocRM.GetString("strSalva");
            button5.Text = LocRM.GetString("strAcquisisci");
            buttonCopyBmp.Text = LocRM.GetString("strCopiaBitmap");
            this.Anchor = AnchorStyles.None;
        }

        /// <summary>
        /// Blocks the UI thread for tempo milliseconds before querying the device; 0 means no wait.
        /// </summary>
        private void AggiornaDisplaySmart(int tempo)
        {
            System.Threading.Thread.Sleep(tempo);
            Smart.SmartDisplay display = new Smart.SmartDisplay();
            // Unlike the Next panel, only the digits are updated here, since this panel has no
            // picture strip to fill.
            smart.ScreenSnapshot(ref display);
            // Segmenti must hold at least four entries, one per digit from left to right, or this
            // throws.
            this.display16Segmenti1.Segments = display.Segmenti[0];
            this.display16Segmenti2.Segments = display.Segmenti[1];
            this.display16Segmenti3.Segments = display.Segmenti[2];
            this.display16Segmenti4.Segments = display.Segmenti[3];
            // Refresh repaints each digit now instead of waiting for a later paint message.
            this.display16Segmenti1.Refresh();
            this.display16Segmenti2.Refresh();
            this.display16Segmenti3.Refresh();
            this.display16Segmenti4.Refresh();
        }

        private void button5_Click(object sender, EventArgs e)
        {
            // No delay, because nothing was sent to the device before this read.
            AggiornaDisplaySmart(0);
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            // As on the WBox panel, the display is read again only when the device accepted the key.
            if (smart.PremiTasto((int)Smart.Tasti.UP))
                AggiornaDisplaySmart(500);	// attende 0.5s per consentire all'evento di essere eseguito
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            // Same pattern as UP: a refused key leaves the digits unchanged and skips both the
            // wait and the read.
            if (smart.PremiTasto((int)Smart.Tasti.DOWN))
                AggiornaDisplaySmart(500);
        }

        private void btnPlay_Click(object sender, EventArgs e)
        {
            // The PLAY key is wired from the button named btnStart, whose caption is Play.
            if (smart.PremiTasto((int)Smart.Tasti.PLAY))
                AggiornaDisplaySmart(500);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The OK key is wired from button2, whose caption is Ok.
            if (smart.PremiTasto((int)Smart.Tasti.OK))
                AggiornaDisplaySmart(500);
        }

        private void btnMenu_Click(object sender, EventArgs e)
        {
            // The MENU key is wired from button3, whose caption is Menu.
            if (smart.PremiTasto((int)Smart.Tasti.MENU))
                AggiornaDisplaySmart(500);
        }

        private Bitmap CatturaSchermo()
        {
            // The image has the panel's size: the 200x56 panel gives a 200x56 image.
            int h = this.panelDisplay.Height;
            int w = this.panelDisplay.Width;

            // Creazione della Bitmap da inviare al form principale
            Bitmap bmp = new Bitmap(w, h);
            // The rectangle starts at 0,0 and has the panel's full size, so all four digits land
            // in the bitmap with no offset.
            this.panelDisplay.DrawToBitmap(bmp, new Rectangle(0, 0, w, h));
            return bmp;
        }

        private void buttonCopyBmp_Click(object sender, EventArgs e)
        {
            // Captures what the panel shows now, without querying the device first.
            Bitmap bmp = CatturaSchermo();
            Clipboard.SetDataObject(bmp); 
            // The confirmation text is looked up by key in the same resources as the captions.
            MessageBox.Show(LocRM.GetString("strCopiato"));	
        }

        private void btnSalvaVideo_Click(object sender, EventArgs e)
        {
            // Saves what the panel shows now, like the copy button.
            saveFileDialog1.DefaultExt = "bmp";
            saveFileDialog1.Filter = "Bitmap File|*.bmp";
            saveFileDialog1.FileName = BaseNomeFile + "-" + "Screen Snapshot";
            // Cancel writes nothing. OK renders the panel at that moment and writes it in BMP
            // format, whatever extension the user typed.
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                CatturaSchermo().Save(saveFileDialog1.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
        }


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container owns imageList1, so disposing the container releases the
			// icon list; the child controls go with base.Dispose.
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GalveDex.UserControlTermSmart));
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.groupBox13 = new System.Windows.Forms.GroupBox();
            this.buttonCopyBmp = new System.Windows.Forms.Button();
            this.panelDisplay = new System.Windows.Forms.Panel();
            this.display16Segmenti4 = new GalveDex.Display16Segmenti();
            this.display16Segmenti3 = new GalveDex.Display16Segmenti();
            this.display16Segmenti2 = new GalveDex.Display16Segmenti();
            this.display16Segmenti1 = new GalveDex.Display16Segmenti();
            this.btnDown = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnUp = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            this.groupBox13.SuspendLayout();
            this.panelDisplay.SuspendLayout();
            this.SuspendLayout();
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
            // groupBox13
            // 
            this.groupBox13.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.groupBox13.Controls.Add(this.buttonCopyBmp);
            this.groupBox13.Controls.Add(this.panelDisplay);
            this.groupBox13.Controls.Add(this.btnDown);
            this.groupBox13.Controls.Add(this.button2);
            this.groupBox13.Controls.Add(this.button3);
            this.groupBox13.Controls.Add(this.btnStart);
            this.groupBox13.Controls.Add(this.btnUp);
            this.groupBox13.Controls.Add(this.button4);
            this.groupBox13.Controls.Add(this.button5);
            this.groupBox13.Location = new System.Drawing.Point(93, 92);
            this.groupBox13.Name = "groupBox13";
            this.groupBox13.Size = new System.Drawing.Size(354, 276);
            this.groupBox13.TabIndex = 25;
            this.groupBox13.TabStop = false;
            this.groupBox13.Text = "Display";
            // 
            // buttonCopyBmp
            // 
            this.buttonCopyBmp.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonCopyBmp.ImageIndex = 0;
            this.buttonCopyBmp.ImageList = this.imageList1;
            this.buttonCopyBmp.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonCopyBmp.Location = new System.Drawing.Point(129, 227);
            this.buttonCopyBmp.Name = "buttonCopyBmp";
            this.buttonCopyBmp.Size = new System.Drawing.Size(102, 37);
            this.buttonCopyBmp.TabIndex = 18;
            this.buttonCopyBmp.Text = "Copy Bitmap";
            this.buttonCopyBmp.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonCopyBmp.UseVisualStyleBackColor = true;
            this.buttonCopyBmp.Click += new System.EventHandler(this.buttonCopyBmp_Click);
            // 
            // panelDisplay
            // 
            this.panelDisplay.Controls.Add(this.display16Segmenti4);
            this.panelDisplay.Controls.Add(this.display16Segmenti3);
            this.panelDisplay.Controls.Add(this.display16Segmenti2);
            this.panelDisplay.Controls.Add(this.display16Segmenti1);
            this.panelDisplay.Location = new System.Drawing.Point(78, 56);
            this.panelDisplay.Name = "panelDisplay";
            this.panelDisplay.Size = new System.Drawing.Size(200, 56);
            this.panelDisplay.TabIndex = 17;
            // 
            // display16Segmenti4
            // 
            this.display16Segmenti4.Angle = 5F;
            this.display16Segmenti4.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.display16Segmenti4.Character = ' ';
            this.display16Segmenti4.DisplayType = GalveDex.Display16Segmenti.DisplayTypes.DISPLAY_16_SEG;
            this.display16Segmenti4.Gap = 0;
            this.display16Segmenti4.Location = new System.Drawing.Point(153, 4);
            this.display16Segmenti4.Name = "display16Segmenti4";
            this.display16Segmenti4.Segments = 0;
            this.display16Segmenti4.SegmentsHex = "00000000";
            this.display16Segmenti4.Size = new System.Drawing.Size(44, 49);
            this.display16Segmenti4.TabIndex = 3;
            this.display16Segmenti4.Thickness = 5;
            // 
            // display16Segmenti3
            // 
            this.display16Segmenti3.Angle = 5F;
            this.display16Segmenti3.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.display16Segmenti3.Character = ' ';
            this.display16Segmenti3.DisplayType = GalveDex.Display16Segmenti.DisplayTypes.DISPLAY_16_SEG;
            this.display16Segmenti3.Gap = 0;
            this.display16Segmenti3.Location = new System.Drawing.Point(103, 3);
            this.display16Segmenti3.Name = "display16Segmenti3";
            this.display16Segmenti3.Segments = 0;
            this.display16Segmenti3.SegmentsHex = "00000000";
            this.display16Segmenti3.Size = new System.Drawing.Size(44, 49);
            this.display16Segmenti3.TabIndex = 2;
            this.display16Segmenti3.Thickness = 5;
            // 
            // display16Segmenti2
            // 
            this.display16Segmenti2.Angle = 5F;
            this.display16Segmenti2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.display16Segmenti2.Character = ' ';
            this.display16Segmenti2.DisplayType = GalveDex.Display16Segmenti.DisplayTypes.DISPLAY_16_SEG;
            this.display16Segmenti2.Gap = 0;
            this.display16Segmenti2.Location = new System.Drawing.Point(53, 4);
            this.display16Segmenti2.Name = "display16Segmenti2";
            this.display16Segmenti2.Segments = 0;
            this.display16Segmenti2.SegmentsHex = "00000000";
            this.display16Segmenti2.Size = new System.Drawing.Size(44, 49);
            this.display16Segmenti2.TabIndex = 1;
            this.display16Segmenti2.Thickness = 5;
            // 
            // display16Segmenti1
            // 
            this.display16Segmenti1.Angle = 5F;
            this.display16Segmenti1.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.display16Segmenti1.Character = ' ';
            this.display16Segmenti1.DisplayType = GalveDex.Display16Segmenti.DisplayTypes.DISPLAY_16_SEG;
            this.display16Segmenti1.Gap = 0;
            this.display16Segmenti1.Location = new System.Drawing.Point(3, 3);
            this.display16Segmenti1.Name = "display16Segmenti1";
            this.display16Segmenti1.Segments = 0;
            this.display16Segmenti1.SegmentsHex = "00000000";
            this.display16Segmenti1.Size = new System.Drawing.Size(44, 49);
            this.display16Segmenti1.TabIndex = 0;
            this.display16Segmenti1.Thickness = 5;
            // 
            // btnDown
            // 
            this.btnDown.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnDown.Location = new System.Drawing.Point(296, 188);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(43, 31);
            this.btnDown.TabIndex = 12;
            this.btnDown.Text = "-";
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // button2
            // 
            this.button2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button2.Location = new System.Drawing.Point(173, 159);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(46, 39);
            this.button2.TabIndex = 11;
            this.button2.Text = "Ok";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // button3
            // 
            this.button3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button3.Location = new System.Drawing.Point(14, 159);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(43, 39);
            this.button3.TabIndex = 10;
            this.button3.Text = "Menu";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.btnMenu_Click);
            // 
            // btnStart
            // 
            this.btnStart.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnStart.Location = new System.Drawing.Point(95, 159);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(46, 39);
            this.btnStart.TabIndex = 9;
            this.btnStart.Text = "Play";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnPlay_Click);
            // 
            // btnUp
            // 
            this.btnUp.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnUp.Location = new System.Drawing.Point(296, 150);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(43, 32);
            this.btnUp.TabIndex = 8;
            this.btnUp.Text = "+";
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // button4
            // 
            this.button4.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button4.ImageIndex = 4;
            this.button4.ImageList = this.imageList1;
            this.button4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button4.Location = new System.Drawing.Point(244, 227);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(95, 37);
            this.button4.TabIndex = 7;
            this.button4.Text = "Save";
            this.button4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.btnSalvaVideo_Click);
            // 
            // button5
            // 
            this.button5.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button5.ImageIndex = 10;
            this.button5.ImageList = this.imageList1;
            this.button5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button5.Location = new System.Drawing.Point(14, 227);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(95, 37);
            this.button5.TabIndex = 6;
            this.button5.Text = "Aquire";
            this.button5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // UserControlTermSmart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox13);
            this.Name = "UserControlTermSmart";
            this.Size = new System.Drawing.Size(540, 461);
            this.groupBox13.ResumeLayout(false);
            this.panelDisplay.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

    }
}
