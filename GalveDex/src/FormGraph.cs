using System.Resources;
using System.Windows.Forms;

namespace GalveDex
{
    /// <summary>
    /// Window that hosts UserControlWeightGraph, which reads and plots a weight log file.
    /// </summary>
    public partial class FormGraph : Form
    {
        public FormGraph(ResourceManager rm)
        {
            InitializeComponent();
            UserControlWeightGraph ucg = new UserControlWeightGraph(rm);
            ucg.Dock = DockStyle.Fill;
            Controls.Add(ucg);
        }
    }
}
