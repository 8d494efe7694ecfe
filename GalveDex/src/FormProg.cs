using System.Windows.Forms;

namespace GalveDex
{
    /// <summary>
    /// Modeless progress window. The callers pump messages rarely, so every call repaints the
    /// window itself.
    /// </summary>
    public partial class FormProg : Form
    {
        public FormProg()
        {
            InitializeComponent();
        }

        public FormProg(string titolo) : this()
        {
            Text = titolo;
        }

        public void Testo(string s)
        {
            labelTesto.Text = s;
            Refresh();
        }

        public void SettaBarra(int max)
        {
            progressBar1.Maximum = max;
            Refresh();
        }

        public void Barra(int valore)
        {
            progressBar1.Value = valore;
            Refresh();
        }
    }
}
