/*
 * Reads the mixer's formulas, component names and box names from a FeederMixer device object into
 * four binding sources, shows them in grids and sends edits back. The refresh handler has to run
 * first: it rebuilds the component and box lists that the load and unload combo columns draw their
 * names from, creates one row for each load and unload slot, and then shows formula 1. Choosing
 * another formula number fills those same rows in place, and the save button writes them back.
 * Device work is wrapped in AttesaProgressBar and ChiudiProgressBar, which share a counter so that
 * nested waits open a single progress window on its own thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using GalveDex.Classes;
using System.Threading;
using System.Resources;


namespace GalveDex
{
    public class UserControlFeederMixer : UserControl
    {
        /// <summary>
        /// Every device read and write in the handlers goes through this object.
        /// </summary>
        private FeederMixer _fM;
        /// <summary>
        /// Source of every localized caption and of the generic error message.
        /// </summary>
        private System.Resources.ResourceManager _locRM;
        /// <summary>
        /// Window of the current wait. It is replaced only when the wait count rises from zero, and
        /// it is closed from the UI thread while it runs on its own thread.
        /// </summary>
        private FormProgressBar _progressBarForm;
        /// <summary>
        /// Number of AttesaProgressBar calls not yet matched by ChiudiProgressBar. Zero means no
        /// wait is open.
        /// </summary>
        private int _semaforoProgBar = 0;
        /// <summary>
        /// Row index of the last data error in either formula grid.
        /// </summary>
        private int ErrorRow;
        /// <summary>
        /// Taken from the FeederMixer object and used only for the access-level check in the
        /// constructor.
        /// </summary>
        private DDevice _dDevice;
        /// <summary>
        /// Holds the binding sources and the image list, which Dispose releases.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        public UserControlFeederMixer(ResourceManager rM, FeederMixer fM)
        {
            // Runs first because it creates the controls whose captions are replaced below.
            InitializeComponent();
            _locRM = rM;
            _fM = fM;
            // The FeederMixer object passed in must not be null, because it is used here straight
            // away.
            _dDevice = _fM.GetDDevice();

            //Assegnazione delle dichiarazioni
            buttonAggiornaFormule.Text = _locRM.GetString("strAggiorna");
            // Index 0 is tabPageFormule and index 1 is tabPageNomi, in the order
            // InitializeComponent adds them.
            tabControlFormule.TabPages[0].Text = _locRM.GetString("strFormula");
            tabControlFormule.TabPages[1].Text = _locRM.GetString("strNomi");
            label28.Text = _locRM.GetString("strFormula");
            labelNomeFormula.Text = _locRM.GetString("strNomeFormula");
            buttonInviaRicetta.Text = _locRM.GetString("strSalvaFormula");
            label30.Text = _locRM.GetString("strAnimali");
            label31.Text = _locRM.GetString("strTempoMix");
            label26.Text = _locRM.GetString("strScarichi");
            label27.Text = _locRM.GetString("strCarichi");
            buttonScriviNomiCompo.Text = _locRM.GetString("strInviaNomiCompo");
            btnCancellaCompo.Text = _locRM.GetString("strCancellaNomi");
            buttonScriviNomiBox.Text = _locRM.GetString("strInviaNomiBox");
            // Both erase buttons use one string, and both save-to-file buttons below share
            // another.
            btnCancellaBox.Text = _locRM.GetString("strCancellaNomi");
            btnDefCompo.Text = _locRM.GetString("strNomiCompoDefault");
            buttonSalvaNomiC.Text = _locRM.GetString("strSalvaSuUSB");
            buttonSalvaNomiB.Text = _locRM.GetString("strSalvaSuUSB");
            btnDefBox.Text = _locRM.GetString("strNomiBoxDefault");
            // Below technician level, the default-name and save-to-file buttons are hidden.
            // Sending and clearing names stay available.
            if (_dDevice.LivelloDiAccesso < DDevice.LivelliDiAccesso.INSTALLER)
            {
                btnDefCompo.Visible = false;
                buttonSalvaNomiC.Visible = false;
                btnDefBox.Visible = false;
                buttonSalvaNomiB.Visible = false;
            }


        }

        /// <summary>
        /// Leaves the resource manager and device unset. The button handlers need the other
        /// constructor.
        /// </summary>
        public UserControlFeederMixer()
        {
            InitializeComponent();
        }

        private void AttesaProgressBar()
        {
            _semaforoProgBar += 1;
            // Only the first of nested waits starts the progress window. Later calls just raise
            // the count that ChiudiProgressBar lowers.
            if (_semaforoProgBar > 1) return;
            // Made here and handed to its thread, so that ChiudiProgressBar always closes the
            // window of this wait, even before its thread has started.
            FormProgressBar form = _progressBarForm = new FormProgressBar();
            // The thread is marked as background, so a progress window that is still open does not
            // keep the process alive.
            Thread T1 = new Thread(() => CreaProgressBar(form));
            T1.IsBackground = true;
            T1.Start();
        }

        private void CreaProgressBar(FormProgressBar _progressBarForm)
        {
            // The form is centred on this control's bounds. For example, with the control at
            // (10,20), sized 785 by 544, and a 300 by 100 form, integer division gives (10+242,
            // 20+222) = (252, 242).
            _progressBarForm.Location = new Point(this.Location.X + (this.Width - _progressBarForm.Width) / 2, this.Location.Y + (this.Height - _progressBarForm.Height) / 2);
            // The progress form runs its own message loop on this background thread, so it keeps
            // painting while the UI thread is busy talking to the device.
            Application.Run(_progressBarForm);
        }

        private void ChiudiProgressBar()
        {
            _semaforoProgBar -= 1;
            // The form closes only when every AttesaProgressBar call has been matched. The count
            // is reset to zero so extra calls cannot drive it negative.
            if (_semaforoProgBar <= 0)
            {
                // Closes the window that the first unmatched AttesaProgressBar created.
                _progressBarForm.chiudiForm();
                _semaforoProgBar = 0;
            }
        }

        private SaveFileDialog saveFileDialog1;
        private OpenFileDialog openFileDialog1;
        /// <summary>
        /// Load and unload rows of the selected formula live in the first two sources. Box and
        /// component names live in the other two, which also supply the combo column choices.
        /// </summary>
        private BindingSource caricoBindingSource;
        private BindingSource scaricoBindingSource;
        private BindingSource boxBindingSource;
        private BindingSource componenteBindingSource;
        private ImageList imageList1;
        private TabControl tabControlFormule;
        private TabPage tabPageFormule;
        private DataGridView dataGridViewScarico;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        /// <summary>
        /// A combo column despite its name. It shows box names and stores the box Numero in the
        /// row's IndiceNome.
        /// </summary>
        private DataGridViewComboBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridView dataGridViewCarico;
        private DataGridViewTextBoxColumn numeroDataGridViewTextBoxColumn;
        /// <summary>
        /// Also a combo column. It shows component names and stores the component Numero in the
        /// row's IndiceNome.
        /// </summary>
        private DataGridViewComboBoxColumn indiceNomeDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn valoreDataGridViewTextBoxColumn;
        private Label label26;
        private Label label27;
        private Button buttonInviaRicetta;
        /// <summary>
        /// Shows minutes with one decimal, in steps of 0.5.
        /// </summary>
        private NumericUpDown numericUpDownTMix;
        private Label label28;
        private Label label29;
        private Label label30;
        private Label labelNomeFormula;
        private Label label31;
        private TextBox textBoxNomeFormula;
        /// <summary>
        /// Each change of value reads that formula from the device through
        /// numericUpDownFormula_ValueChanged.
        /// </summary>
        private NumericUpDown numericUpDownFormula;
        private NumericUpDown numericUpDownAnimali;
        private TabPage tabPageNomi;
        private Button buttonSalvaNomiB;
        private Button buttonSalvaNomiC;
        private Button btnCancellaBox;
        private Button btnDefBox;
        private Button btnCancellaCompo;
        private Button btnDefCompo;
        private DataGridView dataGridViewCompo;
        private DataGridViewTextBoxColumn numeroDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn nomeDataGridViewTextBoxColumn;
        private DataGridView dataGridViewBox;
        private DataGridViewTextBoxColumn numeroDataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn nomeDataGridViewTextBoxColumn1;
        private Button buttonScriviNomiBox;
        private Button buttonScriviNomiCompo;
        private Button buttonAggiornaFormule;

        /// <summary>
        /// Reads only into rows that already exist, so before the first refresh the lists are empty
        /// and only the header fields are filled.
        /// </summary>
        private void numericUpDownFormula_ValueChanged(object sender, EventArgs e)
        {
            int f;
            int i = 0;
            int ta = 0;
            string s = "";

            // The wait opens before the try and closes after the catch. Because the catch takes
            // every exception, the count falls on every path.
            AttesaProgressBar();


            try
            {
                f = (int)numericUpDownFormula.Value;
                // Fills s, i and ta by ref with the formula name, the animal count and the mixing
                // time in tenths.
                _fM.Formula_Read_Data(f, ref s, ref i, ref ta);
                // The animal control has a minimum of 1, and assigning a lower Value throws. A
                // zero or negative count from the device is therefore raised to 1.
                if (i < 1) i = 1;
                // Refresh raises the maximum to 5000 first. A larger count throws and the catch
                // shows the error message.
                numericUpDownAnimali.Value = i;
                // The device keeps mixing time in tenths of a minute, so 125 shows as 12.5. A
                // stored value above the control's maximum of 600 throws and ends in the error
                // message.
                numericUpDownTMix.Value = ta / 10m;
                textBoxNomeFormula.Text = s;
                // Each row keeps its Numero, and the device fills the rest of the row through the
                // ref argument.
                foreach (FeederMixer.Carico r in caricoBindingSource.List)
                {
                    // A foreach variable cannot be passed by ref, so a local copy of the reference
                    // is passed instead.
                    FeederMixer.Carico m = r;
                    // Reading stops at the first row the device refuses. Later rows keep the
                    // values from the previously shown formula.
                    if(!_fM.Formula_Read_Load(f, r.Numero, ref m)) break;
                }
                // Unload rows are read the same way as load rows and also stop at the first
                // refusal.
                foreach (FeederMixer.Scarico r in scaricoBindingSource.List)
                {
                    FeederMixer.Scarico m = r;
                    if (!_fM.Formula_Read_Unload(f, r.Numero, ref m)) break;
                }
                // Rows are changed in place, so the grids are told to reread every row.
                caricoBindingSource.ResetBindings(false);
                scaricoBindingSource.ResetBindings(false);
            }
            catch
            {
                // Any exception ends here, whether it comes from the device or from an
                // out-of-range control value. The rows read before it keep their new values.
                MessageBox.Show(_locRM.GetString("strErrore"));
            }
            ChiudiProgressBar();
        }

        /// <summary>
        /// Rebuilds every list from the device counts, then shows formula 1 and reveals the tabs.
        /// </summary>
        private void buttonAggiornaFormule_Click(object sender, EventArgs e)
        {
            AttesaProgressBar();
            try
            {
            // The component and box lists feed the combo columns of the load and unload grids, so
            // all four lists are rebuilt together.
            componenteBindingSource.Clear();
            caricoBindingSource.Clear();
            boxBindingSource.Clear();
            scaricoBindingSource.Clear();

            // The counts used below are read only after this call.
            _fM.Formula_Read_Dimensions();
            // The formula selector runs from its minimum of 1 up to the formula count the device
            // reports.
            numericUpDownFormula.Maximum = _fM.Formula_Get_Number();
            // Replaces the designer maximum of 50.
            numericUpDownAnimali.Maximum = 5000;
            // Numbers run from 1 to the count reported by the device. A count of zero leaves the
            // list empty.
            for (int n = 1; n <= _fM.Component_Get_Number(); n++)
            {
                FeederMixer.Componente v = new FeederMixer.Componente();
                v.Numero = n;
                v.Nome = _fM.Component_Read_Name(n);
                componenteBindingSource.Add(v);
            }
            for (int n = 1; n <= _fM.Load_Get_Number(); n++)
            {
                FeederMixer.Carico v = new FeederMixer.Carico();
                v.Numero = n;
                // Index 0 matches no Numero in the component list, which starts at 1. The row gets
                // its real index when the formula is read.
                v.IndiceNome = 0;
                caricoBindingSource.Add(v);
            }
            for (int n = 1; n <= _fM.Box_Get_Number(); n++)
            {
                FeederMixer.Box v = new FeederMixer.Box();
                v.Numero = n;
                v.Nome = _fM.Box_Read_Name(n);
                boxBindingSource.Add(v);
            }
            for (int n = 1; n <= _fM.Unload_Get_Number(); n++)
            {
                FeederMixer.Scarico v = new FeederMixer.Scarico();
                v.Numero = n;
                // Index 0 likewise matches no box until the formula is read.
                v.IndiceNome = 0;
                scaricoBindingSource.Add(v);
            }
            }
            finally
            {
                // Also when a read throws, so the count falls and the window closes.
                ChiudiProgressBar();
            }
            // Reached only when every read above succeeded, because the try has a finally but no
            // catch. If the selector held another number, this assignment already reads formula 1
            // once before the direct call below.
            numericUpDownFormula.Value = 1;
            // Setting Value raises ValueChanged only when the value actually changes. The handler
            // is also called directly so formula 1 is loaded even when it was already selected.
            numericUpDownFormula_ValueChanged(sender, e);
            // The tabs stay hidden until the lists have been read from the device once.
            tabControlFormule.Visible = true;

        }

        private void dataGridView4_KeyDown(object sender, KeyEventArgs e)
        {



        }

        /// <summary>
        /// Sends the names in list order, which refresh builds by ascending Numero. No progress
        /// window is shown.
        /// </summary>
        private void buttonScriviNomiCompo_Click(object sender, EventArgs e)
        {
            foreach (FeederMixer.Componente r in componenteBindingSource.List)
            {
                // Stops at the first name the device rejects. Later names are not sent and no
                // message is shown.
                if(!_fM.Component_Write_Name(r.Numero, r.Nome)) break;
            }
        }

        /// <summary>
        /// Same rule as the component names: sending stops silently at the first rejected box name.
        /// </summary>
        private void buttonScriviNomiScarichi_Click(object sender, EventArgs e)
        {
            foreach (FeederMixer.Box r in boxBindingSource.List)
            {
                if (!_fM.Box_Write_Name(r.Numero, r.Nome)) break;
            }
        }

        /// <summary>
        /// Writes the on-screen header, load rows and unload rows of the selected formula number to
        /// the device.
        /// </summary>
        private void buttonInviaRicetta_Click(object sender, EventArgs e)
        {
            int f;
            int i = 0;
            int ta = 0;
            string s = "";

            AttesaProgressBar();

            try
            {
                s = textBoxNomeFormula.Text;
                // The control's minimum of 1 means at least one animal is always sent.
                i = (int)numericUpDownAnimali.Value;
                // Converts minutes back to tenths, so 12.5 becomes 125.
                ta = (int)(numericUpDownTMix.Value * 10);
                f = (int)numericUpDownFormula.Value;
                // Header data goes first, then loads, then unloads. Each loop stops at the first
                // write the device rejects.
                _fM.Formula_Write_Data(f, s, i, ta, 100, false, 0, 0, false);
                foreach (FeederMixer.Carico r in caricoBindingSource.List)
                {
                    // A copy goes out with the amount scaled as Formula_Read_Load reads it back
                    // (one implied decimal), so the row shown keeps its value.
                    FeederMixer.Carico m = new FeederMixer.Carico();
                    m.IndiceNome = r.IndiceNome;
                    m.OpzioniTopCut = r.OpzioniTopCut;
                    m.TempoMiscelazione = r.TempoMiscelazione;
                    // A row that shows 12 is sent as 120, and reading it back gives 12 again.
                    m.Valore = r.Valore * 10;
                    if (!_fM.Formula_Write_Load(f, r.Numero, ref m)) break;
                }
                foreach (FeederMixer.Scarico r in scaricoBindingSource.List)
                {
                    // Unload rows go out as the bound rows themselves, with no scaling of Valore.
                    FeederMixer.Scarico m = r;
                    if (!_fM.Formula_Write_Unload(f, r.Numero, ref m)) break;
                }
            }
            catch
            {
                // Rows sent before the exception stay written on the device.
                MessageBox.Show(_locRM.GetString("strErrore"));
            }
            ChiudiProgressBar();

        }

        private void dataGridView4_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// Component 3, for example, becomes "COMP-3".
        /// </summary>
        private void btnDefCompo_Click(object sender, EventArgs e)
        {
            foreach (FeederMixer.Componente n in componenteBindingSource.List)
            {
                // This changes only the local list; the device gets the names only through the
                // send button. Refresh repaints the grid because the bound objects are edited
                // directly.
                n.Nome = string.Format("COMP-{0}", n.Numero);
            }
            dataGridViewCompo.Refresh();
        }

        private void btnCancellaCompo_Click(object sender, EventArgs e)
        {
            foreach (FeederMixer.Componente n in componenteBindingSource.List)
            {
                // Clears names locally only. The device keeps its names until they are sent.
                n.Nome = "";
            }
            dataGridViewCompo.Refresh();
        }

        /// <summary>
        /// Box 7, for example, becomes "BOX-7". As with components, only the local list changes
        /// until the names are sent.
        /// </summary>
        private void btnDefBox_Click(object sender, EventArgs e)
        {
            foreach (FeederMixer.Box n in boxBindingSource.List)
            {
                n.Nome = string.Format("BOX-{0}", n.Numero);
            }
            dataGridViewBox.Refresh();
        }

        /// <summary>
        /// Clears box names locally only, as the component erase does.
        /// </summary>
        private void btnCancellaBox_Click(object sender, EventArgs e)
        {
            foreach (FeederMixer.Box n in boxBindingSource.List)
            {
                n.Nome = "";
            }
            dataGridViewBox.Refresh();
        }

        /// <summary>
        /// Both formula grids are wired to this handler in InitializeComponent.
        /// </summary>
        private void dataGridViewCarico_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Handling DataError keeps the grid from showing its own error dialog. The row index
            // is only stored.
            ErrorRow = e.RowIndex;
        }

        private void buttonSalvaNomiC_Click(object sender, EventArgs e)
        {
            // The dialog is shared and its designer defaults are for a bitmap, so extension,
            // filter and name are set on every use.
            saveFileDialog1.DefaultExt = "txt";
            saveFileDialog1.Filter = "Text File|*.txt";
            saveFileDialog1.FileName = "FIVE-COM.txt";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                AttesaProgressBar();
                try
                {
                    var sb = new StringBuilder();
                    foreach (FeederMixer.Componente n in componenteBindingSource.List)
                    {
                        // Each line is the text StringaUSB returns for that row.
                        sb.AppendLine(n.StringaUSB());
                    }

                    // FileMode.Create overwrites an existing file. The file gets one line per
                    // component, in list order.
                    var fs = new System.IO.FileStream(saveFileDialog1.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                    var sw = new System.IO.StreamWriter(fs);
                    sw.Write(sb.ToString());
                    // The writer is closed before the stream so its buffered text is flushed into
                    // the file first.
                    sw.Close();
                    fs.Close();
                }
                catch (Exception ex)
                {
                    // Shows the exception text, for example when the file cannot be created.
                    // ChiudiProgressBar still runs after it.
                    MessageBox.Show(ex.Message);
                }
                ChiudiProgressBar();
            }
        }

        /// <summary>
        /// Same flow as the component file, writing box rows under a different default file name.
        /// </summary>
        private void buttonSalvaNomiB_Click(object sender, EventArgs e)
        {
            saveFileDialog1.DefaultExt = "txt";
            saveFileDialog1.Filter = "Text File|*.txt";
            saveFileDialog1.FileName = "FIVE-BOX.txt";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                AttesaProgressBar();
                try
                {
                    var sb = new StringBuilder();
                    foreach (FeederMixer.Box n in boxBindingSource.List)
                    {
                        sb.AppendLine(n.StringaUSB());
                    }

                    // Same format as the component file, with one line per box.
                    var fs = new System.IO.FileStream(saveFileDialog1.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                    var sw = new System.IO.StreamWriter(fs);
                    sw.Write(sb.ToString());
                    sw.Close();
                    fs.Close();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                ChiudiProgressBar();
            }
        }

        private void btnCancellaBox_Click_1(object sender, EventArgs e)
        {

        }

        private void btnCancellaCompo_Click_1(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The binding sources and the image list sit in components. The child controls are
        /// released by the base class through its Controls collection.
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
        /// Several values set here are replaced at run time: tab and label texts, the formula and
        /// animal maximums, and the save dialog settings.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlFeederMixer));
            this.saveFileDialog1 = new SaveFileDialog();
            this.openFileDialog1 = new OpenFileDialog();
            this.caricoBindingSource = new BindingSource(this.components);
            this.scaricoBindingSource = new BindingSource(this.components);
            this.boxBindingSource = new BindingSource(this.components);
            this.componenteBindingSource = new BindingSource(this.components);
            this.imageList1 = new ImageList(this.components);
            this.tabControlFormule = new TabControl();
            this.tabPageFormule = new TabPage();
            this.dataGridViewScarico = new DataGridView();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewComboBoxColumn();
            this.dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            this.dataGridViewCarico = new DataGridView();
            this.numeroDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.indiceNomeDataGridViewTextBoxColumn = new DataGridViewComboBoxColumn();
            this.valoreDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.label26 = new Label();
            this.label27 = new Label();
            this.buttonInviaRicetta = new Button();
            this.numericUpDownTMix = new NumericUpDown();
            this.label28 = new Label();
            this.label29 = new Label();
            this.label30 = new Label();
            this.labelNomeFormula = new Label();
            this.label31 = new Label();
            this.textBoxNomeFormula = new TextBox();
            this.numericUpDownFormula = new NumericUpDown();
            this.numericUpDownAnimali = new NumericUpDown();
            this.tabPageNomi = new TabPage();
            this.buttonSalvaNomiB = new Button();
            this.buttonSalvaNomiC = new Button();
            this.btnCancellaBox = new Button();
            this.btnDefBox = new Button();
            this.btnCancellaCompo = new Button();
            this.btnDefCompo = new Button();
            this.dataGridViewCompo = new DataGridView();
            this.numeroDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.nomeDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.dataGridViewBox = new DataGridView();
            this.numeroDataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.nomeDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.buttonScriviNomiBox = new Button();
            this.buttonScriviNomiCompo = new Button();
            this.buttonAggiornaFormule = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.caricoBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.scaricoBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.boxBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.componenteBindingSource)).BeginInit();
            this.tabControlFormule.SuspendLayout();
            this.tabPageFormule.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewScarico)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCarico)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTMix)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFormula)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAnimali)).BeginInit();
            this.tabPageNomi.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCompo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewBox)).BeginInit();
            this.SuspendLayout();
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "bmp";
            this.saveFileDialog1.FileName = "wBOX-Screenshot.bmp";
            this.saveFileDialog1.Filter = "Bitmap |*.bmp";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.DefaultExt = "bin";
            this.openFileDialog1.Filter = "File Bin|*.bin";
            // 
            // caricoBindingSource
            // 
            this.caricoBindingSource.DataSource = typeof(FeederMixer.Carico);
            // 
            // scaricoBindingSource
            // 
            this.scaricoBindingSource.DataSource = typeof(FeederMixer.Scarico);
            // 
            // boxBindingSource
            // 
            this.boxBindingSource.DataSource = typeof(FeederMixer.Box);
            // 
            // componenteBindingSource
            // 
            this.componenteBindingSource.DataSource = typeof(FeederMixer.Componente);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = Color.White;
            this.imageList1.Images.SetKeyName(0, "clipboard.png");
            this.imageList1.Images.SetKeyName(1, "refresh.png");
            this.imageList1.Images.SetKeyName(2, "contract.png");
            this.imageList1.Images.SetKeyName(3, "delete2.png");
            this.imageList1.Images.SetKeyName(4, "disk_blue.png");
            this.imageList1.Images.SetKeyName(5, "folder.png");
            this.imageList1.Images.SetKeyName(6, "Lock-Unlock-icon.png");
            this.imageList1.Images.SetKeyName(7, "6125_16X16_system-restart-panel.png");
            this.imageList1.Images.SetKeyName(8, "SendToWbox00.ico");
            this.imageList1.Images.SetKeyName(9, "sync-icon.gif");
            this.imageList1.Images.SetKeyName(10, "ReceiveToWbox00.ico");
            this.imageList1.Images.SetKeyName(11, "check2.png");
            this.imageList1.Images.SetKeyName(12, "on-off.png");
            this.imageList1.Images.SetKeyName(13, "stock-clear.png");
            // 
            // tabControlFormule
            // 
            this.tabControlFormule.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.tabControlFormule.Controls.Add(this.tabPageFormule);
            this.tabControlFormule.Controls.Add(this.tabPageNomi);
            this.tabControlFormule.Location = new Point(74, 57);
            this.tabControlFormule.Name = "tabControlFormule";
            this.tabControlFormule.SelectedIndex = 0;
            this.tabControlFormule.Size = new Size(636, 471);
            this.tabControlFormule.TabIndex = 15;
            this.tabControlFormule.Visible = false;
            // 
            // tabPageFormule
            // 
            this.tabPageFormule.Controls.Add(this.dataGridViewScarico);
            this.tabPageFormule.Controls.Add(this.dataGridViewCarico);
            this.tabPageFormule.Controls.Add(this.label26);
            this.tabPageFormule.Controls.Add(this.label27);
            this.tabPageFormule.Controls.Add(this.buttonInviaRicetta);
            this.tabPageFormule.Controls.Add(this.numericUpDownTMix);
            this.tabPageFormule.Controls.Add(this.label28);
            this.tabPageFormule.Controls.Add(this.label29);
            this.tabPageFormule.Controls.Add(this.label30);
            this.tabPageFormule.Controls.Add(this.labelNomeFormula);
            this.tabPageFormule.Controls.Add(this.label31);
            this.tabPageFormule.Controls.Add(this.textBoxNomeFormula);
            this.tabPageFormule.Controls.Add(this.numericUpDownFormula);
            this.tabPageFormule.Controls.Add(this.numericUpDownAnimali);
            this.tabPageFormule.Location = new Point(4, 22);
            this.tabPageFormule.Name = "tabPageFormule";
            this.tabPageFormule.Padding = new Padding(3);
            this.tabPageFormule.Size = new Size(628, 445);
            this.tabPageFormule.TabIndex = 0;
            this.tabPageFormule.Text = "Formula";
            this.tabPageFormule.UseVisualStyleBackColor = true;
            // 
            // dataGridViewScarico
            // 
            this.dataGridViewScarico.AllowUserToAddRows = false;
            this.dataGridViewScarico.AllowUserToDeleteRows = false;
            this.dataGridViewScarico.AllowUserToResizeRows = false;
            this.dataGridViewScarico.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)));
            this.dataGridViewScarico.AutoGenerateColumns = false;
            this.dataGridViewScarico.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewScarico.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewScarico.Columns.AddRange(new DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.dataGridViewTextBoxColumn3});
            this.dataGridViewScarico.DataSource = this.scaricoBindingSource;
            this.dataGridViewScarico.Location = new Point(312, 154);
            this.dataGridViewScarico.Name = "dataGridViewScarico";
            this.dataGridViewScarico.Size = new Size(279, 271);
            this.dataGridViewScarico.TabIndex = 21;
            this.dataGridViewScarico.DataError += new DataGridViewDataErrorEventHandler(this.dataGridViewCarico_DataError);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "Numero";
            this.dataGridViewTextBoxColumn1.HeaderText = "No";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "IndiceNome";
            this.dataGridViewTextBoxColumn2.DataSource = this.boxBindingSource;
            this.dataGridViewTextBoxColumn2.DisplayMember = "Nome";
            this.dataGridViewTextBoxColumn2.FillWeight = 200F;
            this.dataGridViewTextBoxColumn2.HeaderText = "Box";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.Resizable = DataGridViewTriState.True;
            this.dataGridViewTextBoxColumn2.SortMode = DataGridViewColumnSortMode.Automatic;
            this.dataGridViewTextBoxColumn2.ValueMember = "Numero";
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.DataPropertyName = "Valore";
            this.dataGridViewTextBoxColumn3.HeaderText = "Valore";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            // 
            // dataGridViewCarico
            // 
            this.dataGridViewCarico.AllowUserToAddRows = false;
            this.dataGridViewCarico.AllowUserToDeleteRows = false;
            this.dataGridViewCarico.AllowUserToResizeRows = false;
            this.dataGridViewCarico.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)));
            this.dataGridViewCarico.AutoGenerateColumns = false;
            this.dataGridViewCarico.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewCarico.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewCarico.Columns.AddRange(new DataGridViewColumn[] {
            this.numeroDataGridViewTextBoxColumn,
            this.indiceNomeDataGridViewTextBoxColumn,
            this.valoreDataGridViewTextBoxColumn});
            this.dataGridViewCarico.DataSource = this.caricoBindingSource;
            this.dataGridViewCarico.Location = new Point(20, 154);
            this.dataGridViewCarico.Name = "dataGridViewCarico";
            this.dataGridViewCarico.Size = new Size(279, 271);
            this.dataGridViewCarico.TabIndex = 20;
            this.dataGridViewCarico.DataError += new DataGridViewDataErrorEventHandler(this.dataGridViewCarico_DataError);
            // 
            // numeroDataGridViewTextBoxColumn
            // 
            this.numeroDataGridViewTextBoxColumn.DataPropertyName = "Numero";
            this.numeroDataGridViewTextBoxColumn.HeaderText = "No";
            this.numeroDataGridViewTextBoxColumn.Name = "numeroDataGridViewTextBoxColumn";
            // 
            // indiceNomeDataGridViewTextBoxColumn
            // 
            this.indiceNomeDataGridViewTextBoxColumn.DataPropertyName = "IndiceNome";
            this.indiceNomeDataGridViewTextBoxColumn.DataSource = this.componenteBindingSource;
            this.indiceNomeDataGridViewTextBoxColumn.DisplayMember = "Nome";
            this.indiceNomeDataGridViewTextBoxColumn.FillWeight = 200F;
            this.indiceNomeDataGridViewTextBoxColumn.HeaderText = "Component";
            this.indiceNomeDataGridViewTextBoxColumn.Name = "indiceNomeDataGridViewTextBoxColumn";
            this.indiceNomeDataGridViewTextBoxColumn.Resizable = DataGridViewTriState.True;
            this.indiceNomeDataGridViewTextBoxColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            this.indiceNomeDataGridViewTextBoxColumn.ValueMember = "Numero";
            // 
            // valoreDataGridViewTextBoxColumn
            // 
            this.valoreDataGridViewTextBoxColumn.DataPropertyName = "Valore";
            this.valoreDataGridViewTextBoxColumn.HeaderText = "Kg";
            this.valoreDataGridViewTextBoxColumn.Name = "valoreDataGridViewTextBoxColumn";
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Font = new Font("Calibri", 14.25F);
            this.label26.ImeMode = ImeMode.NoControl;
            this.label26.Location = new Point(308, 113);
            this.label26.Name = "label26";
            this.label26.Size = new Size(69, 23);
            this.label26.TabIndex = 19;
            this.label26.Text = "Scarichi";
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Font = new Font("Calibri", 14.25F);
            this.label27.ImeMode = ImeMode.NoControl;
            this.label27.Location = new Point(17, 113);
            this.label27.Name = "label27";
            this.label27.Size = new Size(62, 23);
            this.label27.TabIndex = 18;
            this.label27.Text = "Carichi";
            // 
            // buttonInviaRicetta
            // 
            this.buttonInviaRicetta.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonInviaRicetta.ImageIndex = 4;
            this.buttonInviaRicetta.ImageList = this.imageList1;
            this.buttonInviaRicetta.ImeMode = ImeMode.NoControl;
            this.buttonInviaRicetta.Location = new Point(20, 60);
            this.buttonInviaRicetta.Name = "buttonInviaRicetta";
            this.buttonInviaRicetta.Size = new Size(125, 41);
            this.buttonInviaRicetta.TabIndex = 15;
            this.buttonInviaRicetta.Text = "Save Formula";
            this.buttonInviaRicetta.TextAlign = ContentAlignment.MiddleRight;
            this.buttonInviaRicetta.UseVisualStyleBackColor = true;
            this.buttonInviaRicetta.Click += new EventHandler(this.buttonInviaRicetta_Click);
            // 
            // numericUpDownTMix
            // 
            this.numericUpDownTMix.DecimalPlaces = 1;
            this.numericUpDownTMix.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.numericUpDownTMix.Location = new Point(312, 81);
            this.numericUpDownTMix.Maximum = new decimal(new int[] {
            600,
            0,
            0,
            0});
            this.numericUpDownTMix.Name = "numericUpDownTMix";
            this.numericUpDownTMix.Size = new Size(72, 20);
            this.numericUpDownTMix.TabIndex = 14;
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Font = new Font("Calibri", 14.25F);
            this.label28.ImeMode = ImeMode.NoControl;
            this.label28.Location = new Point(17, 14);
            this.label28.Name = "label28";
            this.label28.Size = new Size(74, 23);
            this.label28.TabIndex = 1;
            this.label28.Text = "Formula";
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.ImeMode = ImeMode.NoControl;
            this.label29.Location = new Point(403, 83);
            this.label29.Name = "label29";
            this.label29.Size = new Size(23, 13);
            this.label29.TabIndex = 9;
            this.label29.Text = "min";
            // 
            // label30
            // 
            this.label30.ImeMode = ImeMode.NoControl;
            this.label30.Location = new Point(201, 49);
            this.label30.Name = "label30";
            this.label30.Size = new Size(98, 18);
            this.label30.TabIndex = 4;
            this.label30.Text = "Cattle count";
            // 
            // labelNomeFormula
            // 
            this.labelNomeFormula.ImeMode = ImeMode.NoControl;
            this.labelNomeFormula.Location = new Point(201, 17);
            this.labelNomeFormula.Name = "labelNomeFormula";
            this.labelNomeFormula.Size = new Size(98, 17);
            this.labelNomeFormula.TabIndex = 3;
            this.labelNomeFormula.Text = "Formula Name";
            // 
            // label31
            // 
            this.label31.ImeMode = ImeMode.NoControl;
            this.label31.Location = new Point(201, 83);
            this.label31.Name = "label31";
            this.label31.Size = new Size(98, 18);
            this.label31.TabIndex = 6;
            this.label31.Text = "Mixing time";
            // 
            // textBoxNomeFormula
            // 
            this.textBoxNomeFormula.Location = new Point(312, 14);
            this.textBoxNomeFormula.MaxLength = 16;
            this.textBoxNomeFormula.Name = "textBoxNomeFormula";
            this.textBoxNomeFormula.Size = new Size(279, 20);
            this.textBoxNomeFormula.TabIndex = 2;
            // 
            // numericUpDownFormula
            // 
            this.numericUpDownFormula.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            this.numericUpDownFormula.Location = new Point(97, 14);
            this.numericUpDownFormula.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numericUpDownFormula.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownFormula.Name = "numericUpDownFormula";
            this.numericUpDownFormula.Size = new Size(48, 22);
            this.numericUpDownFormula.TabIndex = 0;
            this.numericUpDownFormula.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.numericUpDownFormula.ValueChanged += new EventHandler(this.numericUpDownFormula_ValueChanged);
            // 
            // numericUpDownAnimali
            // 
            this.numericUpDownAnimali.Location = new Point(312, 47);
            this.numericUpDownAnimali.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numericUpDownAnimali.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownAnimali.Name = "numericUpDownAnimali";
            this.numericUpDownAnimali.Size = new Size(73, 20);
            this.numericUpDownAnimali.TabIndex = 7;
            this.numericUpDownAnimali.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // tabPageNomi
            // 
            this.tabPageNomi.Controls.Add(this.buttonSalvaNomiB);
            this.tabPageNomi.Controls.Add(this.buttonSalvaNomiC);
            this.tabPageNomi.Controls.Add(this.btnCancellaBox);
            this.tabPageNomi.Controls.Add(this.btnDefBox);
            this.tabPageNomi.Controls.Add(this.btnCancellaCompo);
            this.tabPageNomi.Controls.Add(this.btnDefCompo);
            this.tabPageNomi.Controls.Add(this.dataGridViewCompo);
            this.tabPageNomi.Controls.Add(this.dataGridViewBox);
            this.tabPageNomi.Controls.Add(this.buttonScriviNomiBox);
            this.tabPageNomi.Controls.Add(this.buttonScriviNomiCompo);
            this.tabPageNomi.Location = new Point(4, 22);
            this.tabPageNomi.Name = "tabPageNomi";
            this.tabPageNomi.Padding = new Padding(3);
            this.tabPageNomi.Size = new Size(628, 445);
            this.tabPageNomi.TabIndex = 1;
            this.tabPageNomi.Text = "Names";
            this.tabPageNomi.UseVisualStyleBackColor = true;
            // 
            // buttonSalvaNomiB
            // 
            this.buttonSalvaNomiB.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonSalvaNomiB.ImageIndex = 4;
            this.buttonSalvaNomiB.ImageList = this.imageList1;
            this.buttonSalvaNomiB.ImeMode = ImeMode.NoControl;
            this.buttonSalvaNomiB.Location = new Point(501, 47);
            this.buttonSalvaNomiB.Name = "buttonSalvaNomiB";
            this.buttonSalvaNomiB.Size = new Size(110, 31);
            this.buttonSalvaNomiB.TabIndex = 28;
            this.buttonSalvaNomiB.Text = "Save to USB";
            this.buttonSalvaNomiB.TextAlign = ContentAlignment.MiddleRight;
            this.buttonSalvaNomiB.UseVisualStyleBackColor = true;
            this.buttonSalvaNomiB.Click += new EventHandler(this.buttonSalvaNomiB_Click);
            // 
            // buttonSalvaNomiC
            // 
            this.buttonSalvaNomiC.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonSalvaNomiC.ImageIndex = 4;
            this.buttonSalvaNomiC.ImageList = this.imageList1;
            this.buttonSalvaNomiC.ImeMode = ImeMode.NoControl;
            this.buttonSalvaNomiC.Location = new Point(198, 47);
            this.buttonSalvaNomiC.Name = "buttonSalvaNomiC";
            this.buttonSalvaNomiC.Size = new Size(109, 31);
            this.buttonSalvaNomiC.TabIndex = 26;
            this.buttonSalvaNomiC.Text = "Save to USB";
            this.buttonSalvaNomiC.TextAlign = ContentAlignment.MiddleRight;
            this.buttonSalvaNomiC.UseVisualStyleBackColor = true;
            this.buttonSalvaNomiC.Click += new EventHandler(this.buttonSalvaNomiC_Click);
            // 
            // btnCancellaBox
            // 
            this.btnCancellaBox.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnCancellaBox.ImageIndex = 3;
            this.btnCancellaBox.ImageList = this.imageList1;
            this.btnCancellaBox.ImeMode = ImeMode.NoControl;
            this.btnCancellaBox.Location = new Point(501, 10);
            this.btnCancellaBox.Name = "btnCancellaBox";
            this.btnCancellaBox.Size = new Size(110, 31);
            this.btnCancellaBox.TabIndex = 25;
            this.btnCancellaBox.Text = "Erase all names";
            this.btnCancellaBox.TextAlign = ContentAlignment.MiddleRight;
            this.btnCancellaBox.UseVisualStyleBackColor = true;
            this.btnCancellaBox.Click += new EventHandler(this.btnCancellaBox_Click);
            // 
            // btnDefBox
            // 
            this.btnDefBox.ImeMode = ImeMode.NoControl;
            this.btnDefBox.Location = new Point(337, 47);
            this.btnDefBox.Name = "btnDefBox";
            this.btnDefBox.Size = new Size(158, 31);
            this.btnDefBox.TabIndex = 24;
            this.btnDefBox.Text = "Default name \"BOX-n\"";
            this.btnDefBox.UseVisualStyleBackColor = true;
            this.btnDefBox.Click += new EventHandler(this.btnDefBox_Click);
            // 
            // btnCancellaCompo
            // 
            this.btnCancellaCompo.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnCancellaCompo.ImageIndex = 3;
            this.btnCancellaCompo.ImageList = this.imageList1;
            this.btnCancellaCompo.ImeMode = ImeMode.NoControl;
            this.btnCancellaCompo.Location = new Point(198, 10);
            this.btnCancellaCompo.Name = "btnCancellaCompo";
            this.btnCancellaCompo.Size = new Size(109, 31);
            this.btnCancellaCompo.TabIndex = 23;
            this.btnCancellaCompo.Text = "Erase all names";
            this.btnCancellaCompo.TextAlign = ContentAlignment.MiddleRight;
            this.btnCancellaCompo.UseVisualStyleBackColor = true;
            this.btnCancellaCompo.Click += new EventHandler(this.btnCancellaCompo_Click);
            // 
            // btnDefCompo
            // 
            this.btnDefCompo.ImeMode = ImeMode.NoControl;
            this.btnDefCompo.Location = new Point(19, 47);
            this.btnDefCompo.Name = "btnDefCompo";
            this.btnDefCompo.Size = new Size(173, 31);
            this.btnDefCompo.TabIndex = 22;
            this.btnDefCompo.Text = "Default name \"COMP-n\"";
            this.btnDefCompo.UseVisualStyleBackColor = true;
            this.btnDefCompo.Click += new EventHandler(this.btnDefCompo_Click);
            // 
            // dataGridViewCompo
            // 
            this.dataGridViewCompo.AllowUserToAddRows = false;
            this.dataGridViewCompo.AllowUserToDeleteRows = false;
            this.dataGridViewCompo.AllowUserToResizeRows = false;
            this.dataGridViewCompo.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)));
            this.dataGridViewCompo.AutoGenerateColumns = false;
            this.dataGridViewCompo.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewCompo.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewCompo.Columns.AddRange(new DataGridViewColumn[] {
            this.numeroDataGridViewTextBoxColumn1,
            this.nomeDataGridViewTextBoxColumn});
            this.dataGridViewCompo.DataSource = this.componenteBindingSource;
            this.dataGridViewCompo.Location = new Point(19, 87);
            this.dataGridViewCompo.Name = "dataGridViewCompo";
            this.dataGridViewCompo.RowHeadersVisible = false;
            this.dataGridViewCompo.Size = new Size(288, 338);
            this.dataGridViewCompo.TabIndex = 21;
            // 
            // numeroDataGridViewTextBoxColumn1
            // 
            this.numeroDataGridViewTextBoxColumn1.DataPropertyName = "Numero";
            this.numeroDataGridViewTextBoxColumn1.HeaderText = "No";
            this.numeroDataGridViewTextBoxColumn1.Name = "numeroDataGridViewTextBoxColumn1";
            // 
            // nomeDataGridViewTextBoxColumn
            // 
            this.nomeDataGridViewTextBoxColumn.DataPropertyName = "Nome";
            this.nomeDataGridViewTextBoxColumn.HeaderText = "Name";
            this.nomeDataGridViewTextBoxColumn.Name = "nomeDataGridViewTextBoxColumn";
            // 
            // dataGridViewBox
            // 
            this.dataGridViewBox.AllowUserToAddRows = false;
            this.dataGridViewBox.AllowUserToDeleteRows = false;
            this.dataGridViewBox.AllowUserToResizeRows = false;
            this.dataGridViewBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)));
            this.dataGridViewBox.AutoGenerateColumns = false;
            this.dataGridViewBox.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewBox.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewBox.Columns.AddRange(new DataGridViewColumn[] {
            this.numeroDataGridViewTextBoxColumn2,
            this.nomeDataGridViewTextBoxColumn1});
            this.dataGridViewBox.DataSource = this.boxBindingSource;
            this.dataGridViewBox.Location = new Point(337, 87);
            this.dataGridViewBox.Name = "dataGridViewBox";
            this.dataGridViewBox.RowHeadersVisible = false;
            this.dataGridViewBox.Size = new Size(274, 338);
            this.dataGridViewBox.TabIndex = 20;
            // 
            // numeroDataGridViewTextBoxColumn2
            // 
            this.numeroDataGridViewTextBoxColumn2.DataPropertyName = "Numero";
            this.numeroDataGridViewTextBoxColumn2.HeaderText = "No";
            this.numeroDataGridViewTextBoxColumn2.Name = "numeroDataGridViewTextBoxColumn2";
            // 
            // nomeDataGridViewTextBoxColumn1
            // 
            this.nomeDataGridViewTextBoxColumn1.DataPropertyName = "Nome";
            this.nomeDataGridViewTextBoxColumn1.HeaderText = "Name";
            this.nomeDataGridViewTextBoxColumn1.Name = "nomeDataGridViewTextBoxColumn1";
            // 
            // buttonScriviNomiBox
            // 
            this.buttonScriviNomiBox.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonScriviNomiBox.ImageIndex = 8;
            this.buttonScriviNomiBox.ImageList = this.imageList1;
            this.buttonScriviNomiBox.ImeMode = ImeMode.NoControl;
            this.buttonScriviNomiBox.Location = new Point(337, 10);
            this.buttonScriviNomiBox.Name = "buttonScriviNomiBox";
            this.buttonScriviNomiBox.Size = new Size(158, 31);
            this.buttonScriviNomiBox.TabIndex = 19;
            this.buttonScriviNomiBox.Text = "Send Box names";
            this.buttonScriviNomiBox.TextAlign = ContentAlignment.MiddleRight;
            this.buttonScriviNomiBox.UseVisualStyleBackColor = true;
            this.buttonScriviNomiBox.Click += new EventHandler(this.buttonScriviNomiScarichi_Click);
            // 
            // buttonScriviNomiCompo
            // 
            this.buttonScriviNomiCompo.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonScriviNomiCompo.ImageIndex = 8;
            this.buttonScriviNomiCompo.ImageList = this.imageList1;
            this.buttonScriviNomiCompo.ImeMode = ImeMode.NoControl;
            this.buttonScriviNomiCompo.Location = new Point(19, 10);
            this.buttonScriviNomiCompo.Name = "buttonScriviNomiCompo";
            this.buttonScriviNomiCompo.Size = new Size(173, 31);
            this.buttonScriviNomiCompo.TabIndex = 18;
            this.buttonScriviNomiCompo.Text = "Send Component names";
            this.buttonScriviNomiCompo.TextAlign = ContentAlignment.MiddleRight;
            this.buttonScriviNomiCompo.UseVisualStyleBackColor = true;
            this.buttonScriviNomiCompo.Click += new EventHandler(this.buttonScriviNomiCompo_Click);
            // 
            // buttonAggiornaFormule
            // 
            this.buttonAggiornaFormule.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonAggiornaFormule.ImageIndex = 1;
            this.buttonAggiornaFormule.ImageList = this.imageList1;
            this.buttonAggiornaFormule.ImeMode = ImeMode.NoControl;
            this.buttonAggiornaFormule.Location = new Point(324, 16);
            this.buttonAggiornaFormule.Name = "buttonAggiornaFormule";
            this.buttonAggiornaFormule.Size = new Size(122, 37);
            this.buttonAggiornaFormule.TabIndex = 14;
            this.buttonAggiornaFormule.Text = "Refresh";
            this.buttonAggiornaFormule.TextAlign = ContentAlignment.MiddleRight;
            this.buttonAggiornaFormule.UseVisualStyleBackColor = true;
            this.buttonAggiornaFormule.Click += new EventHandler(this.buttonAggiornaFormule_Click);
            // 
            // UserControlFeederMixer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tabControlFormule);
            this.Controls.Add(this.buttonAggiornaFormule);
            this.Name = "UserControlFeederMixer";
            this.Size = new Size(785, 544);
            ((System.ComponentModel.ISupportInitialize)(this.caricoBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.scaricoBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.boxBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.componenteBindingSource)).EndInit();
            this.tabControlFormule.ResumeLayout(false);
            this.tabPageFormule.ResumeLayout(false);
            this.tabPageFormule.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewScarico)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCarico)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTMix)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFormula)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAnimali)).EndInit();
            this.tabPageNomi.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCompo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewBox)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
