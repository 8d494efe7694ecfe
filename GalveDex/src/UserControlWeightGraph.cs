/*
 * Plots weight logs in a ZedGraph chart, with one pane per weight channel. The constructor sets
 * the channel count and calls Init, which builds a pane, a curve, its point list and a side box
 * for each channel. Opening a file reads its LOG lines into those shared point lists. It then
 * shows only as many panes as the last LOG line had channels, stacked in a single column. The two
 * check boxes lock vertical or horizontal zoom.
 */
using System;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using ZedGraph;

namespace GalveDex
{
    public partial class UserControlWeightGraph : UserControl
    {
        /// <summary>
        /// One entry per weight channel, created by Init; index i matches the i-th weight field
        /// after the time field on a LOG line.
        /// </summary>
        LogChannel[] Channel;
        GraphPane myPane;
        int NumeroChPeso;
        ResourceManager LocRM;


        public UserControlWeightGraph(ResourceManager rm)
        {
            InitializeComponent();
            LocRM = rm;
            // Init sizes every array and loop by this count, so it must be set before Init runs.
            NumeroChPeso = 5;

            Init();

        }


        void Init()
        {

            Channel = new LogChannel[NumeroChPeso];

            // Removes existing boxes so that repeated Init calls leave one box per channel.
            flowLayoutPanel1.Controls.Clear();

            for (int i = 0; i < NumeroChPeso; i++)
            {

                GraphPane myPaneW = new GraphPane();
                myPaneW.Title.Text = LocRM.GetString("strPeso") + " " + i.ToString();
                myPaneW.XAxis.Title.Text = "t [sec]";
                myPaneW.YAxis.Title.Text = "Kg";
                myPaneW.Chart.Fill = new Fill(Color.White, Color.LightGoldenrodYellow, 45.0f);
                // Fill the pane background with a color gradient
                myPaneW.Fill = new Fill(Color.White, Color.FromArgb(220, 220, 255), 45.0f);

                Channel[i] = new LogChannel();
                Channel[i].Pane = myPaneW;
                Channel[i].Serie = new PointPairList();
                Channel[i].Curve = myPaneW.AddCurve("W", Channel[i].Serie, Color.Blue, SymbolType.Default);
                Channel[i].Curve.Symbol.Fill = new Fill(Color.White);

                // Fill the symbol interior with color

                var usc = new UserControlLogPesoBox(LocRM, Channel[i], i);
                flowLayoutPanel1.Controls.Add(usc);

            }

            zGraph1.AxisChange();
            // Zooming or panning the X axis of one pane moves the X axes of all panes together.
            zGraph1.IsSynchronizeXAxes = true;

        }

        private void buttonOpen_Click(object sender, EventArgs e)
        {

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                TextReader dataStream = null;
                try
                {
                    // Pulisco la lista delle misure
                    int line_cnt = 0;
                    int numch = 0;
                    ushort msg_time_base = 0;
                    ushort time_ref;
                    ushort time_ref_bk = 0;
                    int time_acc = 0;

                    for (int i = 0; i < NumeroChPeso; i++)
                    {
                        // Both the list and the curve are emptied, so a second file replaces the
                        // first one's points rather than adding to them.
                        Channel[i].Serie.Clear();
                        Channel[i].Curve.Clear();

                    }


                    string lineStr = null;
                    dataStream = new StreamReader(openFileDialog1.FileName);

                    while ((lineStr = dataStream.ReadLine()) != null)
                    {
                        // Seven characters make both substrings valid: the tag is at indexes 3 to
                        // 5, and the data starts at index 7.
                        if (lineStr.Length >= 7)
                        {
                            string cmdStr = lineStr.Substring(3, 3);
                            if (cmdStr == "LOG")
                            {
                                string dataStr = lineStr.Substring(7);
                                string[] arrStr = dataStr.Split(';');

                                // The first field is a 16-bit hexadecimal time stamp.
                                time_ref = Convert.ToUInt16(arrStr[0], 16);
                                if (line_cnt > 0)
                                {
                                    // The ushort cast keeps the step correct across a counter
                                    // rollover: the last stamp 0xFFF0 followed by 0x0010 gives
                                    // 0x0020, which is 32. The first line leaves the step at 0, so
                                    // the time starts at 0.
                                    time_ref_bk = (ushort)(time_ref - msg_time_base);
                                }
                                msg_time_base = time_ref;
                                line_cnt++;

                                // Adds up the steps into an elapsed time that is divided by 1000
                                // when plotted, so 1500 lands at 1.5 on the t [sec] axis.
                                time_acc = time_acc + time_ref_bk;

                                numch = arrStr.Length - 1;

                                for (int i = 1; i <= numch; i++)
                                {
                                    int jch = i - 1;
                                    // Fields beyond the fifth channel are ignored.
                                    if (jch < NumeroChPeso)
                                    {
                                        var ch = Channel[jch];

                                        ch.PesoLetto = DDevice.StrToDouble(arrStr[i]);
                                        ch.Serie.Add((double)(time_acc) / 1000.0d, ch.PesoLetto);

                                    }
                                }

                            }

                        }
                    }
                    dataStream.Close();
                    dataStream = null;

                    // Get a reference to the GraphPane
                    MasterPane myMaster = zGraph1.MasterPane;
                    // Clearing the list first drops the panes of any earlier load. The loop then
                    // adds back only the channels named by the last LOG line, so a file with no
                    // LOG lines shows no panes.
                    myMaster.PaneList.Clear();

                    for (int i = 0; i < numch && i < NumeroChPeso; i++)
                    {
                        myMaster.Add(Channel[i].Pane);
                    }
                    // Scaling and layout need a Graphics to measure text; it is disposed as soon
                    // as both are done.
                    using (Graphics g = CreateGraphics())
                    {
                        myMaster.AxisChange(g);

                        // Layout the GraphPanes using a default Pane Layout
                        myMaster.SetLayout(g, PaneLayout.SingleColumn);


                    }
                    zGraph1.RestoreScale(zGraph1.GraphPane);
                }
                // A malformed LOG line (a time that is not hexadecimal, or too long) ends the load
                // with the same message as a read error.
                catch (Exception exc)
                {

                    MessageBox.Show(exc.ToString());
                }
                finally
                {
                    if (dataStream != null) dataStream.Close();
                }
            }
        }

        private void checkBoxFixY_CheckedChanged(object sender, EventArgs e)
        {
            // When Fix Y is checked, vertical zoom is turned off.
            zGraph1.IsEnableVZoom = (!checkBoxFixY.Checked);
            zGraph1.Refresh();
        }

        private void checkBoxFixX_CheckedChanged(object sender, EventArgs e)
        {
            zGraph1.IsEnableHZoom = (!checkBoxFixX.Checked);
            zGraph1.Refresh();
        }
    }
}
