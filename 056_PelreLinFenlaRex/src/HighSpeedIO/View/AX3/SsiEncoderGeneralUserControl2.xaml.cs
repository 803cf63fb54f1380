/*
 * Code-behind for a user control whose only code loads its XAML-defined layout through
 * InitializeComponent in the constructor.
 */
using System.Windows;

namespace PelreLin.FenlaRex.HighSpeedIO.View.AX3
{
    /// <summary>
    /// SsiEncoderGeneralUserControl2.xaml 的交互逻辑
    /// </summary>
    public partial class SsiEncoderGeneralUserControl2 : System.Windows.Controls.UserControl
    {
        public SsiEncoderGeneralUserControl2()
        {
            InitializeComponent();
        }
    }
}
