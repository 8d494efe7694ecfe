/*
 * Shows a WinForms panel that reads lines from a Spreader, decodes each one into a MasterLog,
 * displays its values and saves the raw lines to a text file. Aggiorna builds a timestamped file
 * name in the chosen folder and writes the header from LeggiParMuck, and only then is Start
 * enabled. Start runs a polling loop on the UI thread that keeps calling LeggiMasterLog, counts
 * good and failed reads and buffers each non-empty line. Stop clears a shared flag, which ends the
 * loop, and Start then appends the buffer to the file. The path label picks the folder for the
 * next file name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Resources;

namespace GalveDex
{
    public class UserControlMuck : UserControl
    {
        /// <summary>
        /// Supplies both the header text and the log lines. Only the two-argument constructor sets
        /// it, and Aggiorna and Start both call it.
        /// </summary>
        private Spreader muck;

        private System.Resources.ResourceManager LocRM;

        /// <summary>
        /// True while Start's loop runs. Start sets it, Stop clears it, and Aggiorna does nothing
        /// while it is true.
        /// </summary>
        private bool LogInCorso = false;

        /// <summary>
        /// Folder that Aggiorna joins with the generated name. It starts as Documents and changes
        /// when the path label is clicked.
        /// </summary>
        private string BaseNomeFile;
        /// <summary>
        /// Full path of the current log file. Aggiorna sets it and writes the header, and Start
        /// appends the buffered lines to it.
        /// </summary>
        private string FileName;

        /// <summary>
        /// Text returned by LeggiParMuck, written as the first part of each new file.
        /// </summary>
        private string Header;
        private string BufferLog;

        /// <summary>
        /// Counters for the current run, reset at each Start and shown in labelOk and labelErr.
        /// </summary>
        private int CountOk;
        private int CountErrors;
        /// <summary>
        /// Raw lines collected during a run, written out only when the loop ends.
        /// </summary>
        private StringBuilder sb;

        private StreamWriter file;

        /// <summary>
        /// Latest decoded reading; each successful decode replaces it.
        /// </summary>
        private Spreader.MasterLog log;

        private Button buttonAggiorna;
        private TextBox textBox1;
        private Button buttonStart;
        private Button buttonStop;
        private Label label1;
        private Label labelPercorso;
        private Label label3;
        private Label labelOk;
        private Label label5;
        private Label labelErr;
        private Label label4;
        private Label labelNomeFile;
        private Label label7;
        private ProgressBar progressBarProfilo;
        private ProgressBar progressBarReale;
        private Label label2;
        private Label label6;
        private TextBox textBoxFF;
        private Label label8;
        private TextBox textBoxSpeed;
        private TextBox textBoxFlusso;
        private Label label9;
        private Label label10;
        private TextBox textBoxTappetoMetri;
        private Label label11;
        private TextBox textBoxReale;
        private TextBox textBoxProfilo;
        private TextBox textBoxVtappSet;
        private TextBox textBoxVTappGet;
        private Label label12;
        private Label label13;
        private TextBox textBoxFlowSet;
        private TextBox textBoxFlowGet;
        private Label label14;
        private Label label15;
        private Label label16;
        private Label label17;
        private TextBox textBoxEttari;
        private TextBox textBoxPeso;
        private TextBox textBoxTotAR;
        private Label label18;
        private Label label19;
        private TextBox textBoxLiveAR;
        private TextBox textBoxLiveAR2;
        private Label label20;

        private IContainer components = null;

        /// <summary>
        /// Builds the controls only. Unlike the other constructor, it sets no Spreader and no
        /// default folder.
        /// </summary>
        public UserControlMuck()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs one logging session: it sizes the bars from a first reading, polls until Stop, then
        /// saves the buffered lines and restores the buttons. The handler does not return until
        /// Stop is clicked.
        /// </summary>
        private void buttonStart_Click(object sender, EventArgs e)
        {
            // The flag check keeps a second loop from starting while one runs, since DoEvents lets
            // clicks through.
            if (LogInCorso == false)
            {
                // Button states for a running session: only Stop is usable, so a new file name
                // cannot be made mid-run.
                buttonStop.Enabled = true;
                buttonStart.Enabled = false;
                buttonAggiorna.Enabled = false;
                buttonStart.BackColor = Color.LightGreen;
                LogInCorso = true;

                CountOk = 0;
                CountErrors = 0;
                // The buffer is reset each run, so each Stop appends only that run's lines.
                sb = new StringBuilder();
                // This first reading is used only to size the bars; it is neither buffered nor
                // counted.
                String LastLine = muck.LeggiMasterLog();
                if (LastLine != "")
                {
                    // A weight out of Int32 range throws; the bars get their fixed maximum below
                    // anyway, so the logging still starts.
                    try
                    {
                        log = muck.DecodeMasterLog(LastLine);
                        progressBarProfilo.Minimum = 0;
                        progressBarReale.Minimum = 0;
                        // A negative weight gives a Maximum of 0 instead of a negative one.
                        progressBarProfilo.Maximum = ((Convert.ToInt32(log.Peso) < 0) ? 0 : Convert.ToInt32(log.Peso));
                        progressBarReale.Maximum = ((Convert.ToInt32(log.Peso) < 0) ? 0 : Convert.ToInt32(log.Peso));
                    }
                    catch { }
                }
                // Both bars end at 18000 whatever the first reading gave.
                progressBarProfilo.Maximum = 18000;
                progressBarReale.Maximum = 18000;

                // Runs on the UI thread. DoEvents lets the Stop click run and clear LogInCorso;
                // without it the loop never ends and the panel freezes.
                while (LogInCorso)
                {
                    Application.DoEvents();
                    LastLine = muck.LeggiMasterLog();
                    if (LastLine != "")
                    {
                        try
                        {
                            // The raw line is buffered before decoding, so it is kept in the file
                            // even when decoding or display throws.
                            sb.AppendLine(LastLine);
                            log = muck.DecodeMasterLog(LastLine);

                            // The casts drop the fraction, so 1234.9 shows as 1234.
                            Int32 profilo = (Int32)log.PesoLavoratoProfilo;
                            Int32 stimato = (Int32)log.PesoLavoratoParziale;

                            // A bar moves only for values above 0 and below its Maximum. Other
                            // values leave it where it was.
                            if ((profilo > 0) && (profilo < progressBarProfilo.Maximum)) progressBarProfilo.Value = profilo;
                            if ((stimato > 0) && (stimato < progressBarReale.Maximum)) progressBarReale.Value = stimato;

                            // The text boxes show the truncated whole numbers, not the decoded
                            // fractions.
                            textBoxReale.Text = stimato.ToString();
                            textBoxProfilo.Text = profilo.ToString();
                            // The N formats use the current culture's separators with the given
                            // count of decimals; for example 1.23456 with N3 gives 1.235 under an
                            // English culture.
                            textBoxFF.Text = log.FattaoreDiFlusso.ToString("N3");
                            textBoxSpeed.Text = log.VelocitaAvanzamento.ToString("N2");
                            textBoxFlusso.Text = log.FlussoReale.ToString("N2");

                            textBoxVtappSet.Text = log.VTappMetroMinutoSet.ToString("N2");
                            textBoxVTappGet.Text = log.TappetoVelocitaMetroMinuto.ToString("N2");
                            textBoxFlowSet.Text = log.QuantitaMinuto.ToString("N2");
                            textBoxFlowGet.Text = log.QuantitaMinutoLetta.ToString("N2");
                            textBoxPeso.Text = log.Peso.ToString("N0");
                            textBoxEttari.Text = log.ContaEttari.ToString("N3");

                            textBoxTappetoMetri.Text = log.TappetoMetriPercorsi.ToString("N3");

                            double totaAR = 0;

                            if (log.ContaEttari > 0)
                            {
                                // This is profile weight per hectare, for example 5000 / 2.5 =
                                // 2000. With no positive area it shows 0.
                                totaAR = (log.PesoLavoratoProfilo / log.ContaEttari);
                            }
                            textBoxTotAR.Text = totaAR.ToString("N0");

                            textBoxLiveAR.Text = (log.QtaEttaroStima1).ToString("N0");
                            textBoxLiveAR2.Text = (log.QtaEttaroStima2).ToString("N0");
                            // Counted only when every display step above has completed. A throw
                            // anywhere after the append counts as an error instead.
                            CountOk = CountOk + 1;
                            labelOk.Text = CountOk.ToString();
                        }
                        catch
                        {
                            CountErrors = CountErrors + 1;
                            labelErr.Text = CountErrors.ToString();

                        }

                    }
                    else
                    {
                        // An empty read also counts as an error, so the count keeps rising while
                        // no data arrives.
                        CountErrors = CountErrors + 1;
                        labelErr.Text = CountErrors.ToString();
                    }
                }
                // Lines stay in memory until Stop. Only then are they appended to the file created
                // by Aggiorna, after its header.
                try
                {
                    // Passing true appends, so the header written by Aggiorna is kept. A second
                    // Start without a new Aggiorna adds its lines after the first run's lines in
                    // the same file.
                    file = new StreamWriter(FileName, true);
                    file.Write(sb.ToString());
                    file.Close();
                }
                catch (Exception ErrFileLocal)
                {
                    // A write failure is only shown. The buffered lines are not kept for a retry,
                    // since the next Start replaces the buffer.
                    MessageBox.Show(ErrFileLocal.Message);
                }
                // Restores the idle state, in which Start reuses the same file and Aggiorna can
                // make a new one.
                buttonStart.BackColor = System.Drawing.SystemColors.ButtonFace;
                buttonStop.Enabled = false;
                buttonStart.Enabled = true;
                buttonAggiorna.Enabled = true;
            }
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            // This only clears the flag. The loop in Start sees it on its next pass and then
            // writes the file.
            LogInCorso = false;
        }

        /// <summary>
        /// Sets the folder used by the next Aggiorna.
        /// </summary>
        private void labelPercorso_Click(object sender, EventArgs e)
        {
            // Cancelling leaves the folder unchanged. A file that is already named keeps its old
            // folder until Aggiorna runs again.
            FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();
            DialogResult result = folderBrowserDialog1.ShowDialog();
            if (result == DialogResult.OK)
            {
                BaseNomeFile = folderBrowserDialog1.SelectedPath;
                labelPercorso.Text = BaseNomeFile;
            }
        }


        /// <summary>
        /// Main constructor: stores the resource manager and the Spreader that supplies header and
        /// log lines, and sets the default folder.
        /// </summary>
        public UserControlMuck(ResourceManager rm, Spreader _spreader)
        {
            InitializeComponent();
            LocRM = rm;

            this.muck = _spreader;


            // Anchored to top, bottom and left, so the panel stretches vertically but keeps its
            // width when the parent resizes.
            this.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left));



            // The default folder is Documents under the user profile until the path label is
            // clicked.
            BaseNomeFile = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

            labelPercorso.Text = BaseNomeFile;
        }

        /// <summary>
        /// Makes a new log file: it builds the name from the folder, the current time and the
        /// cleaned note, then writes the header so Start can append to it.
        /// </summary>
        private void buttonAggiorna_Click(object sender, EventArgs e)
        {
            if (LogInCorso == false)
            {
                sb = new StringBuilder();
                DateTime d = DateTime.Now;
                // The time part has one-second resolution, for example 09-05-03 at 9:05:03. Two
                // clicks in the same second give the same name.
                // Characters a file name cannot hold, and the '\' that joins the folder, become
                // '_', so the file is created in the folder.
                string nota = textBox1.Text.Replace('\\', '_');
                foreach (char c in Path.GetInvalidFileNameChars()) nota = nota.Replace(c, '_');
                // The name is the folder, a backslash, year-month-day, then hour-minute-second,
                // then Muck and the note. An empty note leaves a trailing space before .txt.
                FileName = BaseNomeFile + String.Format(@"\{0:d4}-{1:d2}-{2:d2} {3:d2}-{4:d2}-{5:d2} Muck {6}.txt", d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second, nota);
                labelNomeFile.Text = FileName;
                Header = muck.LeggiParMuck();
                // Passing false creates or overwrites the file, so a name reused within one second
                // loses its earlier contents.
                file = new StreamWriter(FileName, false);
                file.Write(Header);
                // The empty WriteLine ends the header with a line break, so the first logged line
                // starts on its own line.
                file.WriteLine("");
                file.Close();
                // Start stays disabled until this runs, so FileName is always set before logging.
                buttonStart.Enabled = true;
                buttonStop.Enabled = false;
            }
        }

        /// <summary>
        /// Disposes the designer container; the base UserControl disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: creates and places every control and wires the Click handlers of the
        /// three buttons and the path label. Start and Stop begin disabled here.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonAggiorna = new Button();
            this.textBox1 = new TextBox();
            this.buttonStart = new Button();
            this.buttonStop = new Button();
            this.label1 = new Label();
            this.labelPercorso = new Label();
            this.label3 = new Label();
            this.labelOk = new Label();
            this.label5 = new Label();
            this.labelErr = new Label();
            this.label4 = new Label();
            this.labelNomeFile = new Label();
            this.label7 = new Label();
            this.progressBarProfilo = new ProgressBar();
            this.progressBarReale = new ProgressBar();
            this.label2 = new Label();
            this.label6 = new Label();
            this.textBoxFF = new TextBox();
            this.label8 = new Label();
            this.textBoxSpeed = new TextBox();
            this.textBoxFlusso = new TextBox();
            this.label9 = new Label();
            this.label10 = new Label();
            this.textBoxTappetoMetri = new TextBox();
            this.label11 = new Label();
            this.textBoxReale = new TextBox();
            this.textBoxProfilo = new TextBox();
            this.textBoxVtappSet = new TextBox();
            this.textBoxVTappGet = new TextBox();
            this.label12 = new Label();
            this.label13 = new Label();
            this.textBoxFlowSet = new TextBox();
            this.textBoxFlowGet = new TextBox();
            this.label14 = new Label();
            this.label15 = new Label();
            this.label16 = new Label();
            this.label17 = new Label();
            this.textBoxEttari = new TextBox();
            this.textBoxPeso = new TextBox();
            this.textBoxTotAR = new TextBox();
            this.label18 = new Label();
            this.label19 = new Label();
            this.textBoxLiveAR = new TextBox();
            this.textBoxLiveAR2 = new TextBox();
            this.label20 = new Label();
            this.SuspendLayout();
            // 
            // buttonAggiorna
            // 
            this.buttonAggiorna.Location = new Point(31, 18);
            this.buttonAggiorna.Name = "buttonAggiorna";
            this.buttonAggiorna.Size = new Size(103, 59);
            this.buttonAggiorna.TabIndex = 0;
            this.buttonAggiorna.Text = "Aggiorna nome file";
            this.buttonAggiorna.UseVisualStyleBackColor = true;
            this.buttonAggiorna.Click += new EventHandler(this.buttonAggiorna_Click);
            // 
            // textBox1
            // 
            this.textBox1.Location = new Point(117, 101);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Size(426, 20);
            this.textBox1.TabIndex = 1;
            // 
            // buttonStart
            // 
            this.buttonStart.Enabled = false;
            this.buttonStart.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.buttonStart.Location = new Point(140, 18);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new Size(103, 59);
            this.buttonStart.TabIndex = 2;
            this.buttonStart.Text = "Start";
            this.buttonStart.UseVisualStyleBackColor = true;
            this.buttonStart.Click += new EventHandler(this.buttonStart_Click);
            // 
            // buttonStop
            // 
            this.buttonStop.Enabled = false;
            this.buttonStop.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.buttonStop.Location = new Point(249, 17);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new Size(103, 59);
            this.buttonStop.TabIndex = 3;
            this.buttonStop.Text = "Stop";
            this.buttonStop.UseVisualStyleBackColor = true;
            this.buttonStop.Click += new EventHandler(this.buttonStop_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(28, 85);
            this.label1.Name = "label1";
            this.label1.Size = new Size(29, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Path";
            // 
            // labelPercorso
            // 
            this.labelPercorso.AutoSize = true;
            this.labelPercorso.Location = new Point(114, 85);
            this.labelPercorso.Name = "labelPercorso";
            this.labelPercorso.Size = new Size(71, 13);
            this.labelPercorso.TabIndex = 5;
            this.labelPercorso.Text = "labelPercorso";
            this.labelPercorso.Click += new EventHandler(this.labelPercorso_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(407, 41);
            this.label3.Name = "label3";
            this.label3.Size = new Size(29, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "# ok";
            // 
            // labelOk
            // 
            this.labelOk.AutoSize = true;
            this.labelOk.Location = new Point(448, 41);
            this.labelOk.Name = "labelOk";
            this.labelOk.Size = new Size(13, 13);
            this.labelOk.TabIndex = 7;
            this.labelOk.Text = "0";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(407, 63);
            this.label5.Name = "label5";
            this.label5.Size = new Size(29, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "# err";
            // 
            // labelErr
            // 
            this.labelErr.AutoSize = true;
            this.labelErr.Location = new Point(448, 63);
            this.labelErr.Name = "labelErr";
            this.labelErr.Size = new Size(13, 13);
            this.labelErr.TabIndex = 9;
            this.labelErr.Text = "0";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(28, 104);
            this.label4.Name = "label4";
            this.label4.Size = new Size(30, 13);
            this.label4.TabIndex = 10;
            this.label4.Text = "Note";
            // 
            // labelNomeFile
            // 
            this.labelNomeFile.AutoSize = true;
            this.labelNomeFile.Location = new Point(114, 124);
            this.labelNomeFile.Name = "labelNomeFile";
            this.labelNomeFile.Size = new Size(70, 13);
            this.labelNomeFile.TabIndex = 12;
            this.labelNomeFile.Text = "labelNomefile";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(28, 124);
            this.label7.Name = "label7";
            this.label7.Size = new Size(68, 13);
            this.label7.TabIndex = 11;
            this.label7.Text = "Full file name";
            // 
            // progressBarProfilo
            // 
            this.progressBarProfilo.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
            this.progressBarProfilo.Location = new Point(151, 452);
            this.progressBarProfilo.Name = "progressBarProfilo";
            this.progressBarProfilo.Size = new Size(550, 27);
            this.progressBarProfilo.TabIndex = 13;
            // 
            // progressBarReale
            // 
            this.progressBarReale.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
            this.progressBarReale.Location = new Point(151, 495);
            this.progressBarReale.Name = "progressBarReale";
            this.progressBarReale.Size = new Size(550, 28);
            this.progressBarReale.Step = 1;
            this.progressBarReale.TabIndex = 14;
            // 
            // label2
            // 
            this.label2.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
            this.label2.AutoSize = true;
            this.label2.Location = new Point(28, 466);
            this.label2.Name = "label2";
            this.label2.Size = new Size(36, 13);
            this.label2.TabIndex = 15;
            this.label2.Text = "Profile";
            // 
            // label6
            // 
            this.label6.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
            this.label6.AutoSize = true;
            this.label6.Location = new Point(28, 510);
            this.label6.Name = "label6";
            this.label6.Size = new Size(37, 13);
            this.label6.TabIndex = 16;
            this.label6.Text = "Actual";
            // 
            // textBoxFF
            // 
            this.textBoxFF.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxFF.Location = new Point(151, 175);
            this.textBoxFF.Name = "textBoxFF";
            this.textBoxFF.Size = new Size(92, 29);
            this.textBoxFF.TabIndex = 17;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new Point(24, 177);
            this.label8.Name = "label8";
            this.label8.Size = new Size(44, 24);
            this.label8.TabIndex = 18;
            this.label8.Text = "F.F.";
            // 
            // textBoxSpeed
            // 
            this.textBoxSpeed.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxSpeed.Location = new Point(151, 221);
            this.textBoxSpeed.Name = "textBoxSpeed";
            this.textBoxSpeed.Size = new Size(92, 29);
            this.textBoxSpeed.TabIndex = 17;
            // 
            // textBoxFlusso
            // 
            this.textBoxFlusso.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxFlusso.Location = new Point(151, 266);
            this.textBoxFlusso.Name = "textBoxFlusso";
            this.textBoxFlusso.Size = new Size(92, 29);
            this.textBoxFlusso.TabIndex = 17;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new Point(24, 224);
            this.label9.Name = "label9";
            this.label9.Size = new Size(124, 24);
            this.label9.TabIndex = 18;
            this.label9.Text = "Speed (km/h)";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new Point(24, 269);
            this.label10.Name = "label10";
            this.label10.Size = new Size(100, 24);
            this.label10.TabIndex = 18;
            this.label10.Text = "PID Output";
            // 
            // textBoxTappetoMetri
            // 
            this.textBoxTappetoMetri.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxTappetoMetri.Location = new Point(151, 308);
            this.textBoxTappetoMetri.Name = "textBoxTappetoMetri";
            this.textBoxTappetoMetri.Size = new Size(92, 29);
            this.textBoxTappetoMetri.TabIndex = 17;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label11.Location = new Point(24, 311);
            this.label11.Name = "label11";
            this.label11.Size = new Size(103, 24);
            this.label11.TabIndex = 18;
            this.label11.Text = "Belt meters";
            // 
            // textBoxReale
            // 
            this.textBoxReale.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
            this.textBoxReale.Location = new Point(71, 503);
            this.textBoxReale.Name = "textBoxReale";
            this.textBoxReale.Size = new Size(74, 20);
            this.textBoxReale.TabIndex = 19;
            // 
            // textBoxProfilo
            // 
            this.textBoxProfilo.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
            this.textBoxProfilo.Location = new Point(71, 459);
            this.textBoxProfilo.Name = "textBoxProfilo";
            this.textBoxProfilo.Size = new Size(74, 20);
            this.textBoxProfilo.TabIndex = 20;
            // 
            // textBoxVtappSet
            // 
            this.textBoxVtappSet.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxVtappSet.Location = new Point(397, 174);
            this.textBoxVtappSet.Name = "textBoxVtappSet";
            this.textBoxVtappSet.Size = new Size(93, 29);
            this.textBoxVtappSet.TabIndex = 17;
            // 
            // textBoxVTappGet
            // 
            this.textBoxVTappGet.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxVTappGet.Location = new Point(397, 219);
            this.textBoxVTappGet.Name = "textBoxVTappGet";
            this.textBoxVTappGet.Size = new Size(93, 29);
            this.textBoxVTappGet.TabIndex = 17;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label12.Location = new Point(255, 178);
            this.label12.Name = "label12";
            this.label12.Size = new Size(140, 24);
            this.label12.TabIndex = 18;
            this.label12.Text = "Belt m/min SET";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label13.Location = new Point(255, 222);
            this.label13.Name = "label13";
            this.label13.Size = new Size(142, 24);
            this.label13.TabIndex = 18;
            this.label13.Text = "Belt m/min GET";
            // 
            // textBoxFlowSet
            // 
            this.textBoxFlowSet.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxFlowSet.Location = new Point(397, 266);
            this.textBoxFlowSet.Name = "textBoxFlowSet";
            this.textBoxFlowSet.Size = new Size(93, 29);
            this.textBoxFlowSet.TabIndex = 17;
            // 
            // textBoxFlowGet
            // 
            this.textBoxFlowGet.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxFlowGet.Location = new Point(397, 308);
            this.textBoxFlowGet.Name = "textBoxFlowGet";
            this.textBoxFlowGet.Size = new Size(93, 29);
            this.textBoxFlowGet.TabIndex = 17;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label14.Location = new Point(255, 269);
            this.label14.Name = "label14";
            this.label14.Size = new Size(93, 24);
            this.label14.TabIndex = 18;
            this.label14.Text = "Flow SET";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label15.Location = new Point(255, 311);
            this.label15.Name = "label15";
            this.label15.Size = new Size(95, 24);
            this.label15.TabIndex = 18;
            this.label15.Text = "Flow GET";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label16.Location = new Point(502, 219);
            this.label16.Name = "label16";
            this.label16.Size = new Size(85, 24);
            this.label16.TabIndex = 23;
            this.label16.Text = "Hectares";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label17.Location = new Point(502, 177);
            this.label17.Name = "label17";
            this.label17.Size = new Size(69, 24);
            this.label17.TabIndex = 24;
            this.label17.Text = "Weight";
            // 
            // textBoxEttari
            // 
            this.textBoxEttari.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxEttari.Location = new Point(593, 219);
            this.textBoxEttari.Name = "textBoxEttari";
            this.textBoxEttari.Size = new Size(74, 29);
            this.textBoxEttari.TabIndex = 21;
            // 
            // textBoxPeso
            // 
            this.textBoxPeso.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxPeso.Location = new Point(593, 172);
            this.textBoxPeso.Name = "textBoxPeso";
            this.textBoxPeso.Size = new Size(74, 29);
            this.textBoxPeso.TabIndex = 22;
            // 
            // textBoxTotAR
            // 
            this.textBoxTotAR.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxTotAR.Location = new Point(593, 266);
            this.textBoxTotAR.Name = "textBoxTotAR";
            this.textBoxTotAR.Size = new Size(74, 29);
            this.textBoxTotAR.TabIndex = 25;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label18.Location = new Point(502, 269);
            this.label18.Name = "label18";
            this.label18.Size = new Size(68, 24);
            this.label18.TabIndex = 23;
            this.label18.Text = "Tot AR";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label19.Location = new Point(503, 308);
            this.label19.Name = "label19";
            this.label19.Size = new Size(85, 24);
            this.label19.TabIndex = 26;
            this.label19.Text = "Live AR1";
            // 
            // textBoxLiveAR
            // 
            this.textBoxLiveAR.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxLiveAR.Location = new Point(593, 308);
            this.textBoxLiveAR.Name = "textBoxLiveAR";
            this.textBoxLiveAR.Size = new Size(74, 29);
            this.textBoxLiveAR.TabIndex = 27;
            // 
            // textBoxLiveAR2
            // 
            this.textBoxLiveAR2.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBoxLiveAR2.Location = new Point(593, 352);
            this.textBoxLiveAR2.Name = "textBoxLiveAR2";
            this.textBoxLiveAR2.Size = new Size(74, 29);
            this.textBoxLiveAR2.TabIndex = 29;
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label20.Location = new Point(503, 352);
            this.label20.Name = "label20";
            this.label20.Size = new Size(85, 24);
            this.label20.TabIndex = 28;
            this.label20.Text = "Live AR2";
            // 
            // UserControlMuck
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.textBoxLiveAR2);
            this.Controls.Add(this.label20);
            this.Controls.Add(this.textBoxLiveAR);
            this.Controls.Add(this.label19);
            this.Controls.Add(this.textBoxTotAR);
            this.Controls.Add(this.label18);
            this.Controls.Add(this.label16);
            this.Controls.Add(this.label17);
            this.Controls.Add(this.textBoxEttari);
            this.Controls.Add(this.textBoxPeso);
            this.Controls.Add(this.textBoxReale);
            this.Controls.Add(this.textBoxProfilo);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.textBoxTappetoMetri);
            this.Controls.Add(this.textBoxFlowGet);
            this.Controls.Add(this.textBoxFlowSet);
            this.Controls.Add(this.textBoxVTappGet);
            this.Controls.Add(this.textBoxVtappSet);
            this.Controls.Add(this.textBoxFlusso);
            this.Controls.Add(this.textBoxSpeed);
            this.Controls.Add(this.textBoxFF);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.progressBarReale);
            this.Controls.Add(this.progressBarProfilo);
            this.Controls.Add(this.labelNomeFile);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.labelErr);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.labelOk);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.labelPercorso);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonStop);
            this.Controls.Add(this.buttonStart);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.buttonAggiorna);
            this.Name = "UserControlMuck";
            this.Size = new Size(720, 536);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
