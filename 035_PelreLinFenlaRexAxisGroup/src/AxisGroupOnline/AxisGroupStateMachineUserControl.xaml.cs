/*
 * Only loads the XAML layout; the online view model sets its DataContext on login and clears it on
 * logout.
 */
using System.Windows.Controls;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupOnline
{
    /// <summary>
    /// AxisGroupStateMachineUserControl.xaml 的互動邏輯
    /// </summary>
    public partial class AxisGroupStateMachineUserControl : UserControl
    {
        public AxisGroupStateMachineUserControl()
        {
            InitializeComponent();
        }
    }
}
