/*
 * Logs the weight of every channel of a DPesa device at a chosen interval, draws one ZedGraph
 * curve per channel and shows per-channel figures in a UserControlLogPesoBox. Start resets every
 * LogChannel, picks the interval and starts LogTask. Each pass of LogTask runs LogCall on a pool
 * thread to read the weights and update min, max and mean. ItemRefresh then runs on the UI thread,
 * adds one point per channel and rescales the graph. Clearing startLetturaPeso through Stop, the
 * Yes answer in IsLogBusy or handle destruction ends the loop after its current pause. Each method
 * indexes the Channel array that Init sizes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Resources;
using ZedGraph;
using Timer = System.Threading.Timer;
using Label = System.Windows.Forms.Label;

namespace GalveDex
{
    public partial class UserControlLogPeso : UserControl
    {
        /// <summary>
        /// The loop flag. LogTask tests it only after each pause, so with the one-hour span the
        /// loop can take up to an hour to stop.
        /// </summary>
        private bool startLetturaPeso = false;
        private double pesoLetto = 0;
        private int nLett = 0;
        private int chLog = 0;
        /// <summary>
        /// One entry per weight channel, indexed from 0. Its length always equals NumeroChPeso as
        /// read in Init.
        /// </summary>
        private LogChannel[] Channel;
        private ItemRefreshDelegate ItemRefreshDlg;
        private DPesa pesa;
        private GraphPane myPane;
        private bool supprtWT_Command;
        private DateTime StartTime;
        /// <summary>
        /// The time elapsed since Start at the latest reading. It becomes the X value, in ms, of
        /// the next points.
        /// </summary>
        private TimeSpan LastTime = TimeSpan.Zero;
        /// <summary>
        /// The pause in ms between passes, chosen at Start.
        /// </summary>
        private int IntervalloTimer = 166;
        private bool loopDisturboInCorso = false;
        private double tempoX = 0;
        private int xDisturbo;
        private Cursor cur;
        ResourceManager LocRM;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem startToolStripMenuItem;
        private ToolStripMenuItem stopToolStripMenuItem;
        private ToolStripMenuItem graficoToolStripMenuItem;
        private ToolStripMenuItem cancellaDatiToolStripMenuItem;
        private ToolStripMenuItem exportDataToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private GroupBox groupBoxOpzioniLog;
        private ComboBox comboBoxChLog;
        private Label label12;
        private ComboBox comboBoxTSpan;
        private Label label13;
        private ZedGraphControl zGraph1;
        private OpenFileDialog openFileDialog1;
        private SaveFileDialog saveFileDialog1;
        private FlowLayoutPanel flowLayoutPanel1;
        private Panel panel1;
        private ToolStripMenuItem loadGraphToolStripMenuItem;
        private IContainer components = null;

        private delegate void ItemRefreshDelegate();

        public UserControlLogPeso(ResourceManager rm, DPesa _pesa)
        {
            InitializeComponent();
            pesa = _pesa;
            LocRM = rm;
            // These device types return every channel in a single WT reply, with fields separated
            // by ';'.
            supprtWT_Command = (pesa.DeviceType == DDevices.WBlock) || (pesa.DeviceType == DDevices.Next);
            Init();
        }
        private void Init()
        {
            // Replaces the designer items with "1", "2" and so on by stepping a char. For example,
            // three channels give "1", "2", "3".
            char ch = '1';
            string ss;
            comboBoxChLog.Items.Clear();
            if (pesa.NumeroChPeso > 0)
            {
                for (int i = 0; i < pesa.NumeroChPeso; i++)
                {
                    ss = ch.ToString();
                    comboBoxChLog.Items.Add(ss);
                    ch += (char)1;
                }
                // With zero channels, no item is selected and SelectedIndex stays -1.
                comboBoxChLog.SelectedIndex = 0;
            }
            Channel = new LogChannel[pesa.NumeroChPeso];
            myPane = zGraph1.GraphPane;
            myPane.Title.Text = System.DateTime.Now.ToLongDateString();
            myPane.XAxis.Title.Text = "t [msec]";
            myPane.YAxis.Title.Text = "Y";
            flowLayoutPanel1.Controls.Clear();
            for (int i = 0; i < pesa.NumeroChPeso; i++)
            {
                Channel[i] = new LogChannel();
                Channel[i].Serie = new PointPairList();
                // Each curve holds the LogChannel's PointPairList, so points added to Serie appear
                // on the graph. Curve names count from 0, while the combo counts from 1.
                Channel[i].Curve = myPane.AddCurve(LocRM.GetString("strPeso") + " " + i.ToString(), Channel[i].Serie, Color.Blue, SymbolType.Default);
                Channel[i].Curve.Symbol.Fill = new Fill(Color.White);
                UserControlLogPesoBox ulb = new UserControlLogPesoBox(LocRM , Channel[i], i);

                flowLayoutPanel1.Controls.Add(ulb);
            }

            // Fill the chart background with a color gradient
            myPane.Chart.Fill = new Fill(Color.White, Color.LightGoldenrodYellow, 45.0f);
            // Fill the pane background with a gradient
            myPane.Fill = new Fill(Color.White, Color.FromArgb(220, 220, 255), 45.0f);
            // Recomputes the axis ranges now that the curves exist.
            zGraph1.AxisChange();
            label12.Text = LocRM.GetString("strChannelN");
            startToolStripMenuItem.Text = LocRM.GetString("strStart");
            stopToolStripMenuItem.Text = LocRM.GetString("strStop");
            graficoToolStripMenuItem.Text = LocRM.GetString("strOpzioni");
            cancellaDatiToolStripMenuItem.Text = LocRM.GetString("strCancellaDati");
            exportDataToolStripMenuItem.Text = LocRM.GetString("strEsportaDati");
            label13.Text = LocRM.GetString("strTimeSpan");
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {

            // Stops the loop when the window goes away. The loop still finishes its current pause.
            startLetturaPeso = false;
            base.OnHandleDestroyed(e);
        }


        /// <summary>
        /// Returns true only while logging when the user declines to stop. A Yes answer clears the
        /// flag and returns false.
        /// </summary>
        public bool IsLogBusy()
        {
            bool f = false;
            if (startLetturaPeso)
            {
                if (MessageBox.Show(LocRM.GetString("strLogInProgress"), LocRM.GetString("strAttenzione"), MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    startLetturaPeso = false;
                }
                else
                    f = true;
            }

            return f;
        }





        private void startToolStripMenuItem_Click(object sender, EventArgs e)
        {

            // A second Start while logging is ignored, so no second loop starts.
            if (startLetturaPeso) return;
            for (int ch = 0; ch < pesa.NumeroChPeso; ch++)
            {
                Channel[ch].SommaMedia = 0;
                Channel[ch].ContaMedia = 0;
                // Seeding with ±1e7 lets the first reading inside that range replace both bounds.
                Channel[ch].PesoMax = -1e+7;
                Channel[ch].PesoMin = 1e+7;
                Channel[ch].PesoMedio = 0;
                Channel[ch].DevStdPeso = 0;
                Channel[ch].Serie.Clear();
            }
            nLett = 0;
            StartTime = System.DateTime.Now;
            // The fallback when no time span is selected, because SelectedIndex -1 skips the
            // table.
            IntervalloTimer = 50;
            chLog = comboBoxChLog.SelectedIndex;   // il canale da leggere
            int i = comboBoxTSpan.SelectedIndex;
            if (i > -1)
            {
                // Entries follow the order of comboBoxTSpan's items. For example, index 4, "1
                // minute", gives 60000 ms.
                int[] t =
                    {50, 1000, 10000, 30000, 60000, 300000, 1800000, 3600000};
                IntervalloTimer = t[i];
            }

            startLetturaPeso = true;
            // The options stay locked while logging. LogTask unlocks them after the loop ends.
            groupBoxOpzioniLog.Enabled = false;
            startToolStripMenuItem.Enabled = false;
            stopToolStripMenuItem.Enabled = true;
            //INIZIA IL THREAD DI LETTURA PESO
            LogTask();
        }

        private async void LogTask()
        {
            ItemRefreshDlg = new ItemRefreshDelegate(ItemRefresh);

            do
            {
                await Task.Run(() => LogCall());
                // The await resumes on the UI thread, so ItemRefresh can touch controls directly
                // here.
                ItemRefresh();
                // The interval is read on every pass.
                await Task.Delay(IntervalloTimer);

            } while (startLetturaPeso == true);

            groupBoxOpzioniLog.Enabled = true;
            startToolStripMenuItem.Enabled = true;
            stopToolStripMenuItem.Enabled = false;

        }


        private void LogCall()
        {
            nLett++;
            string[] vss = null;
            if (supprtWT_Command)
            {
                // One exchange covers all channels. For example, "1.5;2.0" gives channel 0 the
                // value 1.5 and channel 1 the value 2.0. Extra fields beyond NumeroChPeso are
                // ignored.
                string ss = pesa.InviaRicevi("WT\r", 1);
                vss = ss.Split(new char[] { ';' });
                for (int i = 0; i < vss.Length; i++)
                {
                    if (i < pesa.NumeroChPeso)
                    {
                        LogChannel Ch = Channel[i];
                        Ch.PesoLetto = DDevice.StrToDouble(vss[i]);
                    }
                }

            }

            // The timestamp is taken after the WT exchange but before the per-channel reads on
            // other devices.
            LastTime = System.DateTime.Now - StartTime;


            for (int i = 0; i < pesa.NumeroChPeso; i++)
            {
                LogChannel Ch = Channel[i];
                {
                    if (supprtWT_Command)
                    {
                        // A channel beyond the reply's field count keeps its previous reading,
                        // which still enters min, max and mean.
                        if (i < vss.Length)
                            Ch.PesoLetto = DDevice.StrToDouble(vss[i]);
                    }
                    else
                    {
                        // Writes each channel's weight straight into its PesoLetto through the ref
                        // argument, one device call per channel.
                        pesa.LeggiPesoTotale(i, ref Ch.PesoLetto);
                    }
                    if (Ch.PesoLetto < Ch.PesoMin) Ch.PesoMin = Ch.PesoLetto;
                    if (Ch.PesoLetto > Ch.PesoMax) Ch.PesoMax = Ch.PesoLetto;

                    Ch.ContaMedia++;
                    Ch.SommaMedia = Ch.SommaMedia + Ch.PesoLetto;

                    // Running mean. For example, readings 2 and 4 give SommaMedia 6 and ContaMedia
                    // 2, so PesoMedio is 3.
                    Ch.PesoMedio = Ch.SommaMedia / Ch.ContaMedia;

                }
            }

        }


        private void ItemRefresh()
        {
            try
            {
                for (int i = 0; i < pesa.NumeroChPeso; i++)
                {
                    LogChannel Ch = Channel[i];
                    // X is the elapsed time truncated to whole ms. Every channel gets the same X
                    // on a given pass.
                    Ch.Serie.Add((int)LastTime.TotalMilliseconds, Ch.PesoLetto);
                    Ch.ControlBox.RefreshData();
                }
            }
            catch { }

            // Resets any zoom to the full range of the data on every pass.
            zGraph1.RestoreScale(zGraph1.GraphPane);

        }

        private void stopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only clears the flag. LogTask resets the menu items when its loop exits.
            startLetturaPeso = false;
        }

        private void cancellaDatiToolStripMenuItem_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < pesa.NumeroChPeso; i++)
            {
                LogChannel Ch = Channel[i];
                // Only the plotted points go. The statistics are kept, and while logging new
                // points keep arriving.
                Ch.Serie.Clear();
            }
            zGraph1.RestoreScale(zGraph1.GraphPane);
        }

        /// <summary>
        /// Writes the logged series as text, one line per reading: the time in ms, then the
        /// weight of each channel, separated by ';'.
        /// </summary>
        private void exportDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (saveFileDialog1.ShowDialog() != DialogResult.OK) return;
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(saveFileDialog1.FileName))
            {
                // The row count follows channel 0's series, and the NumeroChPeso check guards
                // Channel[0]. A shorter series leaves an empty field.
                for (int j = 0; pesa.NumeroChPeso > 0 && j < Channel[0].Serie.Count; j++)
                {
                    StringBuilder sb = new StringBuilder(Channel[0].Serie[j].X.ToString());
                    for (int i = 0; i < pesa.NumeroChPeso; i++)
                        sb.Append(";" + (j < Channel[i].Serie.Count ? Channel[i].Serie[j].Y.ToString() : ""));
                    sw.WriteLine(sb.ToString());
                }
            }
        }

        private void loadSimulatedWeightFileToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void loopToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void loadGraphToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens a separate modeless graph window, which takes the same resource manager.
            FormGraph fg = new FormGraph(LocRM);
            fg.Show();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.menuStrip1 = new MenuStrip();
            this.startToolStripMenuItem = new ToolStripMenuItem();
            this.stopToolStripMenuItem = new ToolStripMenuItem();
            this.graficoToolStripMenuItem = new ToolStripMenuItem();
            this.cancellaDatiToolStripMenuItem = new ToolStripMenuItem();
            this.exportDataToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripSeparator();
            this.groupBoxOpzioniLog = new GroupBox();
            this.comboBoxChLog = new ComboBox();
            this.label12 = new Label();
            this.comboBoxTSpan = new ComboBox();
            this.label13 = new Label();
            this.zGraph1 = new ZedGraphControl();
            this.openFileDialog1 = new OpenFileDialog();
            this.saveFileDialog1 = new SaveFileDialog();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.panel1 = new Panel();
            this.loadGraphToolStripMenuItem = new ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.groupBoxOpzioniLog.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
                this.startToolStripMenuItem,
                this.stopToolStripMenuItem,
                this.graficoToolStripMenuItem});
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(723, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // startToolStripMenuItem
            // 
            this.startToolStripMenuItem.Name = "startToolStripMenuItem";
            this.startToolStripMenuItem.Size = new Size(43, 20);
            this.startToolStripMenuItem.Text = "Start";
            this.startToolStripMenuItem.Click += new EventHandler(this.startToolStripMenuItem_Click);
            // 
            // stopToolStripMenuItem
            // 
            this.stopToolStripMenuItem.Name = "stopToolStripMenuItem";
            this.stopToolStripMenuItem.Size = new Size(43, 20);
            this.stopToolStripMenuItem.Text = "Stop";
            this.stopToolStripMenuItem.Click += new EventHandler(this.stopToolStripMenuItem_Click);
            // 
            // graficoToolStripMenuItem
            // 
            this.graficoToolStripMenuItem.Checked = true;
            this.graficoToolStripMenuItem.CheckOnClick = true;
            this.graficoToolStripMenuItem.CheckState = CheckState.Checked;
            this.graficoToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.cancellaDatiToolStripMenuItem,
                this.exportDataToolStripMenuItem,
                this.toolStripMenuItem1,
                this.loadGraphToolStripMenuItem});
            this.graficoToolStripMenuItem.Name = "graficoToolStripMenuItem";
            this.graficoToolStripMenuItem.Size = new Size(56, 20);
            this.graficoToolStripMenuItem.Text = "Option";
            // 
            // cancellaDatiToolStripMenuItem
            // 
            this.cancellaDatiToolStripMenuItem.Name = "cancellaDatiToolStripMenuItem";
            this.cancellaDatiToolStripMenuItem.Size = new Size(152, 22);
            this.cancellaDatiToolStripMenuItem.Text = "Clear data";
            this.cancellaDatiToolStripMenuItem.Click += new EventHandler(this.cancellaDatiToolStripMenuItem_Click);
            // 
            // exportDataToolStripMenuItem
            // 
            this.exportDataToolStripMenuItem.Name = "exportDataToolStripMenuItem";
            this.exportDataToolStripMenuItem.Size = new Size(152, 22);
            this.exportDataToolStripMenuItem.Text = "Export data";
            this.exportDataToolStripMenuItem.Click += new EventHandler(this.exportDataToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new Size(149, 6);
            // 
            // groupBoxOpzioniLog
            // 
            this.groupBoxOpzioniLog.Controls.Add(this.comboBoxChLog);
            this.groupBoxOpzioniLog.Controls.Add(this.label12);
            this.groupBoxOpzioniLog.Controls.Add(this.comboBoxTSpan);
            this.groupBoxOpzioniLog.Controls.Add(this.label13);
            this.groupBoxOpzioniLog.Location = new Point(3, 27);
            this.groupBoxOpzioniLog.Name = "groupBoxOpzioniLog";
            this.groupBoxOpzioniLog.Size = new Size(126, 158);
            this.groupBoxOpzioniLog.TabIndex = 37;
            this.groupBoxOpzioniLog.TabStop = false;
            // 
            // comboBoxChLog
            // 
            this.comboBoxChLog.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxChLog.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            this.comboBoxChLog.FormattingEnabled = true;
            this.comboBoxChLog.Items.AddRange(new object[] {
                "Channel A",
                "Channel B",
                "Channel C",
                "Channel D"});
            this.comboBoxChLog.Location = new Point(6, 45);
            this.comboBoxChLog.Name = "comboBoxChLog";
            this.comboBoxChLog.Size = new Size(108, 24);
            this.comboBoxChLog.TabIndex = 24;
            // 
            // label12
            // 
            this.label12.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            this.label12.ImeMode = ImeMode.NoControl;
            this.label12.Location = new Point(14, 22);
            this.label12.Name = "label12";
            this.label12.Size = new Size(96, 20);
            this.label12.TabIndex = 25;
            this.label12.Text = "Channel No";
            // 
            // comboBoxTSpan
            // 
            this.comboBoxTSpan.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxTSpan.FormattingEnabled = true;
            this.comboBoxTSpan.Items.AddRange(new object[] {
                "< 1 sec",
                "1 second",
                "10 seconds",
                "30 seconds",
                "1 minute",
                "5 minute",
                "30 minute",
                "1 hour"});
            this.comboBoxTSpan.Location = new Point(6, 113);
            this.comboBoxTSpan.Name = "comboBoxTSpan";
            this.comboBoxTSpan.Size = new Size(108, 21);
            this.comboBoxTSpan.TabIndex = 26;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.ImeMode = ImeMode.NoControl;
            this.label13.Location = new Point(26, 82);
            this.label13.Name = "label13";
            this.label13.Size = new Size(58, 13);
            this.label13.TabIndex = 27;
            this.label13.Text = "Time Span";
            // 
            // zGraph1
            // 
            this.zGraph1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.zGraph1.Location = new Point(129, 191);
            this.zGraph1.Name = "zGraph1";
            this.zGraph1.ScrollGrace = 0D;
            this.zGraph1.ScrollMaxX = 0D;
            this.zGraph1.ScrollMaxY = 0D;
            this.zGraph1.ScrollMaxY2 = 0D;
            this.zGraph1.ScrollMinX = 0D;
            this.zGraph1.ScrollMinY = 0D;
            this.zGraph1.ScrollMinY2 = 0D;
            this.zGraph1.Size = new Size(591, 320);
            this.zGraph1.TabIndex = 38;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.flowLayoutPanel1.Location = new Point(135, 28);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(584, 157);
            this.flowLayoutPanel1.TabIndex = 39;
            // 
            // panel1
            // 
            this.panel1.Location = new Point(8, 192);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(121, 318);
            this.panel1.TabIndex = 40;
            // 
            // loadGraphToolStripMenuItem
            // 
            this.loadGraphToolStripMenuItem.Name = "loadGraphToolStripMenuItem";
            this.loadGraphToolStripMenuItem.Size = new Size(152, 22);
            this.loadGraphToolStripMenuItem.Text = "Load Graph";
            this.loadGraphToolStripMenuItem.Click += new EventHandler(this.loadGraphToolStripMenuItem_Click);
            // 
            // UserControlLogPeso
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.zGraph1);
            this.Controls.Add(this.groupBoxOpzioniLog);
            this.Controls.Add(this.menuStrip1);
            this.Name = "UserControlLogPeso";
            this.Size = new Size(723, 514);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.groupBoxOpzioniLog.ResumeLayout(false);
            this.groupBoxOpzioniLog.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
