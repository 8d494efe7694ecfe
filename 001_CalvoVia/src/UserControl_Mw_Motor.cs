using System.Drawing;
using System.Windows.Forms;

namespace CalvoVia
{
    /// <summary>
    /// Motor User Control Class
    /// </summary>
    public partial class UserControl_Mw_Motor : UserControl
    {
        DD_Ecu.MwIO_Motor motor = null;

        private UpdateControlDelegateHandler m_UpdateControlDelegate;
        private delegate void UpdateControlDelegateHandler();

        public UserControl_Mw_Motor(DD_Ecu.MwIO_Motor _motor)
        {
            InitializeComponent();

            motor = _motor;

            labelInNo.Text = string.Format("Mot\n{0}", motor.GetName());

            labelDesc1.Text = "State/Pwm";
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
            labelInNo.Text = string.Format("Mot\n{0} {1}", motor.GetName(), motor.Direction ? "<" : ">");
            labelValue1.Text = string.Format("{0}/{1}", motor.State, motor.LastPwm);
            labelValue2.Text = string.Format("{0}", motor.LoadCurrent);
            labelValue3.Text = string.Format("{0}", motor.SetPoint);
        }
    }
}
