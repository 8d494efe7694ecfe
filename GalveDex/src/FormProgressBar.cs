using System;
using System.Windows.Forms;

namespace GalveDex
{
    /// <summary>
    /// "Please wait" window run by Application.Run on its own thread. chiudiForm comes from another
    /// thread at any moment, also before the window exists: then the window closes as it opens.
    /// </summary>
    public partial class FormProgressBar : Form
    {
        private bool daChiudere;

        public FormProgressBar()
        {
            InitializeComponent();
        }

        public void chiudiForm()
        {
            lock (this)
            {
                daChiudere = true;
                if (IsHandleCreated)
                    BeginInvoke((MethodInvoker)Close);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            lock (this)
            {
                if (daChiudere)
                    BeginInvoke((MethodInvoker)Close);
            }
        }
    }
}
