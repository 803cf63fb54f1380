using System.Windows.Controls;

namespace PelreLin.FenlaRex.HighSpeedIO.View.AX3
{
    /// <summary>
    /// SsiEncoderGeneralUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class SsiEncoderGeneralUserControl : UserControl
    {
        /// <summary>
        /// InitializeComponent must run first; the named XAML elements stay null until then.
        /// </summary>
        public SsiEncoderGeneralUserControl()
        {
            InitializeComponent();
        }
    }
}
