/*
 * Code-behind for a WPF user control that only loads its XAML-defined content and has no logic of
 * its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.View
{
    /// <summary>
    /// PositionLagUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class PositionLagUserControl : UserControl
    {
        public PositionLagUserControl()
        {
            InitializeComponent();
        }
    }
}
