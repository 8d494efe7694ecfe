/*
 * Lets a user drive a terminal device from buttons and mirror its screen. Encoder steps and key
 * presses are sent to the WBox given by the caller. When the device accepts one, the handler waits
 * half a second and pulls a fresh 240x128 capture into the picture box. Acquire captures at once,
 * Save writes the shown capture to a bitmap file, and a confirmed double-click copies it to the
 * clipboard. The picture box owns the current capture, which each new capture replaces.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Resources;
using System.Text;
using System.Windows.Forms;

namespace GalveDex
{
	/// <summary>
	/// Panel mirroring a terminal's screen. Keys and encoder steps are sent to the device, and each
	/// accepted one triggers a new capture.
	/// </summary>
	public class UserControlTermWbox : UserControl
	{
		/// <summary>
		/// Device given by the caller; every command and capture goes through it, and this control
		/// never disposes it.
		/// </summary>
		private WBox wbox;
		/// <summary>
		/// Source of the localized button labels and confirmation texts.
		/// </summary>
		private ResourceManager LocRM;
		private string BaseNomeFile;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Button buttonWBEncMeno;
		private System.Windows.Forms.Button buttonWBEncPiu;
		private System.Windows.Forms.Button buttonWBOk;
		private System.Windows.Forms.Button buttonWBMenu;
		private System.Windows.Forms.Button buttonWBCanc;
		private System.Windows.Forms.Button buttonWBOff;
		private System.Windows.Forms.Button buttonWBSave;
		private System.Windows.Forms.Button buttonWBAcquire;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public UserControlTermWbox(ResourceManager rm, WBox _wb)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Stored after InitializeComponent because the next lines write to designer-created
			// buttons and read the device.
			LocRM = rm;
			wbox = _wb;

			// inizializzazioni di interfaccia
			buttonWBAcquire.Text = LocRM.GetString("strAcquisisci");
			buttonWBSave.Text = LocRM.GetString("strSalva");

			// Prefix for saved snapshots: device type and serial number joined by a dash, with
			// "-Screen Snapshot" appended on save.
			BaseNomeFile = wbox.DeviceType.ToString() + "-" + wbox.NumeroSeriale;

			// settaggio della visualizzazione della user control (agganciata al tab control)
			this.Anchor = AnchorStyles.None;
		}

		/// <summary>
		/// Waits tempo milliseconds on the UI thread so the device can handle the last event, then
		/// captures its 240x128 screen into the picture box. Acquire stays disabled through the
		/// wait and the capture.
		/// </summary>
		private void AggiornaDisplayWBox(int tempo)
		{
			buttonWBAcquire.Enabled = false;
			// Sleep blocks the UI thread, so the whole control is unresponsive for tempo
			// milliseconds; a value of zero skips the wait.
			System.Threading.Thread.Sleep(tempo);
			Bitmap image = new Bitmap(240, 128);
			// The bitmap is passed by ref, so the call may fill it or replace it; the picture box
			// shows whatever reference comes back.
			wbox.ScreenSnapshot(ref image);
			// The previous snapshot is released, or each capture keeps a bitmap until collection.
			Image vecchia = pictureBox2.Image;
			pictureBox2.Image = image;
			// Disposed only after the picture box has switched to the new image, so a disposed
			// image is never on screen.
			if (vecchia != null) vecchia.Dispose();
			buttonWBAcquire.Enabled = true;
		}

		private void buttonWBAcquire_Click(object sender, EventArgs e)
		{
			// No delay, because no command precedes a manual capture.
			AggiornaDisplayWBox(0);
		}

		private void buttonWBSave_Click(object sender, EventArgs e)
		{
			// There is nothing to save until a snapshot has been taken.
			if (pictureBox2.Image == null)
				return;
			// salvataggio screen snapshot
			saveFileDialog1.DefaultExt = "bmp";
			saveFileDialog1.Filter = "Bitmap File|*.bmp";
			// For example, a prefix of "T-42" proposes "T-42-Screen Snapshot", and DefaultExt adds
			// the .bmp extension.
			saveFileDialog1.FileName = BaseNomeFile + "-" + "Screen Snapshot";
			// Cancelling the dialog writes nothing.
			if (saveFileDialog1.ShowDialog() == DialogResult.OK)
			{
				// An in-memory bitmap has no format of its own, so the bitmap format is named.
				pictureBox2.Image.Save(saveFileDialog1.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
			}
		}

		private void buttonWBEncMeno_Click(object sender, EventArgs e)
		{
			// The screen is captured again only when the device accepted the command; a refused
			// one leaves the old snapshot shown.
			if (wbox.CambiaEncoder(-1))
				AggiornaDisplayWBox(500);	// attende 0.5s per consentire all'evento di essere eseguito
		}

		private void buttonWBEncPiu_Click(object sender, EventArgs e)
		{
			// Same as the minus step but one step forward; +1 and -1 are the only steps this panel
			// sends.
			if (wbox.CambiaEncoder(1))
				AggiornaDisplayWBox(500);	// attende 0.5s per consentire all'evento di essere eseguito
		}

		private void buttonWBCanc_Click(object sender, EventArgs e)
		{
			// Key codes used by this panel: 0 Ok, 1 C, 2 Menu, 3 switch off.
			if (wbox.PremiTasto((int)WBox.Tasti.CANCEL))
				AggiornaDisplayWBox(500);	// attende 0.5s per consentire all'evento di essere eseguito
		}

		private void buttonWBOk_Click(object sender, EventArgs e)
		{
			if (wbox.PremiTasto((int)WBox.Tasti.OK))
				AggiornaDisplayWBox(500);	// attende 0.5s per consentire all'evento di essere eseguito
		}

		private void buttonWBMenu_Click(object sender, EventArgs e)
		{
			if (wbox.PremiTasto((int)WBox.Tasti.MENU))
				AggiornaDisplayWBox(500);	// attende 0.5s per consentire all'evento di essere eseguito
		}

		private void buttonWBOff_Click(object sender, EventArgs e)
		{
			// Switching off needs confirmation; choosing Cancel sends nothing to the device.
			if (MessageBox.Show(LocRM.GetString("strSpegnimento"), LocRM.GetString("strAttenzione"), MessageBoxButtons.OKCancel) == DialogResult.OK)
			{
				// No capture follows switching off.
				wbox.PremiTasto((int)WBox.Tasti.OFF);
			}
		}

		private void pictureBox2_DoubleClick(object sender, EventArgs e)
		{
			// As in Save, double-clicking an empty box does nothing.
			if (pictureBox2.Image == null)
				return;
			if (MessageBox.Show(LocRM.GetString("strBitmap"), "ScreenShot", MessageBoxButtons.OKCancel) == DialogResult.OK)
			{
				// Passing true keeps the image on the clipboard after the program exits.
				Clipboard.SetDataObject(pictureBox2.Image, true);
			}

		}


		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components holds the image list, so disposing it releases the button icons.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlTermWbox));
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.buttonWBEncMeno = new System.Windows.Forms.Button();
            this.buttonWBEncPiu = new System.Windows.Forms.Button();
            this.buttonWBOk = new System.Windows.Forms.Button();
            this.buttonWBMenu = new System.Windows.Forms.Button();
            this.buttonWBCanc = new System.Windows.Forms.Button();
            this.buttonWBOff = new System.Windows.Forms.Button();
            this.buttonWBSave = new System.Windows.Forms.Button();
            this.buttonWBAcquire = new System.Windows.Forms.Button();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.groupBox2.Controls.Add(this.buttonWBEncMeno);
            this.groupBox2.Controls.Add(this.buttonWBEncPiu);
            this.groupBox2.Controls.Add(this.buttonWBOk);
            this.groupBox2.Controls.Add(this.buttonWBMenu);
            this.groupBox2.Controls.Add(this.buttonWBCanc);
            this.groupBox2.Controls.Add(this.buttonWBOff);
            this.groupBox2.Controls.Add(this.buttonWBSave);
            this.groupBox2.Controls.Add(this.buttonWBAcquire);
            this.groupBox2.Controls.Add(this.pictureBox2);
            this.groupBox2.Location = new System.Drawing.Point(124, 70);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(310, 324);
            this.groupBox2.TabIndex = 25;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Display";
            // 
            // buttonWBEncMeno
            // 
            this.buttonWBEncMeno.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonWBEncMeno.Location = new System.Drawing.Point(206, 194);
            this.buttonWBEncMeno.Name = "buttonWBEncMeno";
            this.buttonWBEncMeno.Size = new System.Drawing.Size(70, 23);
            this.buttonWBEncMeno.TabIndex = 13;
            this.buttonWBEncMeno.Text = "-";
            this.buttonWBEncMeno.UseVisualStyleBackColor = true;
            this.buttonWBEncMeno.Click += new System.EventHandler(this.buttonWBEncMeno_Click);
            // 
            // buttonWBEncPiu
            // 
            this.buttonWBEncPiu.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonWBEncPiu.Location = new System.Drawing.Point(206, 165);
            this.buttonWBEncPiu.Name = "buttonWBEncPiu";
            this.buttonWBEncPiu.Size = new System.Drawing.Size(70, 23);
            this.buttonWBEncPiu.TabIndex = 12;
            this.buttonWBEncPiu.Text = "+";
            this.buttonWBEncPiu.UseVisualStyleBackColor = true;
            this.buttonWBEncPiu.Click += new System.EventHandler(this.buttonWBEncPiu_Click);
            // 
            // buttonWBOk
            // 
            this.buttonWBOk.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonWBOk.Location = new System.Drawing.Point(79, 194);
            this.buttonWBOk.Name = "buttonWBOk";
            this.buttonWBOk.Size = new System.Drawing.Size(46, 23);
            this.buttonWBOk.TabIndex = 11;
            this.buttonWBOk.Text = "Ok";
            this.buttonWBOk.UseVisualStyleBackColor = true;
            this.buttonWBOk.Click += new System.EventHandler(this.buttonWBOk_Click);
            // 
            // buttonWBMenu
            // 
            this.buttonWBMenu.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonWBMenu.Location = new System.Drawing.Point(30, 194);
            this.buttonWBMenu.Name = "buttonWBMenu";
            this.buttonWBMenu.Size = new System.Drawing.Size(43, 23);
            this.buttonWBMenu.TabIndex = 10;
            this.buttonWBMenu.Text = "Menu";
            this.buttonWBMenu.UseVisualStyleBackColor = true;
            this.buttonWBMenu.Click += new System.EventHandler(this.buttonWBMenu_Click);
            // 
            // buttonWBCanc
            // 
            this.buttonWBCanc.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonWBCanc.Location = new System.Drawing.Point(79, 165);
            this.buttonWBCanc.Name = "buttonWBCanc";
            this.buttonWBCanc.Size = new System.Drawing.Size(46, 24);
            this.buttonWBCanc.TabIndex = 9;
            this.buttonWBCanc.Text = "C";
            this.buttonWBCanc.UseVisualStyleBackColor = true;
            this.buttonWBCanc.Click += new System.EventHandler(this.buttonWBCanc_Click);
            // 
            // buttonWBOff
            // 
            this.buttonWBOff.ImageIndex = 12;
            this.buttonWBOff.ImageList = this.imageList1;
            this.buttonWBOff.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonWBOff.Location = new System.Drawing.Point(30, 165);
            this.buttonWBOff.Name = "buttonWBOff";
            this.buttonWBOff.Size = new System.Drawing.Size(43, 24);
            this.buttonWBOff.TabIndex = 8;
            this.buttonWBOff.UseVisualStyleBackColor = true;
            this.buttonWBOff.Click += new System.EventHandler(this.buttonWBOff_Click);
            // 
            // buttonWBSave
            // 
            this.buttonWBSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonWBSave.ImageIndex = 4;
            this.buttonWBSave.ImageList = this.imageList1;
            this.buttonWBSave.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonWBSave.Location = new System.Drawing.Point(181, 264);
            this.buttonWBSave.Name = "buttonWBSave";
            this.buttonWBSave.Size = new System.Drawing.Size(95, 43);
            this.buttonWBSave.TabIndex = 7;
            this.buttonWBSave.Text = "Save";
            this.buttonWBSave.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonWBSave.UseVisualStyleBackColor = true;
            this.buttonWBSave.Click += new System.EventHandler(this.buttonWBSave_Click);
            // 
            // buttonWBAcquire
            // 
            this.buttonWBAcquire.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonWBAcquire.ImageIndex = 10;
            this.buttonWBAcquire.ImageList = this.imageList1;
            this.buttonWBAcquire.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonWBAcquire.Location = new System.Drawing.Point(30, 264);
            this.buttonWBAcquire.Name = "buttonWBAcquire";
            this.buttonWBAcquire.Size = new System.Drawing.Size(95, 43);
            this.buttonWBAcquire.TabIndex = 6;
            this.buttonWBAcquire.Text = "Aquire";
            this.buttonWBAcquire.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonWBAcquire.UseVisualStyleBackColor = true;
            this.buttonWBAcquire.Click += new System.EventHandler(this.buttonWBAcquire_Click);
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.Silver;
            this.pictureBox2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pictureBox2.Location = new System.Drawing.Point(30, 25);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Padding = new System.Windows.Forms.Padding(2);
            this.pictureBox2.Size = new System.Drawing.Size(246, 134);
            this.pictureBox2.TabIndex = 5;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.DoubleClick += new System.EventHandler(this.pictureBox2_DoubleClick);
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
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // UserControlTermWbox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Name = "UserControlTermWbox";
            this.Size = new System.Drawing.Size(559, 465);
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
