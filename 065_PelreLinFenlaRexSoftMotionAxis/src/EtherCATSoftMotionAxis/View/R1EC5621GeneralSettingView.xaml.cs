/*
 * WPF general-settings view for an axis. Like the other general view, it gets an AxisGeneralVM as
 * its data context from Initialize and passes Reload and Dispose to it. It does not subscribe to
 * object-modified messages, so it refreshes only when Reload is called from outside.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.ViewModel;
using PelreLin.FenlaRex.SoftMotionAxis.View;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System;
using System.Windows;
using System.Windows.Controls;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.View
{
    /// <summary>
    /// R1EC5621GeneralSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class R1EC5621GeneralSettingView : UserControl, IDiaView, IDisposable
    {
        private bool _disposed;
        public AxisGeneralVM AxisGeneralVM { get; set; }
        public R1EC5621GeneralSettingView()
        {
            InitializeComponent();
        }

        public void Initialize(IConnectorContext connectorContext)
        {
            DataContext = new AxisGeneralVM(connectorContext); 
        }

        /// <summary>
        /// Does nothing when Initialize has not yet set the data context, because of the
        /// null-conditional call.
        /// </summary>
        public void Reload(object sender, ParameterChangedEventArgs e)
        {
            (DataContext as AxisGeneralVM)?.Reload(sender, e);
        }

        /// <summary>
        /// Online mode disables the five configuration sections and offline mode enables them; the
        /// scroll viewer is enabled in both.
        /// </summary>
        public void SetOnlineStatus(bool online)
        {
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

        /// <summary>
        /// Disposes the view model once; later calls return early because of the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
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
