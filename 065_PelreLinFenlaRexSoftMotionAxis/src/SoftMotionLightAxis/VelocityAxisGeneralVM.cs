/*
 * Backs the general settings page of a velocity axis. The constructor builds the transmission,
 * motion-parameter and axis-general configurations over one connector object provider and wraps
 * each in a child view model. Reload pulls stored values back into them, and messenger and event
 * callbacks keep the child view models in step when the encoder type, scaling increments or
 * transmission change. The configuration objects are shared by reference between the child view
 * models, and Dispose detaches the subscriptions and drops them.
 */
namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using ControlLib.Model;
    using ControlLib.ViewModel;
    using PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.Model;
    using PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.Model.VelocityAxis;
    using GalaSoft.MvvmLight.Messaging;
    using Sdk.ConfigurableComponent;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    public class VelocityAxisGeneralVM
    {
        protected ISMLAxisGeneralConfig _axisGeneralConfig;

        protected ITransMechConfig _transMechConfig;

        protected VelPosMotionParameterConfig _velPosMotionParameterConfig;

        /// <summary>
        /// Guid of the device object's parent, looked up once in the constructor and used by
        /// UpdateSoftwareLimitsStatus to check which device the axis sits under.
        /// </summary>
        protected readonly Guid _parentGuid;

        protected readonly IDeviceObjectProvider2 _deviceObjProvider;

        private readonly IConnectorContext _connectorContext;

        private bool _disposed = false;

        public VelocityAxisGeneralVM(IConnectorContext connectorContext, string pageGuid)
        {
            _connectorContext = connectorContext;
            var deviceObject = _connectorContext.GetDevice(false);
            _deviceObjProvider = new ConnectorEditorObjectProvider(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid, connectorContext.GetConnectorEditorFrame());

            // The transmission configuration is loaded and subscribed first because the
            // axis-general configuration and two child view models below take it as input, as the
            // axis-general configuration also does with the motion-parameter configuration.
            _transMechConfig = new SoftDrive.Model.VelPosAxisTransMechConfig(_deviceObjProvider, null);
            _transMechConfig.LoadConfiguration();
            _transMechConfig.OnTransMechChanged += OnTransMechChanged;

            _velPosMotionParameterConfig = new VelPosMotionParameterConfig(_connectorContext, _deviceObjProvider, pageGuid);

            _axisGeneralConfig = new VelocityAxisGeneralSettingConfig(_connectorContext, _deviceObjProvider, null, _transMechConfig, _velPosMotionParameterConfig);
            MotionParameterVM = new VelPosMotionParameterVM(_velPosMotionParameterConfig);
            AxisTypeLimitsVM = new DMLAxisTypeLimitsVM(_axisGeneralConfig, _transMechConfig);
            TransMechVM = new VelPosTransMechVm(_transMechConfig);
            OnlineMonitorVM = new PelreLin.FenlaRex.SoftMotionAxis.ViewModel.OnlineMonitorVM(deviceObject);
            _parentGuid = APEnvironment.ObjectHelper.GetParentGuid(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid);
            // Both registrations share one token, the constant plus this device's object guid; the
            // messenger picks the handler by payload type, so a string carries scaling-increments
            // text and an int an encoder type selection.
            Messenger.Default.Register<string>(this, $"{Constants.MESSENGER_CONFIG_MODIFIED}{deviceObject.MetaObject.ObjectGuid}", OnConfigModified);
            Messenger.Default.Register<int>(this, $"{Constants.MESSENGER_CONFIG_MODIFIED}{deviceObject.MetaObject.ObjectGuid}", OnConfigModified);
        }

        public AxisTypeLimitsVM AxisTypeLimitsVM { get; set; }

        public TransMechBasicVM TransMechVM { get; set; }

        public VelPosMotionParameterVM MotionParameterVM { get; set; }

        public PelreLin.FenlaRex.SoftMotionAxis.ViewModel.OnlineMonitorVM OnlineMonitorVM { get; set; }

        public ITransMechConfig TransMechConfig
        {
            get
            {
                return _transMechConfig;
            }

            set
            {
                _transMechConfig = value;
            }
        }

        public IDeviceObjectProvider2 DeviceObjProvider
        {
            get { return _deviceObjProvider; }
        }

        /// <summary>
        /// Does nothing when no primary project is open. Otherwise configurations are loaded before
        /// the view models reload from them, the virtual mode row is hidden on every reload, and
        /// software limits are checked last, after the limits view model has reloaded.
        /// </summary>
        internal virtual  void Reload(List<IDataProvider> dataProviders = null)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;
            }

            _axisGeneralConfig.LoadConfiguration();
            _transMechConfig.LoadConfiguration();

            MotionParameterVM.Reload();
            AxisTypeLimitsVM.Reload(_axisGeneralConfig, _transMechConfig);
            AxisTypeLimitsVM.VirtualModeVisibility = Visibility.Collapsed;
            TransMechVM.Reload(_transMechConfig);
            if (dataProviders != null)
            {
                // Only the first provider supporting the scaling-increments source is used; with
                // none, the value set by TransMechVM.Reload stays.
                var scalegIncDataProvider = dataProviders.FirstOrDefault(item => item.IsSupported(Constants.DATA_SRC_AXIS_TRANSMECH_SCALINGINCS) > 0);
                if (scalegIncDataProvider != null)
                {
                    var transMechConfig = _transMechConfig as SoftDrive.Model.VelPosAxisTransMechConfig;
                    transMechConfig.UpdateEncoderConnected(_deviceObjProvider);
                    string data = scalegIncDataProvider.GetValue(Constants.DATA_SRC_AXIS_TRANSMECH_SCALINGINCS, null) as string;
                    if (data != null)
                    {
                        uint result;
                        // A numeric value is multiplied by four only when the encoder type
                        // selection is not 8 and an encoder is connected, so "1000" becomes
                        // "4000"; unparsable text or any other encoder case is shown as received.
                        if (uint.TryParse(data, out result) && transMechConfig.EncoderTypeSelection != 8
                            && transMechConfig.EncoderConnected)
                        {
                            TransMechVM.ScalingIncs = (result * 4).ToString();
                        }
                        else
                        {
                            TransMechVM.ScalingIncs = data;
                        }
                    }
                }
            }
           
            UpdateSoftwareLimitsStatus(AxisTypeLimitsVM);
        }

        /// <summary>
        /// Sets the flag only to true, when the parent device matches one of three drive types, and
        /// does nothing if the parent is not found.
        /// </summary>
        virtual internal void UpdateSoftwareLimitsStatus(AxisTypeLimitsVM axisTypeLimitsVM)
        {
            IDeviceObject deviceObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(_parentGuid);
            if(deviceObject == null)
            {
                return;
            }
            if (EditorConfigData.ConfigData.IsMatchedDevice(deviceObject, Constants.DML_C2000_VEL_DRIVE) ||
                EditorConfigData.ConfigData.IsMatchedDevice(deviceObject, Constants.DML_MS300_VEL_DRIVE) ||
                EditorConfigData.ConfigData.IsMatchedDevice(deviceObject, Constants.DML_MH300_VEL_DRIVE))
            {
                axisTypeLimitsVM.SoftwareLimitsDisabled = true;
            }
        }

        public void ReleaseDeviceObjectAccess()
        {
            _axisGeneralConfig.ReleaseDeviceObjectAccess();

            _velPosMotionParameterConfig?.ReleaseDeviceObjectAccess();
        }

        private void OnConfigModified(string value)
        {
            TransMechVM.ScalingIncs = value;
        }

        /// <summary>
        /// Stores the new encoder type when the configuration is the velocity/position type, then
        /// assigns the three scaling-increments properties to themselves so their setters run again
        /// against that type.
        /// </summary>
        private void OnConfigModified(int value)
        {
            var transMechConfig = _transMechConfig as SoftDrive.Model.VelPosAxisTransMechConfig;
            if(transMechConfig != null)
            {
                transMechConfig.EncoderTypeSelection = Convert.ToUInt32(value);
            }
            TransMechVM.ScalingIncs = TransMechVM.ScalingIncs;
            TransMechVM.ScalingIncsTooltip = TransMechVM.ScalingIncsTooltip;
            TransMechVM.ScalingIncsValidRange = TransMechVM.ScalingIncsValidRange;
        }

        /// <summary>
        /// Reassigns the limit and modulo values to themselves so their setters run again with the
        /// changed transmission, then has the axis-general configuration update its SDOs.
        /// </summary>
        public void OnTransMechChanged(object sender, EventArgs e)
        {
            AxisTypeLimitsVM.Negative = AxisTypeLimitsVM.Negative;
            AxisTypeLimitsVM.Positive = AxisTypeLimitsVM.Positive;
            AxisTypeLimitsVM.ModuloValue = AxisTypeLimitsVM.ModuloValue; 
            _axisGeneralConfig?.UpdateSDOs();
        }

        /// <summary>
        /// Runs once; a second call returns at the guard. Managed cleanup unregisters both
        /// messenger handlers, unhooks the transmission event and clears the configuration
        /// references.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }

            if (disposing)
            {
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<string>(this, OnConfigModified);
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<int>(this, OnConfigModified);

                _transMechConfig.OnTransMechChanged -= OnTransMechChanged;
                _transMechConfig = null;
                _velPosMotionParameterConfig = null;
                _axisGeneralConfig = null;

                OnlineMonitorVM?.Dispose();
                OnlineMonitorVM = null;
            }

            this._disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
