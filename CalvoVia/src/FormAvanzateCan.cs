using System.Windows.Forms;

namespace CalvoVia
{
    /// <summary>
    /// Hosts the Isobus analyser; Tag becomes the picked ControlFunction.
    /// </summary>
    public partial class FormAvanzateCan : Form
    {
        UserControl_IsobusAnalyser analyser;

        public FormAvanzateCan()
        {
            InitializeComponent();
        }

        public void AlanveTixUserControl(UserControl_IsobusAnalyser uc)
        {
            analyser = uc;
            uc.Dock = DockStyle.Fill;
            Controls.Add(uc);
        }

        // The caller waits on Tag: while a control function must be picked in this form it stays open.
        private void FormAvanzateCan_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (Tag == null && analyser != null && analyser.minimal && analyser.Parent == this && e.CloseReason == CloseReason.UserClosing)
                e.Cancel = true;
        }
    }
}
