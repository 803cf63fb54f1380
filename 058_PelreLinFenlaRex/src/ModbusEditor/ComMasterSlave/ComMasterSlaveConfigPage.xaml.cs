/*
 * A WPF user control that acts as a configuration page for the master/slave COM settings.
 * Initialize must run first: it sets the DataContext to a new ComMasterSlaveConfigVM built from
 * the connector context. Reload passes the call to that view model and does nothing when the
 * DataContext is not one. SetOnlineStatus switches the page's editors between read-only and
 * editable.
 */
using System.Windows;
using System.Windows.Controls;

using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.ComMasterSlave
{
    /// <summary>
    /// ComMasterSlaveConfigPage.xaml 的互動邏輯
    /// </summary>
    public partial class ComMasterSlaveConfigPage : UserControl, IConfigPage
    {
        public ComMasterSlaveConfigPage()
        {
            InitializeComponent();
        }

        public void Initialize(IConnectorContext connectorContext)
        {
            this.DataContext = new ComMasterSlaveConfigVM(connectorContext);
        }

        public void Reload()
        {
            (this.DataContext as ComMasterSlaveConfigVM)?.Reload();
        }

        public void SetOnlineStatus(bool isOnline)
        {
            // The two numeric editors and the combo box are disabled while online and enabled
            // again when offline.
            if (isOnline)
            {
                numericupdown.IsEnabled = false;
                numericupdown1.IsEnabled = false;
                comboBox.IsEnabled = false;
            }
            else
            {
                numericupdown.IsEnabled = true;
                numericupdown1.IsEnabled = true;
                comboBox.IsEnabled = true;
            }
        }
    }
}
