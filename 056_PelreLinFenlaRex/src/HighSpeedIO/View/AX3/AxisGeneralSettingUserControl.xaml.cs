/*
 * Code-behind for the AxisGeneralSettingUserControl view: construction only loads its XAML markup
 * through InitializeComponent, with no added logic.
 */
using System.Windows.Controls;

namespace PelreLin.FenlaRex.HighSpeedIO.View.AX3
{
    /// <summary>
    /// Interaction logic for AxisGeneralSettingUserControl.xaml
    /// </summary>
    public partial class AxisGeneralSettingUserControl : UserControl
    {
        public AxisGeneralSettingUserControl()
        {
            InitializeComponent();
        }
    }
}
