/*
 * Shows replies from a weight module's inertial sensor in a five-row list while a polling loop
 * runs. Start sets the next command to G6 and launches ImuTask if it is not already running. Each
 * pass of that loop runs ImuCall on a pool thread, which sends the commands for the current imuCmd
 * step and posts the trimmed replies to the list through BeginInvoke. The buttons and ImuCall both
 * write imuCmd, so a click only takes effect on the next pass. Stop ends the loop by disabling its
 * own button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Resources;




namespace GalveDex
{
    public class UserControlIMU : UserControl
    {
        private WeightModule wm;
        private ListItemRefreshDelegate listRefresh;
        /// <summary>
        /// The step the next pass runs. Button clicks on the UI thread and ImuCall on a pool thread
        /// both change it.
        /// </summary>
        private IMUCmd imuCmd = IMUCmd.CmdIdle;
        /// <summary>
        /// True from the first pass until the loop exits. Start checks it so that only one loop
        /// runs.
        /// </summary>
        private bool imuInCorso = false;
        private Button buttonVerticalSettings;
        private Button buttonStartIMU;
        private Button buttonStopIMU;
        private ListView listView1;
        private ColumnHeader columnHeader1;
        private NumericUpDown numericUpDown1;
        private Label label1;
        private IContainer components = null;




        /// <summary>
        /// Steps of ImuCall's state machine. Idle sends nothing, Vertical sends ZG once, Gx polls
        /// G1 to G5 on every pass, and G6 is the first query after Start.
        /// </summary>
        private enum IMUCmd
        {
            CmdIdle,
            CmdVertical,
            CmdGx,
            CmdG6
        }

        /// <summary>
        /// Row index, subitem index and text for one list cell.
        /// </summary>
        private delegate void ListItemRefreshDelegate(int i, int j, string s);

        public UserControlIMU(ResourceManager rm, WeightModule _wm)
        {
            InitializeComponent();
            wm = _wm;

        }

        private void buttonVerticalSettings_Click(object sender, EventArgs e)
        {
            // Takes effect only if the loop is running. The next pass sends ZG and then moves on
            // to Gx.
            imuCmd = IMUCmd.CmdVertical;
        }

        /// <summary>
        /// Polls the device until Stop disables buttonStopIMU. The check runs only after a full
        /// pass plus the 250 ms pause, so one more command set may go out after Stop; a Start
        /// before then keeps this loop going instead of starting a second one.
        /// </summary>
        private async void ImuTask()
        {
            int res = 1;
            // Built before the first pass, because ImuCall posts every list update through it.
            listRefresh  = new ListItemRefreshDelegate(ListItemRefresh);
            imuInCorso = true;

            do
            {
                // The serial exchanges block, so they run off the UI thread. The loop resumes here
                // on the UI thread once they finish.
                await Task.Run(() => ImuCall());
                await Task.Delay(250);

            } while (buttonStopIMU.Enabled == true && res == 1);
            imuInCorso = false;
        }
        private void ListItemRefresh(int i, int j, string s)
        {
            // The rows were added as G6, G5, G3, G2, G1, so G6 is row 0 and G1 is row 4.
            listView1.Items[i].SubItems[j].Text = s;
        }

        private void  ImuCall()
        {

            string ss;
            switch (imuCmd)
            {
                case IMUCmd.CmdVertical:
                    // The reply is not shown. After this step the loop polls Gx.
                    ss = wm.InviaRicevi("ZG\r", 1).Trim();
                    imuCmd = IMUCmd.CmdGx;
                    break;

                case IMUCmd.CmdIdle:
                    break;

                case IMUCmd.CmdG6:
                    // Gx is set before sending, so an empty or short reply still leads to Gx
                    // polling on the next pass.
                    imuCmd = IMUCmd.CmdGx;
                    ss = wm.InviaRicevi("G6\r", 1).Trim();
                    if (ss != "")
                    {
                        this.BeginInvoke(listRefresh, 0, 0, ss);
                        string[] vss = ss.Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);

                        // A reply with at least five tab-separated fields parks the loop in Idle.
                        // It keeps cycling but sends nothing until Start or Vertical is pressed.
                        if (vss.Length > 4)
                        {
                            imuCmd = IMUCmd.CmdIdle;
                        }
                    }
                    break;

                case IMUCmd.CmdGx:

                    imuCmd = IMUCmd.CmdGx;

                    // Each reply goes to the row labelled with its command. For example, the G1
                    // reply lands in row 4.
                    ss = wm.InviaRicevi("G1\r", 1).Trim();
                    this.BeginInvoke(listRefresh, 4, 0, ss);

                    ss = wm.InviaRicevi("G2\r", 1).Trim();
                    this.BeginInvoke(listRefresh, 3, 0, ss);

                    ss = wm.InviaRicevi("G3\r", 1).Trim();
                    this.BeginInvoke(listRefresh, 2, 0, ss);

                    // The channel number from numericUpDown1, which ranges from 0 to 4, is
                    // appended. For example, channel 2 sends "G52\r".
                    ss = wm.InviaRicevi(string.Format("G5{0}\r", numericUpDown1.Value), 1).Trim();
                    this.BeginInvoke(listRefresh, 1, 0, ss);

                    break;


            }
        }


        private void buttonStartIMU_Click(object sender, EventArgs e)
        {
            imuCmd = IMUCmd.CmdG6;
            // ImuTask's loop condition reads buttonStopIMU.Enabled, so enabling it keeps a
            // still-running loop alive.
            buttonStopIMU.Enabled = true;
            buttonStartIMU.Enabled = false;
            if (!imuInCorso)
                ImuTask();
        }

        private void buttonStopIMU_Click(object sender, EventArgs e)
        {
            // Only the buttons change. The loop sees this at its next check.
            buttonStopIMU.Enabled = false;
            buttonStartIMU.Enabled = true;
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
            ListViewItem listViewItemG6 = new ListViewItem("G6");
            ListViewItem listViewItemG5 = new ListViewItem("G5");
            ListViewItem listViewItemG3 = new ListViewItem("G3");
            ListViewItem listViewItemG2 = new ListViewItem("G2");
            ListViewItem listViewItemG1 = new ListViewItem("G1");
            this.buttonVerticalSettings = new Button();
            this.buttonStartIMU = new Button();
            this.buttonStopIMU = new Button();
            this.listView1 = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.numericUpDown1 = new NumericUpDown();
            this.label1 = new Label();
            ((ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonVerticalSettings
            // 
            this.buttonVerticalSettings.Location = new Point(17, 55);
            this.buttonVerticalSettings.Name = "buttonVerticalSettings";
            this.buttonVerticalSettings.Size = new Size(134, 46);
            this.buttonVerticalSettings.TabIndex = 0;
            this.buttonVerticalSettings.Text = "Imposta verticale";
            this.buttonVerticalSettings.UseVisualStyleBackColor = true;
            this.buttonVerticalSettings.Click += new EventHandler(this.buttonVerticalSettings_Click);
            // 
            // buttonStartIMU
            // 
            this.buttonStartIMU.Location = new Point(17, 3);
            this.buttonStartIMU.Name = "buttonStartIMU";
            this.buttonStartIMU.Size = new Size(75, 23);
            this.buttonStartIMU.TabIndex = 1;
            this.buttonStartIMU.Text = "Start ";
            this.buttonStartIMU.UseVisualStyleBackColor = true;
            this.buttonStartIMU.Click += new EventHandler(this.buttonStartIMU_Click);
            // 
            // buttonStopIMU
            // 
            this.buttonStopIMU.Location = new Point(109, 3);
            this.buttonStopIMU.Name = "buttonStopIMU";
            this.buttonStopIMU.Size = new Size(75, 23);
            this.buttonStopIMU.TabIndex = 1;
            this.buttonStopIMU.Text = "Stop ";
            this.buttonStopIMU.UseVisualStyleBackColor = true;
            this.buttonStopIMU.Click += new EventHandler(this.buttonStopIMU_Click);
            // 
            // listView1
            // 
            this.listView1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.listView1.Columns.AddRange(new ColumnHeader[] { this.columnHeader1 });
            this.listView1.Items.AddRange(new ListViewItem[] { listViewItemG6, listViewItemG5, listViewItemG3, listViewItemG2, listViewItemG1 });
            this.listView1.Location = new Point(17, 117);
            this.listView1.Name = "listView1";
            this.listView1.Size = new Size(702, 194);
            this.listView1.TabIndex = 2;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Cmd";
            this.columnHeader1.Width = 675;
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Location = new Point(290, 6);
            this.numericUpDown1.Maximum = 4;
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new Size(78, 20);
            this.numericUpDown1.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(222, 8);
            this.label1.Name = "label1";
            this.label1.Size = new Size(46, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Channel";
            // 
            // UserControlIMU
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.numericUpDown1);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.buttonStopIMU);
            this.Controls.Add(this.buttonStartIMU);
            this.Controls.Add(this.buttonVerticalSettings);
            this.Name = "UserControlIMU";
            this.Size = new Size(747, 427);
            ((ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
