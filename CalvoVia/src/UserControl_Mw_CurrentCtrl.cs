/*
 * Shows one current controller of a DD ECU in the shared layout. The constructor writes the name
 * box and the three captions once, and stores UpdateControlSafe as the delegate that the base
 * UpdateControl posts to the UI thread with BeginInvoke. Each update then colours the box by the
 * controller's State and writes its set point, load current and PID error.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CalvoVia
{
    /// <summary>
    /// Current Controller User Control Class
    /// </summary>
    public class UserControl_Mw_CurrentCtrl : UserControl_Mw
    {
        DD_Ecu.MwIO_CurrentCtrl currentCtrl = null;

        public UserControl_Mw_CurrentCtrl(DD_Ecu.MwIO_CurrentCtrl _currentCtrl)
        {
            currentCtrl = _currentCtrl;

            labelInNo.Text = string.Format("I.Ctrl\n{0}", currentCtrl.GetName());

            labelDesc1.Text = "SetPoint";
            labelDesc2.Text = "Current";
            labelDesc3.Text = "Err.PID";

            // Windows Forms are not Thread Safe, we need to invoke this :
            m_UpdateControlDelegate = new MethodInvoker(UpdateControlSafe);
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
