/*
 * Code-behind for a WPF user control; the constructor only loads the control's XAML-defined layout
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace PelreLin.FenlaRex.AxisGroup.AXKinematics.View
{
    /// <summary>
    /// AxisGroupConfigUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class AxisGroupConfigUserControl : UserControl
    {
        public AxisGroupConfigUserControl()
        {
            InitializeComponent();
        }
    }
}
