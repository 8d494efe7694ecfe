/*
 * Main window that connects to one device and shows its screens as tabs. It uses TCP when an IP
 * address is typed, and otherwise the serial port picked in the list. The tabs built depend on the
 * device type. Every rebuild, disconnect, access change and firmware update first goes through
 * ChiudiSchermi, which can refuse while a weight log runs. The variable monitor loads a map file
 * and a watch list, and a timer refreshes it.
 */
using System;
using System.Resources;
using System.Windows.Forms;

namespace GalveDex
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Lives as long as the form, while dev is replaced on each connect.
        /// </summary>
        private Connections connessione = new Connections();
        /// <summary>
        /// Null while not connected, and the menu handlers return early in that case.
        /// </summary>
        private DDevice dev;
        /// <summary>
        /// Set only by the monitor menu and cleared by Disconnetti. While it is non-null,
        /// CreaSchermi adds the monitor tab back after rebuilding.
        /// </summary>
        private MonitorDebugger monitor;
        private ResourceManager rm = GalveDex_Strings.ResourceManager;

        public FormMain()
        {
            InitializeComponent();
            // The port list is filled only once, here.
            comboBoxPorta.Items.AddRange(connessione.PortListGet());
        }

        private void buttonConnetti_Click(object sender, EventArgs e)
        {
            // If a weight log is still running and the user keeps it, the click does nothing and
            // the current connection stays.
            if (!ChiudiSchermi()) return;
            Disconnetti();
            dev = new DDevice();
            bool ok;
            // Any text in the IP box chooses TCP with the port from the numeric box (50101 at
            // start). An empty box uses the serial port named in the combo.
            if (textBoxIP.Text != "")
            {
                dev.IndirizzoIP = textBoxIP.Text;
                dev.Porta = (int)numericUpDownPorta.Value;
                dev.TCPconnect();
                ok = dev.IsConnected();
            }
            else
                ok = connessione.Start(dev, serialPort1, comboBoxPorta.Text);
            // The failed device is dropped so that later handlers see no connection.
            if (!ok)
            {
                labelInfo.Text = rm.GetString("strErrore");
                dev = null;
                return;
            }
            // The screens built later cast dev by its DeviceType, so they use the object returned
            // here.
            dev = DDevice.CreateActualDDevice(ref dev);
            dev.LeggiNumeroSeriale();
            labelInfo.Text = string.Format("{0}  {1}  {2}  {3}  SN {4}", dev.DeviceType, dev.SwName, dev.VersioneFirmware, dev.SysTypeStr.Trim(), dev.NumeroSeriale);
            CreaSchermi();
        }

        private void buttonDisconnetti_Click(object sender, EventArgs e)
        {
            if (ChiudiSchermi()) Disconnetti();
        }

        private void Disconnetti()
        {
            // Both ways are closed whichever one was used.
            connessione.Stop();
            if (dev != null) dev.TCPdisconnect();
            dev = null;
            monitor = null;
            labelInfo.Text = "";
        }

        /// <summary>The unit's screens in tabs, by device type, then the monitor if it is open.</summary>
        private void CreaSchermi()
        {
            // A device type not listed gets no tabs of its own. Only the monitor tab may still be
            // added.
            switch (dev.DeviceType)
            {
                case DDevices.WBox:
                    AggiungiSchermo("strTerm", new UserControlTermWbox(rm, (WBox)dev));
                    AggiungiPeso();
                    break;
                case DDevices.Smart:
                    AggiungiSchermo("strTerm", new UserControlTermSmart(rm, (Smart)dev));
                    AggiungiPeso();
                    break;
                case DDevices.Next:
                    AggiungiSchermo("strTerm", new UserControlTermNext(rm, (Next)dev));
                    AggiungiPeso();
                    AggiungiSchermo("strFormule", new UserControlFeederMixer(rm, dev.GetFeederMixer()));
                    break;
                case DDevices.Five:
                    AggiungiPeso();
                    AggiungiSchermo("strFormule", new UserControlFeederMixer(rm, dev.GetFeederMixer()));
                    break;
                case DDevices.WM:
                case DDevices.WBlock:
                    AggiungiPeso();
                    AggiungiSchermo("IMU", new UserControlIMU(rm, (WeightModule)dev));
                    AggiungiSchermo("strFormule", new UserControlFeederMixer(rm, dev.GetFeederMixer()));
                    break;
                case DDevices.Icon:
                    AggiungiSchermo("strTerm", new UserControlTermIcon(rm, (Icon)dev));
                    AggiungiSchermo("strFormule", new UserControlFeederMixer(rm, dev.GetFeederMixer()));
                    // The muck tab is added only when the Icon has a spreader.
                    if (((Icon)dev).Spreader != null)
                        AggiungiSchermo("Muck", new UserControlMuck(rm, ((Icon)dev).Spreader));
                    break;
                case DDevices.Hydra:
                case DDevices.HBlock:
                case DDevices.BigBlock:
                case DDevices.XBlock:
                    // CreaControllo may return null, and then no I/O tab is added.
                    Control io = ((DEcu)dev).CreaControllo();
                    if (io != null) AggiungiSchermo("strInOut", io);
                    break;
            }
            // ChiudiSchermi stopped the timer and removed this tab, so both are restored here,
            // after the device tabs.
            if (monitor != null)
            {
                tabControlSchermi.TabPages.Add(tabPageMonitor);
                timerMonitor.Start();
            }
        }

        private void AggiungiPeso()
        {
            UserControlConfigPeso config = new UserControlConfigPeso(rm, (DPesa)dev);
            AggiungiSchermo("strCalibrazione", config);
            // Called only once the control is on its tab page.
            config.RefreshFocus();
            AggiungiSchermo("strLog", new UserControlLogPeso(rm, (DPesa)dev));
        }

        private void AggiungiSchermo(string testo, Control schermo)
        {
            // When the key has no resource string, the key itself becomes the caption, as for
            // "IMU" and "Muck".
            TabPage tp = new TabPage(rm.GetString(testo) ?? testo);
            tp.AutoScroll = true;
            tabControlSchermi.TabPages.Add(tp);
            tp.Controls.Add(schermo);
        }

        /// <summary>
        /// Asks about a running weight log (false when the user keeps it), stops the IMU and muck
        /// loops with their Stop buttons, and removes the screens.
        /// </summary>
        private bool ChiudiSchermi()
        {
            // The search matches on control Name, so only log screens with exactly this Name are
            // asked.
            foreach (Control c in tabControlSchermi.Controls.Find("UserControlLogPeso", true))
                if (((UserControlLogPeso)c).IsLogBusy()) return false;
            foreach (TabPage tp in tabControlSchermi.TabPages)
            {
                // Each tab is selected before its Stop buttons are clicked, because PerformClick
                // does nothing on a button that is not visible.
                tabControlSchermi.SelectedTab = tp;
                foreach (Control c in tp.Controls.Find("buttonStopIMU", true)) ((Button)c).PerformClick();
                foreach (Control c in tp.Controls.Find("buttonStop", true)) ((Button)c).PerformClick();
            }
            timerMonitor.Stop();
            // The monitor page is removed, not disposed, so that it and its panel can be added
            // again. The loop then disposes every other page, and each disposal takes the page out
            // of the collection, which ends the loop.
            tabControlSchermi.TabPages.Remove(tabPageMonitor);
            while (tabControlSchermi.TabPages.Count > 0) tabControlSchermi.TabPages[0].Dispose();
            return true;
        }

        private void passwordToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dev == null) return;
            // Screens are rebuilt so they follow the new access level, unless a running log keeps
            // the old ones.
            dev.LivelloDiAccesso = dev.ImpostaAccesso("", true);
            if (ChiudiSchermi()) CreaSchermi();
        }

        private void apriMonitorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dev == null) return;
            openFileDialog1.Filter = "Map file|*.map|All files|*.*";
            // The same dialog is used twice, first for the map and then for the watch list.
            // Cancelling either one leaves any earlier monitor as it was.
            if (openFileDialog1.ShowDialog() != DialogResult.OK) return;
            string map = openFileDialog1.FileName;
            openFileDialog1.Filter = "Watch list|*.xml";
            if (openFileDialog1.ShowDialog() != DialogResult.OK) return;
            monitor = new MonitorDebugger(dev, map, openFileDialog1.FileName);
            // The map is analysed before the watch-list controls are loaded into the panel.
            monitor.AnalizzaFileMapFujitsu16Bit();
            monitor.CaricaControlli(flowLayoutPanelMonitor.Controls);
            // When the monitor is reopened, its tab is already present and is not added twice.
            if (!tabControlSchermi.TabPages.Contains(tabPageMonitor)) tabControlSchermi.TabPages.Add(tabPageMonitor);
            tabControlSchermi.SelectedTab = tabPageMonitor;
            timerMonitor.Start();
        }

        private void salvaListaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (monitor != null) monitor.SalvaListaAggiornata();
        }

        private void timerMonitor_Tick(object sender, EventArgs e)
        {
            // Every control in the panel is cast to UserControlVarDbg, so anything else placed
            // there would throw here.
            foreach (UserControlVarDbg v in flowLayoutPanelMonitor.Controls) v.ReadLoop();
        }

        private void firmwareToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (dev == null) return;
            openFileDialog1.Filter = "Firmware|*.*";
            // Screens are closed only after a file is chosen, and the update does not start while
            // a log is kept running.
            if (openFileDialog1.ShowDialog() == DialogResult.OK && ChiudiSchermi())
                dev.FirmwareUpdate(openFileDialog1.FileName);
        }

        /// <summary>
        /// Shows the connection's analyser whole (one analyser owns the adapter). On closing, the
        /// analyser is kept: back to its select interface while the connection uses it, else stopped.
        /// </summary>
        private void isobusToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CalvoVia.UserControl_IsobusAnalyser analyser = connessione.IsobusAnalyser;
            CalvoVia.FormAvanzateCan frm = new CalvoVia.FormAvanzateCan();
            frm.AlanveTixUserControl(analyser);
            // While the window is open, the analyser shows its full interface.
            analyser.SetFullInterface();
            frm.FormClosed += delegate
            {
                // If the analyser has moved to another parent by now, it is left as it is.
                if (analyser.Parent != frm) return;
                frm.Controls.Remove(analyser);
                if (connessione.IsIsobus) analyser.SetMinimalSelectInterface();
                else analyser.Stop();
            };
            frm.Show();
        }
    }
}
