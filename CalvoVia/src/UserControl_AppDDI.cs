using System.Drawing;
using System.Windows.Forms;



namespace CalvoVia
{
    /// <summary>
    /// App DDI User Control Class
    /// </summary>
    public partial class UserControl_AppDDI : UserControl
    {
        DD_Ecu.App_DDI app_DDI = null;

        private UpdateControlDelegateHandler m_UpdateControlDelegate;
        private delegate void UpdateControlDelegateHandler();

        public UserControl_AppDDI(DD_Ecu.App_DDI _app_DDI)
        {
            InitializeComponent();

            app_DDI = _app_DDI;

            labelInNo.Text = string.Format("ddi\n{0}", app_DDI.GetName());
            labelDesc1.Visible = true;
            labelValue1.Visible = true;

            labelInNo.BackColor = Color.White;

            labelDesc1.Text = "Producer";
            labelDesc2.Text = "El.Num.";
            labelDesc3.Text = "Value";

            labelValue3.BackColor = Color.LightGreen;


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

        /// <summary>
        /// Runs on the UI thread through BeginInvoke and reads app_DDI when it runs, not when the
        /// update was requested.
        /// </summary>
        private void UpdateControlSafe()
        {
            // Overwrites the "Producer" caption set in the constructor, so from the first update
            // on this label shows the receive count.
            labelDesc1.Text = "Prod. Rx:" + app_DDI.CountRx.ToString();
            // Shows the producer in decimal and two-digit hex, so 128 appears as "128 [80]".
            labelValue1.Text = string.Format("{0} [{0:X2}]", app_DDI.Producer);

            this.labelValue2.Text = string.Format("{0}", app_DDI.ElemNum);

            this.labelValue3.Text = string.Format("{0}", app_DDI.Value);
        }


    }
}
