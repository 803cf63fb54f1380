/*
 * Hosts the serial-port connector settings page. Initialize builds a ComConfigVM from the
 * connector context and installs it as the DataContext. Reload forwards to that view model, and
 * SetOnlineStatus locks the editing controls while online.
 */
using System.Windows.Controls;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.Com
{
    /// <summary>
    /// Interaction logic for ComConfigPage.xaml
    /// </summary>
    public partial class ComConfigPage : UserControl, IConfigPage
    {
        public ComConfigPage()
        {
            InitializeComponent();
        }

        public void Initialize(IConnectorContext connectorContext)
        {
            var viewModel = new ComConfigVM(connectorContext);
            DataContext = viewModel;
            viewModel.Initialize();
        }

        public void Reload()
        {
            // Reload finds the view model only through DataContext, so it relies on Initialize
            // having run first.
            var viewModel = DataContext as ComConfigVM;
            // Does nothing if Initialize never ran or DataContext holds another type.
            viewModel?.Reload();
        }

        public void SetOnlineStatus(bool isOnline)
        {
            // Each control is editable only while offline; for example, passing true disables all
            // eight.
            this.comboBox0.IsEnabled = !isOnline;
            this.comboBox.IsEnabled = !isOnline;
            this.comboBox1.IsEnabled = !isOnline;
            this.DataBitsStackPanel.IsEnabled = !isOnline;
            this.comboBox3.IsEnabled = !isOnline;
            this.radioButton.IsEnabled = !isOnline;
            this.radioButton1.IsEnabled = !isOnline;
            this.DelayTimeNumericUpDown.IsEnabled = !isOnline;
        }
    }
}
