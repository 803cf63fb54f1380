/*
 * A WPF user control whose code-behind does nothing beyond loading its XAML layout in the
 * constructor.
 */
using System.Windows.Controls;
using System.Windows;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ViewModel;
using PelreLin.FenlaRex.ControlLib.Validator;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.View
{
    /// <summary>
    /// Interaction logic for SetIdControl.xaml
    /// </summary>
    public partial class SetIdControl : UserControl
    {
        public SetIdControl()
        {
            InitializeComponent();
        }
    }
}
