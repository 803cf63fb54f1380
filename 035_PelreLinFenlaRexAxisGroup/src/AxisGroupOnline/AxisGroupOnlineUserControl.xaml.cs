/*
 * Loads only the XAML layout; the online view model binds its six axis controls and two child
 * panels.
 */
using System.Windows.Controls;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupOnline
{
    /// <summary>
    /// AxisGroupOnlineUserControl.xaml 的互動邏輯
    /// </summary>
    public partial class AxisGroupOnlineUserControl : UserControl
    {
        public AxisGroupOnlineUserControl()
        {
            InitializeComponent();
        }
    }
}
