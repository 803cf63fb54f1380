/*
 * Hosts the editing page for a COM slave connector, binding it to a ComSlaveConfigVM built from
 * the supplied connector context. Initialize must run before Reload, which does nothing while no
 * view model is set. SetOnlineStatus locks the port field and the user-input fields in
 * Address_Grid while online and unlocks them when offline.
 */
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.ModbusEditor.ComSlave
{
    /// <summary>
    /// ComSlaveConfigPage.xaml 的互動邏輯
    /// </summary>
    public partial class ComSlaveConfigPage : UserControl, IConfigPage
    {
        public ComSlaveConfigPage()
        {
            InitializeComponent();
        }

        public void Initialize(IConnectorContext connectorContext)
        {
            // The view model is created and initialized here, so calling Initialize again replaces
            // the previous one.
            DataContext = new ComSlaveConfigVM(connectorContext);
            (DataContext as ComSlaveConfigVM).Initialize();
        }

        public void Reload()
        {
            (DataContext as ComSlaveConfigVM)?.Reload();
        }

        public void SetOnlineStatus(bool isOnline)
        {
            if (isOnline)
            {
                this.PortValue.IsEnabled = false;
                SetEditable(this.Address_Grid.Children, false);
            }
            else
            {
                this.PortValue.IsEnabled = true;
                SetEditable(this.Address_Grid.Children, true);
            }
        }

        /// <summary>
        /// Only direct children of the collection that are Controls are touched. Those tagged
        /// "UserInput" (any letter case, so "userinput" matches) follow isEnabled. All others,
        /// untagged or otherwise tagged, are always enabled.
        /// </summary>
        private void SetEditable(UIElementCollection uiControls, Boolean isEnabled)
        {
            foreach (UIElement item in uiControls)
            {
                Control control = item as Control;

                if (null != control)
                {
                    if (null == control.Tag)
                    {
                        control.IsEnabled = true;
                    }
                    else
                    {
                        if (string.Equals(control.Tag.ToString(), "UserInput", StringComparison.InvariantCultureIgnoreCase))
                        {
                            control.IsEnabled = isEnabled;
                        }
                        else
                        {
                            control.IsEnabled = true;
                        }
                    }
                }
            }
        }
    }
}
