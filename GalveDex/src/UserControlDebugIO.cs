using System;
using System.Windows.Forms;

namespace GalveDex
{
    /// <summary>
    /// Debug page of an ECU: the list of its inputs, outputs and motors to pick from, the views of
    /// the picked ones, and the timer that polls them (GetStatus, then AggiornaControllo).
    /// </summary>
    public partial class UserControlDebugIO : UserControl
    {
        public DEcu ecu;

        public UserControlDebugIO()
        {
            InitializeComponent();
        }

        public void CreeListaSelezioneIO()
        {
            checkedListBoxIO.Items.Clear();
            foreach (DEcu.IOBase io in ecu.ListIOBase)
                checkedListBoxIO.Items.Add(io, io.IsAttivato);
        }

        public void AggiornalVistaControlliAttivi()
        {
            flowLayoutPanelIO.Controls.Clear();
            foreach (DEcu.IOBase io in ecu.ListIOBase)
            {
                if (io.IsAttivato)
                    flowLayoutPanelIO.Controls.Add(io.control);
            }
        }

        private void checkedListBoxIO_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            ((DEcu.IOBase)checkedListBoxIO.Items[e.Index]).IsAttivato = (e.NewValue == CheckState.Checked);
            AggiornalVistaControlliAttivi();
        }

        private void timerPoll_Tick(object sender, EventArgs e)
        {
            // No polling while a firmware upload owns the stream.
            if (ecu.aggFirmware) return;
            foreach (DEcu.IOBase io in ecu.ListIOBase)
            {
                if (io.IsAttivato)
                {
                    io.GetStatus();
                    io.AggiornaControllo();
                }
            }
        }
    }
}
