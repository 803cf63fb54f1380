namespace PelreLin.FenlaRex.SoftMotionAxis.View
{
    using System.Windows.Controls;

    /// <summary>
    /// OnlineMonitorUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class OnlineMonitorUserControl : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineMonitorUserControl"/> class.
        /// </summary>
        public OnlineMonitorUserControl()
        {          
            // Loads the XAML layout; its text boxes declare no bindings and start empty.
            this.InitializeComponent();
        }
        #endregion//Constructors
    }
}
