using System.Resources;
using System.Windows.Forms;

namespace GalveDex
{
    /// <summary>
    /// Box of one logged channel: reading, minimum, maximum and mean. It registers itself as the
    /// channel's ControlBox, which the log refreshes after each reading.
    /// </summary>
    public partial class UserControlLogPesoBox : UserControl
    {
        private LogChannel channel;
        private ResourceManager LocRM;

        public UserControlLogPesoBox(ResourceManager rm, LogChannel _channel, int index)
        {
            InitializeComponent();
            LocRM = rm;
            channel = _channel;
            channel.ControlBox = this;
            labelTitolo.Text = LocRM.GetString("strPeso") + " " + index.ToString();
            RefreshData();
        }

        public void RefreshData()
        {
            labelPeso.Text = channel.PesoLetto.ToString();
            labelMin.Text = LocRM.GetString("strMin") + " " + channel.PesoMin.ToString();
            labelMax.Text = LocRM.GetString("strMax") + " " + channel.PesoMax.ToString();
            labelMedia.Text = LocRM.GetString("strMedia") + " " + channel.PesoMedio.ToString("0.###");
        }
    }
}
