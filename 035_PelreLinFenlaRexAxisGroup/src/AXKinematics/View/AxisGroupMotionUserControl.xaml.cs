/*
 * Code-behind for a WPF user control; the constructor only loads the control's XAML-defined layout
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace PelreLin.FenlaRex.AxisGroup.AXKinematics.View
{
    /// <summary>
    /// AxisGroupMotionUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class AxisGroupMotionUserControl : UserControl
    {
        public AxisGroupMotionUserControl()
        {
            InitializeComponent();
        }
    }
}
