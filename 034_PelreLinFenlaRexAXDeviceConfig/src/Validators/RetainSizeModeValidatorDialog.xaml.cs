/*
 * Code-behind for a modal WPF dialog whose constructor loads the layout declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    /// <summary>
    /// RetainSizeModeValidatorDialog.xaml 的交互逻辑
    /// </summary>
    public partial class RetainSizeModeValidatorDialog : ModalWpfWindow
    {
        public RetainSizeModeValidatorDialog()
        {
            // Creates the XAML-declared controls; named elements stay null until this call
            // returns.
            InitializeComponent();
        }
    }
}
