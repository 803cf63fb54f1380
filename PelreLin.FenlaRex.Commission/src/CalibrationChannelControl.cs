// Written for this build: the view of one calibration channel (code only, no XAML): the channel's calibration points in a grid bound to
// the channel view model's CalibrationPoints and SelectedPoint. WPF: it compiles here, it does not run under Mono.
using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.FenlaRex.Commission
{
    internal class CalibrationChannelControl : UserControl
    {
        public CalibrationChannelControl()
        {
            var grid = new DataGrid { AutoGenerateColumns = true, CanUserAddRows = false, CanUserDeleteRows = false };
            grid.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("CalibrationPoints"));
            grid.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding("SelectedPoint") { Mode = BindingMode.TwoWay });
            Content = grid;
        }
    }
}
