/*
 * Builds the view models behind the light-axis general settings page from one shared device-object
 * provider. The constructor creates the transmission, motion-parameter and axis-general configs,
 * the last built on the first two, and wraps them in sub-view-models. The two-argument constructor
 * may then replace the transmission view model for squared user-unit devices. Reload refreshes the
 * configs and view models from the device object, and a transmission change re-applies the limit
 * values and updates SDOs. The servo gear ratio dialog opens from the transmission view model's
 * button event and shares a lazily created gear-ratio config.
 */
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.ControlLib.ViewModel;
using PelreLin.FenlaRex.SoftMotionAxis.Model;
using PelreLin.FenlaRex.SoftMotionAxis.ViewModel;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using GalaSoft.MvvmLight;
using System;
using System.Windows;
using PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.Model;
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.ControlLib;
using System.Windows.Interop;
using PelreLin.FenlaRex.SoftMotionAxis.ConfigData;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    /// <summary>
    /// 机械轴视图模型
    /// </summary>
    public class SMLAxisGeneralVM : ViewModelBase, IDisposable
    {
        #region 字段
        /// <summary>
        /// Constructed with the transmission and motion parameter configs, so it must be created
        /// after both.
        /// </summary>
        protected ISMLAxisGeneralConfig _axisGeneralConfig;

        protected ITransMechConfig _transMechConfig;

        protected SMLMotionParameterConfig _motionParameterConfig;

        /// <summary>
        /// Built from the project handle, object GUID and editor frame, and shared by every config
        /// so they all work on the same device object.
        /// </summary>
        private readonly IDeviceObjectProvider _deviceObjProvider;

        private readonly IConnectorContext _connectorContext;

        /// <summary>
        /// Created lazily by whichever runs first, Reload or the gear ratio button.
        /// </summary>
        private SMLServoGearRatioConfig _servoGearRatioConfig;

        private bool _disposed = false;
        #endregion

        #region 属性
        /// <summary>
        /// 轴的设置
        /// </summary>
        public AxisTypeLimitsVM AxisTypeLimitsVM { get; set; }

        /// <summary>
        /// 传动机构
        /// </summary>
        public TransMechVM TransMechVM { get; set; }

        /// <summary>
        /// 运动参数
        /// </summary>
        public SMLMotionParameterVM MotionParameterVM { get; set; }

        /// <summary>
        /// 在线监控
        /// </summary>
        public OnlineMonitorVM OnlineMonitorVM { get; set; }
        #endregion

        public SMLAxisGeneralVM(IConnectorContext connectorContext)
        {
            _connectorContext = connectorContext;

            _deviceObjProvider = new ConnectorEditorObjectProvider(_connectorContext.GetDevice(false).MetaObject.ProjectHandle, _connectorContext.GetDevice(false).MetaObject.ObjectGuid, _connectorContext.GetConnectorEditorFrame());

            _transMechConfig = new TransMechConfig(_deviceObjProvider, null);
            // Loaded before the axis config is built on top of it; Reload loads it again later.
            _transMechConfig.LoadConfiguration();
            _transMechConfig.OnTransMechChanged += OnTransMechChanged;

            _motionParameterConfig = new SMLMotionParameterConfig(_deviceObjProvider, null);

            _axisGeneralConfig = new SMLAxisGeneralSettingConfig(_connectorContext, _deviceObjProvider, null, _transMechConfig, _motionParameterConfig);

            MotionParameterVM = new SMLMotionParameterVM(_motionParameterConfig);

            // The limits view model is a DMLAxisTypeLimitsVM held through its base type.
            AxisTypeLimitsVM = new DMLAxisTypeLimitsVM(_axisGeneralConfig, _transMechConfig);

            TransMechVM = new TransMechVM(_transMechConfig);
            TransMechVM.OnBtnServoGearRatioHandler += OnBtnServoGearRatioClick;

            OnlineMonitorVM = new OnlineMonitorVM(_connectorContext.GetDevice(false));
        }

        /// <summary>
        /// Runs the one-argument constructor first, then replaces the transmission view model when
        /// IsUserUnit reports a squared user unit.
        /// </summary>
        public SMLAxisGeneralVM(IConnectorContext connectorContext, bool homingUnitIsUserUnit) : this(connectorContext)
        {
            if (IsUserUnit())
            {
                // The handler is detached from the discarded view model before the new one is
                // created and wired up, so the dialog stays attached to a single instance.
                TransMechVM.OnBtnServoGearRatioHandler -= OnBtnServoGearRatioClick;

                TransMechVM = new TransMechHomingUserUnitVM(_transMechConfig);
                TransMechVM.OnBtnServoGearRatioHandler += OnBtnServoGearRatioClick;
            }
        }

        internal virtual void Reload(object sender, ParameterChangedEventArgs e)
        {
            // Without a primary project nothing is loaded, and the gear ratio config is left
            // untouched.
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;
            }

            _axisGeneralConfig.LoadConfiguration();
            _transMechConfig.LoadConfiguration();

            AxisTypeLimitsVM.Reload(_axisGeneralConfig, _transMechConfig);
            // The virtual mode row is hidden again on every reload.
            AxisTypeLimitsVM.VirtualModeVisibility = Visibility.Collapsed;

            TransMechVM.Reload(_transMechConfig);

            if (_servoGearRatioConfig == null)
            {
                _servoGearRatioConfig = new SMLServoGearRatioConfig(_connectorContext, _deviceObjProvider, null);
            }
            // Runs on every reload, whether the config was just created or already existed.
            _servoGearRatioConfig.LoadConfiguration();
        }

        public virtual void ReleaseDeviceObjectAccess()
        {
            _axisGeneralConfig?.ReleaseDeviceObjectAccess();
        }

        public void OnTransMechChanged(object sender, EventArgs e)
        {
            // Each limit is assigned to itself so its setter runs again after the transmission
            // changed, and only then are the SDOs updated.
            AxisTypeLimitsVM.Negative = AxisTypeLimitsVM.Negative;
            AxisTypeLimitsVM.Positive = AxisTypeLimitsVM.Positive;
            AxisTypeLimitsVM.ModuloValue = AxisTypeLimitsVM.ModuloValue;
            _axisGeneralConfig?.UpdateSDOs();
        }

        /// <summary>
        /// 伺服减速比界面打开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBtnServoGearRatioClick(object sender, EventArgs e)
        {
            // Access held by the axis config is released before the dialog opens and again after
            // it is confirmed.
            _axisGeneralConfig.ReleaseDeviceObjectAccess();

            // Unlike Reload, this path does not reload an existing config.
            if (_servoGearRatioConfig == null)
            {
                _servoGearRatioConfig = new SMLServoGearRatioConfig(_connectorContext, _deviceObjProvider, null);
                _servoGearRatioConfig.LoadConfiguration();
            }

            var window = new ServoGearRatioWindow();
            window.DataContext = new ServoGearRatioVM(window, _servoGearRatioConfig, TransMechVM);

            // The owner is the connector editor frame's control when there is a frame, otherwise
            // the main frame form, so the dialog stays above that window.
            new WindowInteropHelper(window).Owner = _connectorContext != null && _connectorContext.GetConnectorEditorFrame() != null ? _connectorContext.GetConnectorEditorFrame().Control.Handle : SystemInstances.FrameForm.Handle;
            // Only a true dialog result releases access a second time; cancelling skips it.
            if (window.ShowDialog().Value)
            {
                _axisGeneralConfig.ReleaseDeviceObjectAccess();
            }
        }

        private bool IsUserUnit()
        {
            if (_connectorContext != null)
            {
                // The parent device object is read; a missing context or object makes the method
                // return false.
                IDeviceObject deviceObject = _connectorContext.ParentDevObjProvider.GetDeviceObjectToRead(null, true);

                if (deviceObject != null)
                {
                    return UserUnitData.Instance.IsSquaredUserUnit(deviceObject.DeviceIdentification);
                }
            }

            return false;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _transMechConfig.OnTransMechChanged -= OnTransMechChanged;

                TransMechVM.OnBtnServoGearRatioHandler -= OnBtnServoGearRatioClick;

                // Only OnlineMonitorVM is disposed; the other configs and view models are just
                // dereferenced.
                _axisGeneralConfig = null;
                _transMechConfig = null;
                AxisTypeLimitsVM = null;
                TransMechVM = null;
                _motionParameterConfig = null;
                MotionParameterVM = null;

                OnlineMonitorVM?.Dispose();
                OnlineMonitorVM = null;
            }

            // Set even when disposing is false, so a second call returns immediately.
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
