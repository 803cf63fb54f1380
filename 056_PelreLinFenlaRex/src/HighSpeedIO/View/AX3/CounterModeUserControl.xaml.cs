/*
 * Code-behind for a user control whose only code loads its XAML layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace PelreLin.FenlaRex.HighSpeedIO.View.AX3
{
    /// <summary>
    /// CounterModeUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class CounterModeUserControl : UserControl
    {
        public CounterModeUserControl()
        {
            InitializeComponent();
        }
    }
}
