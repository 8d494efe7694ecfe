/*
 * Shows a device's screen in a picture box and lets the user drive the device through the `icon`
 * object. The numbered key buttons all share one handler, which sends the button's Tag through
 * `PremiTasto`. After a key press that returns true, the screen is read back with `ScreenSnapshot`
 * after a 500 ms pause. The bitmap held in `pictureBox1.Image` is the shared state: capture and
 * Load fill it, while Save, Send and double-click read it. Only the two-argument constructor sets
 * `LocRM` and `icon`, and every handler except Load and Save relies on them.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace GalveDex
{
    public partial class UserControlTermIcon : UserControl
    {
        private Icon icon;
        private System.Resources.ResourceManager LocRM;
        private string BaseNomeFile;

        /// <summary>
        /// Only `InitializeComponent` runs here, so `icon` and `LocRM` stay null, and the handlers
        /// that reach them fail on an instance built this way.
        /// </summary>
        public UserControlTermIcon()
        {
            InitializeComponent();
        }

        public UserControlTermIcon(System.Resources.ResourceManager rm, Icon _icon)
        {
            InitializeComponent();
            LocRM = rm;
            icon = _icon;
            buttonLoadBmpIcon.Text = LocRM.GetString("strCarica");
            btnSendScreen.Text = LocRM.GetString("strInvia");
            btnCatturaVideo.Text = LocRM.GetString("strAcquisisci");
            btnSalvaVideo.Text = LocRM.GetString("strSalva");

            // Used as the default save name, giving "<DeviceType>-<NumeroSeriale>-Screen
            // Snapshot".
            BaseNomeFile = icon.DeviceType + "-" + icon.NumeroSeriale;

            // Load and Send stay visible only from INSTALLER up.
            if (icon.LivelloDiAccesso < DDevice.LivelliDiAccesso.INSTALLER)
            {
                buttonLoadBmpIcon.Visible = false;
                btnSendScreen.Visible = false;
            }

            this.Anchor = AnchorStyles.None;
        }

        private void pictureBox1_DoubleClick(object sender, System.EventArgs e)
        {
            if (pictureBox1.Image == null)
                return;
           // The image is copied only after OK, and the `true` argument keeps it on the clipboard
           // after the application exits.
           if (MessageBox.Show(LocRM.GetString("strBitmap"), "ScreenShot", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                Clipboard.SetDataObject(pictureBox1.Image, true);
            }
        }

        private void btnSalvaVideo_Click(object sender, System.EventArgs e)
        {
            // There is nothing to save until a screen has been captured or loaded.
            if (this.pictureBox1.Image == null)
                return;
            this.saveFileDialog1.DefaultExt = "bmp";
            this.saveFileDialog1.Filter = "Bitmap File|*.bmp";
            this.saveFileDialog1.FileName = BaseNomeFile + "-Screen Snapshot";

            if (this.saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // An in-memory bitmap has no format of its own, so the bitmap format is named.
                this.pictureBox1.Image.Save(this.saveFileDialog1.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
            }
        }

        private void buttonLoadBmpIcon_Click(object sender, EventArgs e)
        {
            this.openFileDialog1.DefaultExt = "bmp";
            this.openFileDialog1.Filter = "Bitmap File|*.bmp";

            if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                Bitmap bmp = new Bitmap(this.openFileDialog1.FileName);
                // Setting 96 dpi stops `DrawImage`, which scales by resolution, from resizing the
                // file's pixels when it is drawn below.
                bmp.SetResolution(96, 96);      // !!! Automaticamente diventano 96 dpi sia orizzontali che verticali!!!

                // The file is drawn at the origin of a white 64x240 canvas. A larger image is
                // cropped at the right and bottom, and a smaller one is padded with white.
                Bitmap bmp10 = new Bitmap(64, 240);
                Graphics grx = Graphics.FromImage(bmp10);//questo mi permette la disegno 
                grx.Clear(Color.White);

                grx.DrawImage(bmp, 0, 0);

                this.pictureBox1.Image = bmp10;
            }
        }

        private void AggiornaDisplayIcon(int tempo)
        {
            Bitmap bmp = null;
            // `tempo` is in milliseconds and blocks the UI thread while it waits.
            System.Threading.Thread.Sleep(tempo);
            this.btnCatturaVideo.Enabled = false;
            // `ScreenSnapshot` fills `bmp` by reference, and if it leaves it null the picture box
            // is cleared.
            icon.ScreenSnapshot(ref bmp);
            // The previous screen is released, or each capture keeps a bitmap until collection.
            Image vecchia = this.pictureBox1.Image;
            this.pictureBox1.Image = bmp;
            if (vecchia != null) vecchia.Dispose();
            this.btnCatturaVideo.Enabled = true;
        }

        private void btnCatturaVideo_Click(object sender, System.EventArgs e)
        {
            AggiornaDisplayIcon(0);
        }        

        private void btnOff_Click_1(object sender, System.EventArgs e)
        {
            // The OFF key is sent only after confirmation, its result is not checked, and no
            // screen refresh follows.
            if (MessageBox.Show(LocRM.GetString("strSpegnimento"), LocRM.GetString("strAttenzione"), MessageBoxButtons.OKCancel) ==
                DialogResult.OK)
            {
                icon.PremiTasto((int)Icon.Tasti.OFF);
            }
        }

        private void btnIconT1_Click(object sender, System.EventArgs e)
        {
            if (sender is Button)
            {
                Button bt = (Button)sender;
                // Tag holds a zero-based key index, so `btnIconT1` sends 0 and `btnIconT16` sends
                // 15. A Tag that is not a number makes `Convert.ToInt16` throw.
                int value = Convert.ToInt16(bt.Tag.ToString());
                if (icon.PremiTasto(value))
                    AggiornaDisplayIcon(500);
            }
        }

        private void btnSendScreen_Click(object sender, EventArgs e)
        {
            try
            {
                // The displayed image is copied into a new Bitmap, and a null Image throws here,
                // which the catch below reports.
                Bitmap bmp = new Bitmap(this.pictureBox1.Image);
                if (!icon.ScreenSend(ref bmp))
                    MessageBox.Show(LocRM.GetString("strErrore"));
            }
            catch
            {
                // No image loaded yet: nothing was sent.
                MessageBox.Show(LocRM.GetString("strErrore"));
            }
        }
    }
}
