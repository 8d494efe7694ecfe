/*
 * Shows one input of a DD ECU, with one constructor for each kind of input. Each constructor sets
 * only its own field, captions the three values for that kind, and binds the matching update
 * method as the delegate that the base UpdateControl posts with BeginInvoke. An analog input shows
 * raw, derivative and final values in a white box. A digital input shows type, frequency and
 * counter, and its box colour follows the pin state.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CalvoVia
{
    /// <summary>
    /// Input User Control Class: an analog or a digital input of a DD ECU
    /// </summary>
    public class UserControl_Mw_In : UserControl_Mw
    {
        DD_Ecu.MwIO_InAnalog inAnalog = null;
        /// <summary>
        /// Exactly one of these two fields is non-null, chosen by the constructor used, and the
        /// update method bound there reads only that field.
        /// </summary>
        DD_Ecu.MwIO_InDigital inDigital = null;

        public UserControl_Mw_In(DD_Ecu.MwIO_InAnalog _inAnalog)
        {
            inAnalog = _inAnalog;

            labelInNo.Text = string.Format("In\n{0}", inAnalog.GetName());
            // The analog box is set white once here, and no later step changes its colour.
            labelInNo.BackColor = Color.White;

            labelDesc1.Text = "Raw";
            labelDesc2.Text = "Deriv.";
            labelDesc3.Text = "Value";

            // Windows Forms are not Thread Safe, we need to invoke this :
            m_UpdateControlDelegate = new MethodInvoker(UpdateControlSafeAnalog);
        }

        public UserControl_Mw_In(DD_Ecu.MwIO_InDigital _inDigital)
        {
            inDigital = _inDigital;

            labelInNo.Text = string.Format("In\n{0}", inDigital.GetName());

            labelDesc1.Text = "Type";
            labelDesc2.Text = "Freq.";
            labelDesc3.Text = "Counter";

            // The box colour is not set here, so it takes its colour from PinState only at the
            // first update.
            m_UpdateControlDelegate = new MethodInvoker(UpdateControlSafeDigital);
        }

        private void UpdateControlSafeAnalog()
        {
            labelValue1.Text = string.Format("{0}", inAnalog.RawValue);
            labelValue2.Text = string.Format("{0}", inAnalog.Derivative);
            labelValue3.Text = string.Format("{0}", inAnalog.FinalValue);
        }

        private void UpdateControlSafeDigital()
        {
            labelInNo.BackColor = inDigital.PinState ? Color.LightGreen : Color.Pink;
            labelValue1.Text = inDigital.Type.ToString();
            labelValue2.Text = string.Format("{0}", inDigital.Frequency);
            labelValue3.Text = string.Format("{0}", inDigital.Counter);
        }
    }
}
