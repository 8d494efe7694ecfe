using System;
using System.Windows.Forms;

namespace GalveDex
{
    public partial class FormMain : Form
    {
        public FormMain()
        {
            InitializeComponent();
        }

        private void buttonConnetti_Click(object sender, EventArgs e)
        {
        }

        private void buttonDisconnetti_Click(object sender, EventArgs e)
        {
        }
    }
}
