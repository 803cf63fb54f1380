/*
 * Code-behind for the COM port settings page. Initialize creates a ComConfigVMV2 from the
 * connector context, binds it as DataContext and only then calls its Initialize. Reload forwards
 * to that view model and does nothing before Initialize. SetOnlineStatus locks the port controls
 * while online.
 */
using System.Windows;
using System.Windows.Controls;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.Com
{
    public partial class ComConfigPageV2 : UserControl, IConfigPage
    {
        public ComConfigPageV2()
        {
            this.InitializeComponent();
        }

        #region IConfigPage Implement

        public void Initialize(IConnectorContext connectorContext)
        {
            var vm = new ComConfigVMV2(connectorContext);
            this.DataContext = vm;
            vm.Initialize();
        }

        public void Reload()
        {
            (this.DataContext as ComConfigVMV2)?.Reload();
        }

        public void SetOnlineStatus(bool isOnline)
        {
            // Every control gets the negation of isOnline, so the port settings can be edited only
            // while offline.
            comboBox0.IsEnabled = !isOnline;
            comboBox.IsEnabled = !isOnline;
            comboBoxParity.IsEnabled = !isOnline;
            DataBitsStackPanel.IsEnabled = !isOnline;
            comboBox3.IsEnabled = !isOnline;
            radioButton.IsEnabled = !isOnline;
            radioButton1.IsEnabled = !isOnline;
            DelayTimeNumericUpDown.IsEnabled = !isOnline;
        }

        #endregion
    }
}
