/*
 * Shows one motor of a DD ECU. The constructor writes the captions and binds UpdateControlSafe,
 * which the base UpdateControl posts to the UI thread. Each update rewrites the name box with a
 * direction arrow, '<' when Direction is true and '>' otherwise, and shows the state and last PWM
 * joined by a slash.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CalvoVia
{
    /// <summary>
    /// Motor User Control Class
    /// </summary>
    public class UserControl_Mw_Motor : UserControl_Mw
    {
        DD_Ecu.MwIO_Motor motor = null;

        public UserControl_Mw_Motor(DD_Ecu.MwIO_Motor _motor)
        {
            motor = _motor;

            labelInNo.Text = string.Format("Mot\n{0}", motor.GetName());

            labelDesc1.Text = "State/Pwm";
            labelDesc2.Text = "Current";
            labelDesc3.Text = "SetPoint";

            // Windows Forms are not Thread Safe, we need to invoke this :
            m_UpdateControlDelegate = new MethodInvoker(UpdateControlSafe);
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
