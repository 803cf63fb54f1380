/*
 * A WPF view for the R1EC5621 model's general dynamic-limit settings. Initialize sets a new
 * AxisGeneralDynamicLimitsVM, built from the connector context, as the DataContext, and Reload
 * passes parameter changes on to that view model. Reload therefore does nothing until Initialize
 * has run. SetOnlineStatus disables five configuration groups while online and re-enables them
 * when offline. Dispose runs its cleanup once, guarded by a flag.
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
    /// R1EC5621GeneralSettingDynamicLimitsView.xaml 的交互逻辑
    /// </summary>
    public partial class R1EC5621GeneralSettingDynamicLimitsView : UserControl, IDiaView, IDisposable
    {
        /// <summary>
        /// Set by the first Dispose(bool) call, so any later call returns at once.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Public settable property; none of the members shown here assign or read it.
        /// </summary>
        public AxisGeneralVM AxisGeneralVM { get; set; }
        public R1EC5621GeneralSettingDynamicLimitsView()
        {
            InitializeComponent();
        }

        #region IDiaView Members

        /// <summary>
        /// Each call replaces the DataContext with a new view model; the old one is not disposed
        /// here.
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
            // The scroll viewer is enabled in both modes, so only the five groups below change
            // with the online state.
            AxisGeneralScrollViewer.IsEnabled = true;

            // Online is reported through ECATAxisEditor after a controller login; these groups
            // then become read-only.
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
