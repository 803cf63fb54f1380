/*
 * Binds the mode-based axis general settings panel to an AxisGeneralModeVM, which Initialize
 * creates as the DataContext. ReleaseDeviceObjectAccess is handed straight to that view model.
 * Reload and Dispose forward only when DataContext is an AxisGeneralVM and otherwise do nothing.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.ViewModel;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.View
{
    /// <summary>
    /// Interaction logic for PUAxisGeneralSettingView.xaml
    /// </summary>
    public partial class PUAxisGeneralSettingView : System.Windows.Controls.UserControl,
        IDiaView, IReleaseObjectDiaView, IDisposable
    {
        private bool _disposed;

        public AxisGeneralModeVM AxisGeneralVM { get; set; }

        public PUAxisGeneralSettingView()
        {
            InitializeComponent();
        }

        public void Initialize(IConnectorContext connectorContext)
        {
            DataContext = new AxisGeneralModeVM(connectorContext);
        }

        public void Reload(object sender, ParameterChangedEventArgs e)
        {
            (DataContext as AxisGeneralVM)?.Reload(sender, e);
        }

        /// <summary>
        /// The cast result is used without a null check, so this needs Initialize to have set the
        /// DataContext first.
        /// </summary>
        public virtual void ReleaseDeviceObjectAccess()
        {
            (DataContext as AxisGeneralModeVM).ReleaseDeviceObjectAccess();
        }

        public void SetOnlineStatus(bool online)
        {
            // The scroll viewer is always enabled so the content still scrolls. The four groups
            // are disabled when online is true and enabled when it is false.
            AxisGeneralScrollViewer.IsEnabled = true;
            {
                AxisTypeAndLimitsConfig.IsEnabled = !online;
                MotionParaConfig.IsEnabled = !online;
                TransMechConfig.IsEnabled = !online;
                ModeSettingsControl.IsEnabled = !online;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // The early return makes repeated Dispose calls reach the view model only once.
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                (DataContext as AxisGeneralVM)?.Dispose();
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
