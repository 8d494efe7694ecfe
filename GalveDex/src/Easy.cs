/*
 * Reads the device screen into a 128x64 black-and-white bitmap by sending a screen-copy command
 * and reading raw bytes, and loads installer and supervisor passwords from settings.
 */
namespace GalveDex
{
    using System.Drawing;

    public class Easy : DDevice
    {
		#region Costanti
		public enum Tasti : int
		{
			T1=0,T2,T3,T4,T5,T6,T7,T8,OFF,T10
		}
		#endregion
		public Easy()
		{
			InitializeComponent();
			this.PasswordInstallatore=Properties.Settings.Default.PasswordInstallatoreEasy;
			this.PasswordSupervisor=Properties.Settings.Default.PasswordSupervisorEasy;
		}

		#region Screen snapshot
		public override bool ScreenSnapshot(ref Bitmap bmp)
		{
			int	i;
			int	x,y;
			byte	px;
			byte b;
			Color	c;
			bool elaborato=true;

			try
			{
				bmp = new Bitmap(128,64);
				ddStream.ReadTimeout = 3000;
				InviaRicevi("DD.SCRCOPY\r",-1);
				// Each raw byte is a vertical strip of 8 pixels with bit 0 on top, so 8 strip rows
				// × 128 columns = 1024 bytes; y=2 covers pixel rows 16–23.
				for (y=0;y<8;y++)
				{
					for (x=0;x<128;x++)
					{
						px = LeggiByteGrezzo();
						for (i=0;i<8;i++)
						{
							b = (byte) (px & (byte) (1<<i));
							c = Color.White;
							if (b != 0 ) c = Color.Black;
							bmp.SetPixel(x,(y*8)+i,c);
						}
					}
				}
			}
			catch 
			{
				elaborato = false;
			}
			// Runs after the catch, so the 3000 ms timeout is reset even when the read fails.
			DefaultTimeoutRicevi();
			return elaborato;
		}
		#endregion
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
    }
}
