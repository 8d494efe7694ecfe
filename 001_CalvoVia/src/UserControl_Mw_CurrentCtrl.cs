using System.Drawing;
using System.Windows.Forms;

namespace CalvoVia
{
    /// <summary>
    /// Current Controller User Control Class
    /// </summary>
    public partial class UserControl_Mw_CurrentCtrl : UserControl
    {
        DD_Ecu.MwIO_CurrentCtrl currentCtrl = null;

        private UpdateControlDelegateHandler m_UpdateControlDelegate;
        private delegate void UpdateControlDelegateHandler();

        public UserControl_Mw_CurrentCtrl(DD_Ecu.MwIO_CurrentCtrl _currentCtrl)
        {
            InitializeComponent();

            currentCtrl = _currentCtrl;

            labelInNo.Text = string.Format("I.Ctrl\n{0}", currentCtrl.GetName());

            labelDesc1.Text = "SetPoint";
            labelDesc2.Text = "Current";
            labelDesc3.Text = "Err.PID";

            // Windows Forms are not Thread Safe, we need to invoke this :
            m_UpdateControlDelegate = new UpdateControlDelegateHandler(UpdateControlSafe);
        }

        /// <summary>
        /// Delegade for updating the Controll
        /// </summary>
        public void UpdateControl()
        {
            // Windows Controls are not thread safe, we must invoke safely
            this.BeginInvoke(m_UpdateControlDelegate);
        }

        private void UpdateControlSafe()
        {
            labelInNo.BackColor = currentCtrl.State ? Color.LightGreen : Color.Pink;
            labelValue1.Text = string.Format("{0}", currentCtrl.SetPoint);
            labelValue2.Text = string.Format("{0}", currentCtrl.LoadCurrent);
            labelValue3.Text = string.Format("{0}", currentCtrl.ErrorPid);
        }
    }
}
