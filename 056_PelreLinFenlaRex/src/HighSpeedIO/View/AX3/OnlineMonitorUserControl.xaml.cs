/*
 * Code-behind for the OnlineMonitorUserControl view: construction only loads its XAML markup
 * through InitializeComponent and nothing else.
 */
using System.Windows.Controls;

namespace PelreLin.FenlaRex.HighSpeedIO.View.AX3
{
    /// <summary>
    /// Interaction logic for OnlineMonitorUserControl.xaml
    /// </summary>
    public partial class OnlineMonitorUserControl : UserControl
    {
        public OnlineMonitorUserControl()
        {
            InitializeComponent();
        }
    }
}
