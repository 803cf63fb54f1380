/*
 * Code-behind for a WPF configuration page. Initialize builds a TCPSlaveConfigVM from the
 * connector context, sets it as DataContext and initializes it, and Reload passes through to that
 * view model. SetOnlineStatus locks the port field, the station ID field and the user-input
 * controls of the address grid while online, and unlocks them when offline.
 */
using System.Windows.Controls;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.TCPSlave
{
    /// <summary>
    /// Interaction logic for TCPSlaveConfigPage.xaml
    /// </summary>
    public partial class TCPSlaveConfigPage : UserControl, IConfigPage
    {
        public TCPSlaveConfigPage()
        {
            InitializeComponent();
        }

        public void Initialize(IConnectorContext connectorContext)
        {
            // DataContext is assigned just before the cast, so the Initialize call here always
            // reaches a view model. Reload uses ?. instead because it may run before Initialize
            // has set one.
            this.DataContext = new TCPSlaveConfigVM(connectorContext);
            (this.DataContext as TCPSlaveConfigVM).Initialize();
        }

        public void Reload()
        {
            (this.DataContext as TCPSlaveConfigVM)?.Reload();
        }

        public void SetOnlineStatus(bool isOnline)
        {
            if (isOnline)
            {
                PortValue.IsEnabled = false;
                StationIDValue.IsEnabled = false;
                SetEditable(Address_Grid.Children, false);
            }
            else
            {
                PortValue.IsEnabled = true;
                StationIDValue.IsEnabled = true;
                SetEditable(Address_Grid.Children, true);
            }
        }

        private void SetEditable(UIElementCollection uiControls, bool isEnabled)
        {
            foreach (var uiElement in uiControls)
            {
                Control uiControl = uiElement as Control;
                if (uiControl != null)
                {
                    // Controls with no Tag, or with a Tag other than "UserInput" (compared
                    // ignoring case), are always enabled whatever isEnabled says. Only controls
                    // tagged UserInput follow the flag, and elements that are not Controls are
                    // left as they are.
                    if (uiControl.Tag == null)
                    {
                        uiControl.IsEnabled = true;
                        continue;
                    }

                    if (!string.Equals(uiControl.Tag.ToString(), "UserInput",
                       System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        uiControl.IsEnabled = true;
                        continue;
                    }

                    uiControl.IsEnabled = isEnabled;
                }
            }
        }
    }
}
