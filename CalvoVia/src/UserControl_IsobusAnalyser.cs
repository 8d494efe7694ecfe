using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Peak.Can.Basic;

namespace CalvoVia
{
    /// <summary>
    /// Isobus Analyser User Control Class: owns the IsobusNetwork on the PCAN channel, shows the
    /// traffic and the control functions; the picked control function goes into the host form's Tag.
    /// </summary>
    public partial class UserControl_IsobusAnalyser : UserControl
    {
        IsobusNetwork network;
        Thread m_ReadThread;
        volatile bool attivo;
        internal bool minimal;
        Stopwatch orologio = Stopwatch.StartNew();
        Queue<string> righeTraccia = new Queue<string>();
        int indiceTraccia;

        public UserControl_IsobusAnalyser(IsobusNetwork _network, bool avvia)
        {
            InitializeComponent();

            network = _network ?? new IsobusNetwork(CanSend, SelezionaCF);
            if (avvia) Avvia();
        }

        public string GetPcanName()
        {
            return PCANBasic.GetChannelName();
        }

        // Starts the bus and shows only the control functions, to pick one, and the rescan
        public void SetMinimalSelectInterface()
        {
            Interfaccia(true);
        }

        // Starts the bus and shows the whole analyser: the traffic, the control functions, the buttons
        public void SetFullInterface()
        {
            Interfaccia(false);
        }

        private void Interfaccia(bool minima)
        {
            minimal = minima;
            buttonAvvia.Visible = buttonStop.Visible = buttonPulisci.Visible = !minima;
            splitContainer1.Panel2Collapsed = minima;
            Avvia();
        }

        public void Stop()
        {
            attivo = false;
            if (m_ReadThread != null) m_ReadThread.Join();
            m_ReadThread = null;
            PCANBasic.Uninitialize();
            timerTraccia.Enabled = false;
        }

        private void Avvia()
        {
            if (attivo) return;
            if (!PCANBasic.Initialize(250000))
            {
                labelStato.Text = "PCAN ?";
                return;
            }
            labelStato.Text = "PCAN 250 kbit/s";
            attivo = true;
            m_ReadThread = new Thread(ThreadLettura);
            m_ReadThread.IsBackground = true;
            m_ReadThread.Start();
            timerTraccia.Enabled = true;
            RichiestaAddressClaim();
        }

        // Asks every unit to claim its address; the request also goes to the network itself, so
        // that the claims that follow rebuild the list instead of adding to it.
        private void RichiestaAddressClaim()
        {
            TPCANMsg req = new IsoCommands().SendAddressClaimReq();
            PCANBasic.Write(ref req);
            lock (network) network.ParseNewMsg(ToCanMsg(req));
        }

        private static CanMsg ToCanMsg(TPCANMsg m)
        {
            CanMsg msg = new CanMsg();
            msg.Id = m.ID;
            msg.Len = m.LEN;
            Array.Copy(m.DATA, msg.Data, 8);
            return msg;
        }

        private void CanSend(CanMsg msg)
        {
            TPCANMsg m = new TPCANMsg();
            m.ID = msg.Id;
            m.MSGTYPE = TPCANMessageType.PCAN_MESSAGE_EXTENDED;
            m.LEN = (byte)msg.Len;
            m.DATA = msg.Data;
            PCANBasic.Write(ref m);
        }

        private void SelezionaCF(ControlFunction cf)
        {
            Form host = FindForm();
            if (host != null) host.Tag = cf;
        }

        // Worker: each frame is parsed and followed by a network Task; with no frame the Task runs
        // about every millisecond.
        private void ThreadLettura()
        {
            while (attivo)
            {
                TPCANMsg m;
                bool letto = PCANBasic.Read(out m);
                bool nuovaLista;
                lock (network)
                {
                    if (letto) network.ParseNewMsg(ToCanMsg(m));
                    nuovaLista = network.Task();
                }
                if (letto && !minimal)
                {
                    TPCANMsgFD fd = new TPCANMsgFD();
                    fd.ID = m.ID;
                    fd.MSGTYPE = m.MSGTYPE;
                    fd.DLC = m.LEN;
                    fd.DATA = new byte[64];
                    Array.Copy(m.DATA, fd.DATA, 8);
                    MessageStatus ms = new MessageStatus(fd, (ulong)(orologio.Elapsed.TotalMilliseconds * 1000), indiceTraccia++);
                    lock (righeTraccia) righeTraccia.Enqueue(ms.GetFullString());
                }
                if (nuovaLista && IsHandleCreated) BeginInvoke(new MethodInvoker(AggiornaListaCF));
                if (!letto) Thread.Sleep(1);
            }
        }

        private void AggiornaListaCF()
        {
            Control[] controlli;
            lock (network) controlli = network.GetCFControls();
            flowLayoutPanelCF.Controls.Clear();
            flowLayoutPanelCF.Controls.AddRange(controlli);
        }

        private void timerTraccia_Tick(object sender, EventArgs e)
        {
            lock (righeTraccia)
            {
                if (righeTraccia.Count == 0) return;
                textBoxTraccia.AppendText(string.Concat(righeTraccia.ToArray()));
                righeTraccia.Clear();
            }
        }

        private void buttonAvvia_Click(object sender, EventArgs e)
        {
            Avvia();
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            Stop();
        }

        private void buttonScan_Click(object sender, EventArgs e)
        {
            if (attivo) RichiestaAddressClaim();
        }

        private void buttonPulisci_Click(object sender, EventArgs e)
        {
            textBoxTraccia.Clear();
        }
    }
}
