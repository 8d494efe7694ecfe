using System.Windows.Forms;

namespace CalvoVia
{
    /// <summary>
    /// The layout shared by the views of a DD ECU's inputs, outputs, motors and current controllers
    /// (UserControl_AppDDI's): the item's box, three captions and three values.
    /// </summary>
    public partial class UserControl_Mw : UserControl
    {
        // Each view sets the method that shows its item's values.
        protected MethodInvoker m_UpdateControlDelegate;

        public UserControl_Mw()
        {
            InitializeComponent();
            Name = GetType().Name;
        }

        /// <summary>
        /// Delegade for updating the Controll
        /// </summary>
        public void UpdateControl()
        {
            // Windows Controls are not thread safe, we must invoke safely
            this.BeginInvoke(m_UpdateControlDelegate);
        }
    }
}
