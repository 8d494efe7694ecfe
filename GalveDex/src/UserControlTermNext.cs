/*
 * Lets the user read a Next device's screen into a white panel and export that panel as an image.
 * The constructor keeps the resource manager and the device, builds the file-name prefix from
 * device type and serial number, and localizes the three button captions. The fetch button calls
 * AggiornaDisplayNext, which takes one snapshot from the device, pushes six segment values into
 * the digit controls and the bitmap into the strip, then puts the whole panel on the clipboard.
 * CatturaSchermo is the single place where the panel is rendered, and fetch, copy and save all go
 * through it, so they export the same image of whatever the panel shows at that moment.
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
	/// Shows a Next device's display as six 16-segment digits above a picture strip, and copies the
	/// rendered panel to the clipboard.
	/// </summary>
	public class UserControlTermNext : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.GroupBox groupBox13;
        private System.Windows.Forms.Button buttonCopyBmp;
        private System.Windows.Forms.Panel panelDisplay;
        private Display16Segmenti display16Segmenti4;
        private Display16Segmenti display16Segmenti3;
        private Display16Segmenti display16Segmenti2;
        private Display16Segmenti display16Segmenti1;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button5;
        private Display16Segmenti display16Segmenti6;
        private Display16Segmenti display16Segmenti5;
        private PictureBox pictureBox1;
        /// <summary>
        /// Device queried by every fetch; it is assigned only in the constructor.
        /// </summary>
        private Next next;
		/// <summary>
		/// Source of the localized button captions and of the confirmation text after a copy,
		/// looked up by key on each use.
		/// </summary>
		private System.Resources.ResourceManager LocRM;
		/// <summary>
		/// Prefix for the save dialog's default name: device type X with serial 123 gives "X-123",
		/// and the dialog then proposes "X-123-Screen Snapshot".
		/// </summary>
		private string BaseNomeFile;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Both arguments are used at once, so neither may be null.
		/// </summary>
		public UserControlTermNext(System.Resources.ResourceManager rm, Next _next)
		{
			// This call is required by the Windows.Forms Form Designer.
			InitializeComponent();
            LocRM = rm;
            next = _next;
			// Computed once here, so the save name keeps the type and serial the device had when
			// the control was built.
			BaseNomeFile = next.DeviceType.ToString()+"-"+next.NumeroSeriale;
            //- Labels of the buttons (IT, EN)
            button4.Text = LocRM.GetString("strSalva");
            button5.Text = LocRM.GetString("strAcquisisci");
            buttonCopyBmp.Text = LocRM.GetString("strCopiaBitmap");
            // With no anchor the control moves with its parent on resize instead of staying pinned
            // to the parent's top-left corner.
            this.Anchor = AnchorStyles.None;
            //- Next display
            this.display16Segmenti1.DisplayType = Display16Segmenti.DisplayTypes.DISPLAY_16_SEG_NEXT;
            this.display16Segmenti2.DisplayType = Display16Segmenti.DisplayTypes.DISPLAY_16_SEG_NEXT;
            this.display16Segmenti3.DisplayType = Display16Segmenti.DisplayTypes.DISPLAY_16_SEG_NEXT;
            this.display16Segmenti4.DisplayType = Display16Segmenti.DisplayTypes.DISPLAY_16_SEG_NEXT;
            this.display16Segmenti5.DisplayType = Display16Segmenti.DisplayTypes.DISPLAY_16_SEG_NEXT;
            this.display16Segmenti6.DisplayType = Display16Segmenti.DisplayTypes.DISPLAY_16_SEG_NEXT;
        }

        /// <summary>
        /// Blocks the UI thread for tempo milliseconds before querying the device; 0 means no wait.
        /// </summary>
        private void AggiornaDisplayNext(int tempo)
        {
            System.Threading.Thread.Sleep(tempo);
            // A fresh instance is made on each call and handed by ref to ScreenSnapshot, which
            // supplies Segmenti and Bmp; nothing from an earlier fetch is reused.
            Next.NextDisplay display = new Next.NextDisplay();
            next.ScreenSnapshot(ref display);
            // Segmenti must hold at least six entries, one per digit from left to right, or this
            // throws.
            this.display16Segmenti1.Segments = display.Segmenti[0];
            this.display16Segmenti2.Segments = display.Segmenti[1];
            this.display16Segmenti3.Segments = display.Segmenti[2];
            this.display16Segmenti4.Segments = display.Segmenti[3];
            this.display16Segmenti5.Segments = display.Segmenti[4];
            this.display16Segmenti6.Segments = display.Segmenti[5];
            // Refresh repaints each digit now instead of waiting for a later paint message.
            this.display16Segmenti1.Refresh();
            this.display16Segmenti2.Refresh();
            this.display16Segmenti3.Refresh();
            this.display16Segmenti4.Refresh();
            this.display16Segmenti5.Refresh();
            this.display16Segmenti6.Refresh();
            // The strip is stretched to 381x40 whatever size Bmp has.
            this.pictureBox1.Image = display.Bmp;
            // Every fetch replaces the clipboard contents with this capture.
            Bitmap bmp = CatturaSchermo();
            Clipboard.SetDataObject(bmp);
        }

        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            // Zero delay, because a plain fetch sends no key press whose effect the device needs
            // time to show.
            AggiornaDisplayNext(0);
        }
        private void btnUp_Click(object sender, EventArgs e)
        {
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
        }

        private void btnPlay_Click(object sender, EventArgs e)
        {
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
        }

        private void btnMenu_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Renders the panel with its child controls (six digits and the strip) into a new bitmap
        /// that belongs to the caller.
        /// </summary>
        private Bitmap CatturaSchermo()
        {
            // The image has the panel's size: the 381x150 panel gives a 381x150 image.
            int h = this.panelDisplay.Height;
            int w = this.panelDisplay.Width;

            // Creazione della Bitmap da inviare al form principale
            Bitmap bmp = new Bitmap(w, h);
            // The rectangle starts at 0,0 and has the panel's full size, so the whole panel lands
            // in the bitmap with no offset or cropping.
            this.panelDisplay.DrawToBitmap(bmp, new Rectangle(0, 0, w, h));
            return bmp;
        }

        private void buttonCopyBmp_Click(object sender, EventArgs e)
        {
            // Captures what the panel shows now, without querying the device first.
            Bitmap bmp = CatturaSchermo();
            Clipboard.SetDataObject(bmp); 
            // The confirmation text comes from the same resource manager as the button captions.
            MessageBox.Show(LocRM.GetString("strCopiato"));	
        }

        private void btnSalvaVideo_Click(object sender, EventArgs e)
        {
            // Saves what the panel shows now, like the copy button.
            using (SaveFileDialog saveFileDialog1 = new SaveFileDialog())
            {
                saveFileDialog1.DefaultExt = "bmp";
                saveFileDialog1.Filter = "Bitmap File|*.bmp";
                saveFileDialog1.FileName = BaseNomeFile + "-" + "Screen Snapshot";
                // Cancel writes nothing. OK renders the panel at that moment and writes it in BMP
                // format, whatever extension the user typed.
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    CatturaSchermo().Save(saveFileDialog1.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
            }
        }


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the components container is released here; the child controls are disposed
			// through base.Dispose.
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
            this.groupBox13 = new System.Windows.Forms.GroupBox();
            this.buttonCopyBmp = new System.Windows.Forms.Button();
            this.panelDisplay = new System.Windows.Forms.Panel();
            this.display16Segmenti6 = new GalveDex.Display16Segmenti();
            this.display16Segmenti5 = new GalveDex.Display16Segmenti();
            this.display16Segmenti4 = new GalveDex.Display16Segmenti();
            this.display16Segmenti3 = new GalveDex.Display16Segmenti();
            this.display16Segmenti2 = new GalveDex.Display16Segmenti();
            this.display16Segmenti1 = new GalveDex.Display16Segmenti();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.button4 = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            this.groupBox13.SuspendLayout();
            this.panelDisplay.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox13
            // 
            this.groupBox13.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.groupBox13.BackColor = System.Drawing.SystemColors.ButtonShadow;
            this.groupBox13.Controls.Add(this.buttonCopyBmp);
            this.groupBox13.Controls.Add(this.panelDisplay);
            this.groupBox13.Controls.Add(this.button4);
            this.groupBox13.Controls.Add(this.button5);
            this.groupBox13.Location = new System.Drawing.Point(181, 46);
            this.groupBox13.Name = "groupBox13";
            this.groupBox13.Size = new System.Drawing.Size(447, 361);
            this.groupBox13.TabIndex = 26;
            this.groupBox13.TabStop = false;
            this.groupBox13.Text = "Display";
            // 
            // buttonCopyBmp
            // 
            this.buttonCopyBmp.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonCopyBmp.ImageIndex = 0;
            this.buttonCopyBmp.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonCopyBmp.Location = new System.Drawing.Point(156, 318);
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
            this.panelDisplay.BackColor = System.Drawing.Color.White;
            this.panelDisplay.Controls.Add(this.pictureBox1);
            this.panelDisplay.Controls.Add(this.display16Segmenti6);
            this.panelDisplay.Controls.Add(this.display16Segmenti5);
            this.panelDisplay.Controls.Add(this.display16Segmenti4);
            this.panelDisplay.Controls.Add(this.display16Segmenti3);
            this.panelDisplay.Controls.Add(this.display16Segmenti2);
            this.panelDisplay.Controls.Add(this.display16Segmenti1);
            this.panelDisplay.Location = new System.Drawing.Point(28, 19);
            this.panelDisplay.Name = "panelDisplay";
            this.panelDisplay.Size = new System.Drawing.Size(381, 150);
            this.panelDisplay.TabIndex = 17;
            // 
            // display16Segmenti6
            // 
            this.display16Segmenti6.Angle = 0F;
            this.display16Segmenti6.BackColor = System.Drawing.Color.White;
            this.display16Segmenti6.Character = ' ';
            this.display16Segmenti6.DisplayType = GalveDex.Display16Segmenti.DisplayTypes.DISPLAY_16_SEG_NEXT;
            this.display16Segmenti6.Gap = 0;
            this.display16Segmenti6.Location = new System.Drawing.Point(313, 3);
            this.display16Segmenti6.Name = "display16Segmenti6";
            this.display16Segmenti6.Segments = 0;
            this.display16Segmenti6.SegmentsHex = "00000000";
            this.display16Segmenti6.Size = new System.Drawing.Size(56, 102);
            this.display16Segmenti6.TabIndex = 5;
            this.display16Segmenti6.Thickness = 6;
            // 
            // display16Segmenti5
            // 
            this.display16Segmenti5.Angle = 0F;
            this.display16Segmenti5.BackColor = System.Drawing.Color.White;
            this.display16Segmenti5.Character = ' ';
            this.display16Segmenti5.DisplayType = GalveDex.Display16Segmenti.DisplayTypes.DISPLAY_16_SEG_NEXT;
            this.display16Segmenti5.Gap = 0;
            this.display16Segmenti5.Location = new System.Drawing.Point(251, 3);
            this.display16Segmenti5.Name = "display16Segmenti5";
            this.display16Segmenti5.Segments = 0;
            this.display16Segmenti5.SegmentsHex = "00000000";
            this.display16Segmenti5.Size = new System.Drawing.Size(56, 102);
            this.display16Segmenti5.TabIndex = 4;
            this.display16Segmenti5.Thickness = 6;
            // 
            // display16Segmenti4
            // 
            this.display16Segmenti4.Angle = 0F;
            this.display16Segmenti4.BackColor = System.Drawing.Color.White;
            this.display16Segmenti4.Character = ' ';
            this.display16Segmenti4.DisplayType = GalveDex.Display16Segmenti.DisplayTypes.DISPLAY_16_SEG_NEXT;
            this.display16Segmenti4.Gap = 0;
            this.display16Segmenti4.Location = new System.Drawing.Point(189, 3);
            this.display16Segmenti4.Name = "display16Segmenti4";
            this.display16Segmenti4.Segments = 0;
            this.display16Segmenti4.SegmentsHex = "00000000";
            this.display16Segmenti4.Size = new System.Drawing.Size(56, 102);
            this.display16Segmenti4.TabIndex = 3;
            this.display16Segmenti4.Thickness = 6;
            // 
            // display16Segmenti3
            // 
            this.display16Segmenti3.Angle = 0F;
            this.display16Segmenti3.BackColor = System.Drawing.Color.White;
            this.display16Segmenti3.Character = ' ';
            this.display16Segmenti3.DisplayType = GalveDex.Display16Segmenti.DisplayTypes.DISPLAY_16_SEG_NEXT;
            this.display16Segmenti3.Gap = 0;
            this.display16Segmenti3.Location = new System.Drawing.Point(127, 3);
            this.display16Segmenti3.Name = "display16Segmenti3";
            this.display16Segmenti3.Segments = 0;
            this.display16Segmenti3.SegmentsHex = "00000000";
            this.display16Segmenti3.Size = new System.Drawing.Size(56, 102);
            this.display16Segmenti3.TabIndex = 2;
            this.display16Segmenti3.Thickness = 6;
            // 
            // display16Segmenti2
            // 
            this.display16Segmenti2.Angle = 0F;
            this.display16Segmenti2.BackColor = System.Drawing.Color.White;
            this.display16Segmenti2.Character = ' ';
            this.display16Segmenti2.DisplayType = GalveDex.Display16Segmenti.DisplayTypes.DISPLAY_16_SEG_NEXT;
            this.display16Segmenti2.Gap = 0;
            this.display16Segmenti2.Location = new System.Drawing.Point(65, 3);
            this.display16Segmenti2.Name = "display16Segmenti2";
            this.display16Segmenti2.Segments = 0;
            this.display16Segmenti2.SegmentsHex = "00000000";
            this.display16Segmenti2.Size = new System.Drawing.Size(56, 102);
            this.display16Segmenti2.TabIndex = 1;
            this.display16Segmenti2.Thickness = 6;
            // 
            // display16Segmenti1
            // 
            this.display16Segmenti1.Angle = 0F;
            this.display16Segmenti1.BackColor = System.Drawing.Color.White;
            this.display16Segmenti1.Character = ' ';
            this.display16Segmenti1.DisplayType = GalveDex.Display16Segmenti.DisplayTypes.DISPLAY_16_SEG_NEXT;
            this.display16Segmenti1.Gap = 0;
            this.display16Segmenti1.Location = new System.Drawing.Point(3, 3);
            this.display16Segmenti1.Name = "display16Segmenti1";
            this.display16Segmenti1.Segments = 0;
            this.display16Segmenti1.SegmentsHex = "00000000";
            this.display16Segmenti1.Size = new System.Drawing.Size(56, 102);
            this.display16Segmenti1.TabIndex = 0;
            this.display16Segmenti1.Thickness = 6;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            this.pictureBox1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pictureBox1.Location = new System.Drawing.Point(0, 107);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Padding = new System.Windows.Forms.Padding(2);
            this.pictureBox1.Size = new System.Drawing.Size(381, 40);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 19;
            this.pictureBox1.TabStop = false;
            // 
            // button4
            // 
            this.button4.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button4.ImageIndex = 4;
            this.button4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button4.Location = new System.Drawing.Point(271, 318);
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
            this.button5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button5.Location = new System.Drawing.Point(41, 318);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(95, 37);
            this.button5.TabIndex = 6;
            this.button5.Text = "Get screenshot";
            this.button5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.buttonUpdate_Click);
            // 
            // UserControlTermNext
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox13);
            this.Name = "UserControlTermNext";
            this.Size = new System.Drawing.Size(726, 538);
            this.groupBox13.ResumeLayout(false);
            this.panelDisplay.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion
	}
}
