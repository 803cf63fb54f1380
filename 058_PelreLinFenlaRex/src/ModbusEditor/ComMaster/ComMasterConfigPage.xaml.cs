/*
 * Hosts the ComMaster configuration editor as a WPF page. Initialize builds a view model from the
 * connector context and makes it the data context, Reload passes on to that view model, and
 * SetOnlineStatus locks the two editing controls while online.
 */
using System.Windows.Controls;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.ComMaster
{
    /// <summary>
    /// Interaction logic for ComMasterConfigPage.xaml
    /// </summary>
    public partial class ComMasterConfigPage : UserControl, IConfigPage
    {
        #region Constructor

        public ComMasterConfigPage()
        {
            InitializeComponent();
        }

        #endregion //Constructor

        #region IConfigPage

        public void Initialize(IConnectorContext connectorContext)
        {
            this.DataContext = new ComMasterConfigVM(connectorContext);
        }

        public void Reload()
        {
            // If Initialize has not run yet, DataContext is not a ComMasterConfigVM, so the reload
            // is skipped.
            var viewModel = this.DataContext as ComMasterConfigVM;
            viewModel?.Reload();
        }

        public void SetOnlineStatus(bool isOnline)
        {
            if (isOnline)
            {
                numericupdown.IsEnabled = false;
                checkbox.IsEnabled = false;
            }
            else
            {
                numericupdown.IsEnabled = true;
                checkbox.IsEnabled = true;
            }
        }
        #endregion //IConfigPage
    }
}
