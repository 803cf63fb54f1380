/*
 * Code-behind for a WPF user control; the constructor only loads its XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace PelreLin.FenlaRex.AxisGroup.AXKinematics.View
{
    /// <summary>
    /// TasksUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class TasksUserControl : UserControl
    {
        public TasksUserControl()
        {
            InitializeComponent();
        }
    }
}
