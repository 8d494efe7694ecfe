using System.Drawing;
using System.Windows.Forms;

namespace CalvoVia
{
    /// <summary>
    /// Output User Control Class
    /// </summary>
    public partial class UserControl_Mw_Out : UserControl
    {
        DD_Ecu.MwIO_Out mwOut = null;

        private UpdateControlDelegateHandler m_UpdateControlDelegate;
        private delegate void UpdateControlDelegateHandler();

        public UserControl_Mw_Out(DD_Ecu.MwIO_Out _mwOut)
        {
            InitializeComponent();

            mwOut = _mwOut;

            labelInNo.Text = string.Format("Out\n{0}", mwOut.GetName());

            labelDesc1.Text = "Pwm";
            labelDesc2.Text = "Current";
            labelDesc3.Text = "SetPoint";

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
            labelInNo.BackColor = mwOut.Fault ? Color.Red : (mwOut.LastPinState ? Color.LightGreen : Color.Pink);
            labelValue1.Text = string.Format("{0}", mwOut.Pwm);
            labelValue2.Text = string.Format("{0}", mwOut.LoadCurrent);
            labelValue3.Text = string.Format("{0}", mwOut.SetPoint);
        }
    }
}
