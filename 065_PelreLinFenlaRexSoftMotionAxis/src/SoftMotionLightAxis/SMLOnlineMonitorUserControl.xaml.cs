/*
 * Code-behind for a WPF user control whose constructor only loads the layout defined in its XAML.
 */
using System.Windows.Controls;
using System.Windows;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    public partial class SMLOnlineMonitorUserControl : UserControl
    {

        public SMLOnlineMonitorUserControl()
        {
            InitializeComponent();
        }
    }
}
