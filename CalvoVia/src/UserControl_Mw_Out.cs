/*
 * Shows one output of a DD ECU. The constructor writes the captions and binds UpdateControlSafe as
 * the delegate that the base UpdateControl posts to the UI thread.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CalvoVia
{
    /// <summary>
    /// Output User Control Class
    /// </summary>
    public class UserControl_Mw_Out : UserControl_Mw
    {
        DD_Ecu.MwIO_Out mwOut = null;

        public UserControl_Mw_Out(DD_Ecu.MwIO_Out _mwOut)
        {
            mwOut = _mwOut;

            labelInNo.Text = string.Format("Out\n{0}", mwOut.GetName());

            labelDesc1.Text = "Pwm";
            labelDesc2.Text = "Current";
            labelDesc3.Text = "SetPoint";

            // Windows Forms are not Thread Safe, we need to invoke this :
            m_UpdateControlDelegate = new MethodInvoker(UpdateControlSafe);
        }

        private void UpdateControlSafe()
        {
            // Fault is tested first, so a faulted output shows red whatever its pin state. Only
            // without a fault does the pin state choose green (true) or pink (false).
            labelInNo.BackColor = mwOut.Fault ? Color.Red : (mwOut.LastPinState ? Color.LightGreen : Color.Pink);
            labelValue1.Text = string.Format("{0}", mwOut.Pwm);
            labelValue2.Text = string.Format("{0}", mwOut.LoadCurrent);
            labelValue3.Text = string.Format("{0}", mwOut.SetPoint);
        }
    }
}
