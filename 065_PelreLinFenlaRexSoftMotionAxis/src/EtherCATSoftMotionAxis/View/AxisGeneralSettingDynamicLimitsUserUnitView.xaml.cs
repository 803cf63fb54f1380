/*
 * Code-behind for a dialog view of axis dynamic limits in user units. Initialize sets a new
 * AxisGeneralDynamicLimitsVM, built with true as its second argument, as the data context, and
 * Reload forwards parameter changes to it. SetOnlineStatus disables five configuration groups
 * while online and enables them offline. Dispose releases the data context when it is an
 * AxisGeneralVM.
 */
using System.Windows.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.SoftMotionAxis.View;
using PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.ViewModel;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.View
{
	/// <summary>
	/// AxisGeneralSettingDynamicLimitsUserUnitView.xaml 的互動邏輯
	/// </summary>
	public partial class AxisGeneralSettingDynamicLimitsUserUnitView : UserControl, IDiaView, System.IDisposable
    {
        public AxisGeneralSettingDynamicLimitsUserUnitView()
        {
            InitializeComponent();
        }
        #region IDiaView Interface

        public void Initialize(IConnectorContext connectorContext)
        {
            DataContext = new AxisGeneralDynamicLimitsVM(connectorContext, true);
        }

        public void Reload(object sender, ParameterChangedEventArgs e)
        {
            // Ignored when the data context is not that view model, for example before Initialize
            // has run.
            if (DataContext is AxisGeneralDynamicLimitsVM)
                ((AxisGeneralDynamicLimitsVM)DataContext).Reload(sender, e);
        }

        public void SetOnlineStatus(bool online)
        {
            // The scroll viewer stays enabled in both states, so the content can still be scrolled
            // while its groups are locked.
            AxisGeneralScrollViewer.IsEnabled = true;
            if (online)
            {
                AxisTypeAndLimitsConfig.IsEnabled = false;
                MotionParaConfig.IsEnabled = false;
                PositionLagConfig.IsEnabled = false;
                TransMechConfig.IsEnabled = false;
                InvertDirecConfig.IsEnabled = false;
            }
            else
            {
                AxisTypeAndLimitsConfig.IsEnabled = true;
                MotionParaConfig.IsEnabled = true;
                PositionLagConfig.IsEnabled = true;
                TransMechConfig.IsEnabled = true;
                InvertDirecConfig.IsEnabled = true;
            }
        }
        #endregion

        #region IDisposable Interface
        private bool _disposed;

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // Because of the as-cast, nothing is disposed when the data context is not an
            // AxisGeneralVM.
            if (disposing)
            {
                (DataContext as AxisGeneralVM)?.Dispose();
            }

            // Set whether or not disposing is true, so repeated calls return early.
            _disposed = true;

        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        #endregion
    }
}
