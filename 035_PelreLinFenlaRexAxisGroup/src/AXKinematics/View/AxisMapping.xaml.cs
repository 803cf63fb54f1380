/*
 * Code-behind for a WPF user control; the constructor only loads its XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.AxisGroup.AXKinematics.View
{
    /// <summary>
    /// AxisMapping.xaml 的交互逻辑
    /// </summary>
    public partial class AxisMapping : UserControl
    {
        public AxisMapping()
        {
            InitializeComponent();
        }
    }
}
