/*
 * Code-behind for the pin layout user control; its only logic is the constructor loading the
 * markup-defined content through InitializeComponent.
 */
using PelreLin.FenlaRex.DeviceEditor.AXModules.Common.ViewModel;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules.Common.Control
{
    /// <summary>
    /// Interaction logic for PinLayoutUserControl.xaml
    /// </summary>
    public partial class PinLayoutUserControl : System.Windows.Controls.UserControl
    {
        public PinLayoutUserControl()
        {
            this.InitializeComponent();
        }
    }
}
