/*
 * Code-behind for a general settings page of the high speed IO that builds on the shared
 * HsioGeneralView and swaps in a view model for this device variant.
 */
using System.Windows;
using System.Windows.Controls;
using PelreLin.FenlaRex.HighSpeedIO.View.AX3;
using PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3;

namespace PelreLin.FenlaRex.HighSpeedIO.AX3.Pages.BuiltInIO
{
    /// <summary>
    /// Interaction logic for AX324304POSupportHSIOGeneralView.xaml
    /// </summary>
    public partial class AX324304POSupportHSIOGeneralView : HsioGeneralView
    {
        public AX324304POSupportHSIOGeneralView(IHighSpeedIOConfig highSpeedIOConfig, IConnectorContext connectorContext, IEventMessenger eventMessenger)
            : base(highSpeedIOConfig, connectorContext, eventMessenger)
        {
            this.InitializeComponent();

            // The config is stored after the XAML content is created and before InitValue runs.
            this._highSpeedIoObject = highSpeedIOConfig;
            InitValue();
        }

        /// <summary>
        /// Supplies AX324304POSupportHsioGeneralVM in place of the base page's view model, built
        /// from the same three arguments.
        /// </summary>
        public override PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3.AX3HsioGeneralVM CreateSpecifiedVM(IHighSpeedIOConfig highSpeedIOConfig, IConnectorContext connectorContext, IEventMessenger eventMessenger)
        {
            return new AX324304POSupportHsioGeneralVM(highSpeedIOConfig, connectorContext, eventMessenger);
        }
    }
}
