using System.Windows.Forms;

namespace GalveDex
{
    /// <summary>
    /// Modal password dialog: the title shows the challenge, Valore is what the user typed.
    /// </summary>
    public partial class FormPassword : Form
    {
        public FormPassword(string iniziale, string titolo, bool nascondi)
        {
            InitializeComponent();
            textBoxPassword.Text = iniziale;
            textBoxPassword.UseSystemPasswordChar = nascondi;
            Text = titolo;
        }

        public string Valore
        {
            get { return textBoxPassword.Text; }
        }
    }
}
