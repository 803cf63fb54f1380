/*
 * Shows an axis's general dynamic-limit settings in WPF and lets the axis editor switch them
 * between online and offline modes. Initialize gives the view a new AxisGeneralDynamicLimitsVM,
 * built from the connector context, as its DataContext. Reload passes parameter-change
 * notifications on to that view model, so Reload has no effect until Initialize has run.
 * SetOnlineStatus locks or unlocks five configuration groups, and Dispose runs its cleanup only
 * once, guarded by a flag.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.Common;
using PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.ViewModel;
using PelreLin.FenlaRex.SoftMotionAxis.View.Utility;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.View
{
    /// <summary>
    /// Interaction logic for AxisGeneralSettingDynamicLimitsView
    /// </summary>
    public partial class AxisGeneralSettingDynamicLimitsView : UserControl, IDiaView, IDisposable
    {
        /// <summary>
        /// Set by the first Dispose(bool) call, so any later call returns at once.
        /// </summary>
        private bool _disposed;

        public AxisGeneralSettingDynamicLimitsView()
        {
            InitializeComponent();
        }

        #region IDiaView Members

        /// <summary>
        /// Each call replaces the DataContext with a new view model; nothing here disposes the one
        /// it replaces.
        /// </summary>
        public void Initialize(IConnectorContext connectorContext)
        {
            DataContext = new AxisGeneralDynamicLimitsVM(connectorContext);
        }

        /// <summary>
        /// Reload when parameter changed.
        /// </summary>
        /// <param name="e"></param>
        public void Reload(object sender, PELTELOR.ElreVia.DeviceObject.ParameterChangedEventArgs e)
        {
            (DataContext as AxisGeneralDynamicLimitsVM)?.Reload(sender, e);
        }

        /// <summary>
        /// 1. 在线模式，使能UserControl控件，禁使能该UserControl中控件AxisTypeAndLimitsConfig，MotionParaConfig，
        /// PositionLagConfig， TransMechConfig，InvertDirecConfig；
        /// 2.离线模式，使能所有控件。
        /// </summary>
        /// <param name="online"></param>
        public void SetOnlineStatus(bool online)
        {
            // The scroll viewer stays enabled in both modes, so online mode still allows
            // scrolling; only the five groups below change state.
            AxisGeneralScrollViewer.IsEnabled = true;

            // Online means the controller is logged in, as reported through ECATAxisEditor, and
            // then these groups become read-only.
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

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            // The view model is released only on the explicit Dispose() path, and only if the
            // DataContext is an AxisGeneralVM; the flag is set either way.
            if (disposing)
            {
                (DataContext as AxisGeneralVM)?.Dispose();
            }
            _disposed = true;
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            // Cleanup has already run, so the runtime is told to skip finalization for this
            // object.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
