/*
 * Binds the dynamic-limits axis settings panel to an AxisGeneralModeDynamicLimitsVM, which
 * Initialize builds from the connector context. ReleaseDeviceObjectAccess saves the ModeVM of that
 * view model. Reload and Dispose act only when DataContext is an AxisGeneralDynamicLimitsVM and
 * otherwise do nothing.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.ViewModel;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.View
{
    /// <summary>
    /// Interaction logic for PUAxisGeneralSettingDynamicLimitsView.xaml
    /// </summary>
    public partial class PUAxisGeneralSettingDynamicLimitsView : System.Windows.Controls.UserControl,
        IDiaView, IReleaseObjectDiaView, IDisposable
    {
        private bool _disposed;

        public AxisGeneralDynamicLimitsVM AxisGeneralDynamicLimitsVM { get; set; }

        public PUAxisGeneralSettingDynamicLimitsView()
        {
            InitializeComponent();
        }

        public void Initialize(IConnectorContext connectorContext)
        {
            DataContext = new AxisGeneralModeDynamicLimitsVM(connectorContext);       
        }

        public void Reload(object sender, ParameterChangedEventArgs e)
        {
            (DataContext as AxisGeneralDynamicLimitsVM)?.Reload(sender, e);
        }

        /// <summary>
        /// The cast result and its ModeVM are dereferenced without a null check, so Initialize must
        /// have run before this is called.
        /// </summary>
        public virtual void ReleaseDeviceObjectAccess()
        {
            ((DataContext as AxisGeneralModeDynamicLimitsVM).ModeVM).Save();
        }

        public void SetOnlineStatus(bool online)
        {
            // The scroll viewer stays enabled so the panel scrolls while online. Each of the four
            // groups takes the inverse of the online flag: with online true, every group is
            // disabled.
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
            // A repeated call returns here, so the view model is disposed at most once through
            // this control.
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                (DataContext as AxisGeneralDynamicLimitsVM)?.Dispose();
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
