/*
 * Exposes a motion axis's homing speeds and acceleration as bindable text, and writes valid user
 * input back to the injected homing configuration model. When the connector context yields a
 * device, the constructor loads the transmission-mechanism configuration, subscribes to that
 * device's config-modified message and looks up the homing mode type. Reload runs InitValue, which
 * refreshes both configurations and pushes the model values through the property setters. Each
 * setter parses non-empty input into the model between a pair of per-device syncing messages. The
 * unit and tooltip getters depend on the motor type held by the transmission configuration, and
 * Dispose removes the subscription.
 */
using System;
using System.Globalization;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Commands;
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.InputAssistant;
using PelreLin.FenlaRex.SoftMotionAxis.ConfigData;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.SoftMotionAxis;
using PelreLin.FenlaRex.SoftMotionAxis.Model;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Windows;

namespace PelreLin.FenlaRex.SoftMotionAxis.HomingSetting.ViewModel
{
    /// <summary>
    /// THomingMode is only passed through to the homing configuration interface; this class never
    /// inspects it.
    /// </summary>
    public class HomingSettingBaseVM<THomingMode> : ValidatableViewModelBase, IDisposable

    {
        /// <summary>
        /// Assigned once in the constructor and returned by HomingSettingModel; it is used without
        /// a null check, so a model must be supplied.
        /// </summary>
        protected readonly IHomingSettingBaseConfig<THomingMode> _homingSettingConfig;
        /// <summary>
        /// Set only when a device is found; the unit and tooltip getters read MotorType from it
        /// directly and expect it to be present.
        /// </summary>
        protected ITransMechConfig _transMechConfig;
        protected IConnectorContext _connectorContext;
        /// <summary>
        /// These hold the raw text from the view, which may not be a valid number; the model
        /// changes only when parsing succeeds.
        /// </summary>
        private string _switchHomingSpeed, _zPhasePulseHomingSpeed, _homingAcceleration;
        public string HomingModeType { get; private set; }

        public HomingSettingBaseVM(IHomingSettingBaseConfig<THomingMode> iHomingSettingConfig, IConnectorContext connectorContext)
        {
            _homingSettingConfig = iHomingSettingConfig;
            _connectorContext = connectorContext;

            if (connectorContext != null)
            {
                IDeviceObject deviceObject = connectorContext.GetDevice();
                // HomingModeType stays null when no connector context or no device is given.
                if (deviceObject != null)
                {
                    ConnectorEditorObjectProvider devObjProvider = new ConnectorEditorObjectProvider(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid, connectorContext.GetConnectorEditorFrame());
                    // The provider built above addresses this device in its project through the
                    // editor frame; the second constructor argument is null.
                    _transMechConfig = new Model.TransMechConfig(devObjProvider, null);
                    _transMechConfig?.LoadConfiguration();

                    // Adding the device GUID to the token means only config changes for this
                    // device reach UpdateHomingUnit.
                    Messenger.Default.Register<SMMotorType>(this, Constants.MESSENGER_CONFIG_MODIFIED + deviceObject.MetaObject.ObjectGuid.ToString(),
                   UpdateHomingUnit);

                    HomingModeType = HomingModeTypeData.Instance.GetHomingModeType(deviceObject.DeviceIdentification);
                }
            }
        }

        /// <summary>
        /// The motor type carried by the message is ignored; the configuration is reloaded, and the
        /// four unit and tooltip properties are raised so bindings re-query them against the new
        /// motor type.
        /// </summary>
        private void UpdateHomingUnit(SMMotorType value)
        {
            _transMechConfig?.LoadConfiguration();

            RaisePropertyChanged("SwitchHomingSpeedUnit");
            RaisePropertyChanged("ZPhasePulseHomingSpeedUnit");
            RaisePropertyChanged("TooltipHomingAccelation");
            RaisePropertyChanged("HomingAccelerationUnit");
        }

        /// <summary>
        /// Re-Load configuration data
        /// </summary>
        public void Reload()
        {
            InitValue();
        }

        /// <summary>
        /// Initialize value
        /// </summary>
        protected virtual void InitValue()
        {
            // Both configurations must be reloaded before the values are copied, or the fields
            // would show stale data.
            HomingSettingModel.LoadConfiguration();
            _transMechConfig?.LoadConfiguration();

            // A null model value becomes an empty string, which the setter skips without
            // messaging. For example, a stored 500 becomes "500". The setter parses it, finds it
            // equal to the model value and returns early, so initialisation does not write back.
            SwitchHomingSpeed = !HomingSettingModel.SwitchHomingSpeed.HasValue ? string.Empty : HomingSettingModel.SwitchHomingSpeed.ToString();
            ZPhasePulseHomingSpeed = !HomingSettingModel.ZPhasePulseHomingSpeed.HasValue ? string.Empty : HomingSettingModel.ZPhasePulseHomingSpeed.ToString();
            HomingAcceleration = !HomingSettingModel.HomingAcceleration.HasValue ? string.Empty : HomingSettingModel.HomingAcceleration.ToString();
        }

        #region Property
        /// <summary>
        /// Model data
        /// </summary>
        public IHomingSettingBaseConfig<THomingMode> HomingSettingModel
        {
            get { return _homingSettingConfig; }
        }
        /// <summary>
        /// Switch homing speed
        /// </summary>
        public virtual string SwitchHomingSpeed
        {
            get { return _switchHomingSpeed; }
            set
            {
                // The text is stored and announced before validation, so invalid input still
                // appears in the view.
                Set(ref _switchHomingSpeed, value, false, "SwitchHomingSpeed");
                if (!string.IsNullOrEmpty(value))
                {
                    // Every later path sends the matching complete message, so listeners keyed by
                    // this device's GUID always see the pair closed.
                    Messenger.Default.Send(Constants.MESSENGER_SYNCING_WITH_SDOS, Constants.MESSENGER_SYNCING_WITH_SDOS + this._connectorContext.GetDevice().MetaObject.ObjectGuid.ToString());
                    uint paraVal;
                    // Input such as "-5", "1.5", "abc" or "4294967296" fails to parse as uint and
                    // leaves the model unchanged.
                    if (uint.TryParse(value, out paraVal))
                    {
                        // If the model value is null, Equals returns false, so the parsed value is
                        // written.
                        if (HomingSettingModel.SwitchHomingSpeed.Equals(paraVal))
                        {
                            Messenger.Default.Send(Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS, Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS + this._connectorContext.GetDevice().MetaObject.ObjectGuid.ToString());
                            return;
                        }

                        HomingSettingModel.SwitchHomingSpeed = paraVal;
                    }
                    Messenger.Default.Send(Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS, Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS + this._connectorContext.GetDevice().MetaObject.ObjectGuid.ToString());
                }
            }
        }
        public string SwitchHomingSpeedUnit
        {
            get
            {
                // The unit is looked up from the device identification, this parameter's object
                // index and subindex, and the current motor type, then formatted for display.
                return UserUnitData.Instance.GetUserUnit(_connectorContext.ParentDevObjProvider.GetDeviceObjectToRead().DeviceIdentification, Constants.SWITCH_HOMING_SPEED_INDEX, Constants.SWITCH_HOMING_SPEED_SUBINDEX, _transMechConfig.MotorType).FormatUnit();
            }
        }

        /// <summary>
        /// ZPhasePulse homing speed
        /// </summary>
        public virtual string ZPhasePulseHomingSpeed
        {
            get { return _zPhasePulseHomingSpeed; }
            set
            {
                Set(ref _zPhasePulseHomingSpeed, value, false, "ZPhasePulseHomingSpeed");

                if (!string.IsNullOrEmpty(value))
                {
                    // This setter follows the same message pairing and parse rules as
                    // SwitchHomingSpeed, applied to the Z-phase pulse speed.
                    Messenger.Default.Send(Constants.MESSENGER_SYNCING_WITH_SDOS, Constants.MESSENGER_SYNCING_WITH_SDOS + this._connectorContext.GetDevice().MetaObject.ObjectGuid.ToString());
                    uint paraVal;
                    if (uint.TryParse(value, out paraVal))
                    {
                        if (HomingSettingModel.ZPhasePulseHomingSpeed.Equals(paraVal))
                        {
                            Messenger.Default.Send(Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS, Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS + this._connectorContext.GetDevice().MetaObject.ObjectGuid.ToString());
                            return;
                        }
                        HomingSettingModel.ZPhasePulseHomingSpeed = paraVal;
                    }
                    Messenger.Default.Send(Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS, Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS + this._connectorContext.GetDevice().MetaObject.ObjectGuid.ToString());
                }
            }
        }
        public string ZPhasePulseHomingSpeedUnit
        {
            get
            {
                return UserUnitData.Instance.GetUserUnit(_connectorContext.ParentDevObjProvider.GetDeviceObjectToRead().DeviceIdentification, Constants.Z_PHASE_PULSE_HOMING_SPEED_INDEX, Constants.Z_PHASE_PULSE_HOMING_SPEED_SUBINDEX, _transMechConfig.MotorType).FormatUnit();
            }
        }

        /// <summary>
        /// Homing acceleration
        /// </summary>
        public virtual string HomingAcceleration
        {
            get { return _homingAcceleration; }
            set
            {
                Set(ref _homingAcceleration, value, false, "HomingAcceleration");

                if (!string.IsNullOrEmpty(value))
                {
                    // This setter follows the same message pairing and parse rules, applied to the
                    // homing acceleration.
                    Messenger.Default.Send(Constants.MESSENGER_SYNCING_WITH_SDOS, Constants.MESSENGER_SYNCING_WITH_SDOS + this._connectorContext.GetDevice().MetaObject.ObjectGuid.ToString());
                    uint paraVal;
                    if (uint.TryParse(value, out paraVal))
                    {
                        if (HomingSettingModel.HomingAcceleration.Equals(paraVal))
                        {
                            Messenger.Default.Send(Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS, Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS + this._connectorContext.GetDevice().MetaObject.ObjectGuid.ToString());
                            return;
                        }

                        HomingSettingModel.HomingAcceleration = paraVal;
                    }
                    Messenger.Default.Send(Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS, Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS + this._connectorContext.GetDevice().MetaObject.ObjectGuid.ToString());
                }
            }
        }
        public string TooltipHomingAccelation
        {
            get
            {
                // Only DeltaSPM gets the standard acceleration tooltip; every other motor type
                // gets the linear wording.
                if (_transMechConfig.MotorType != SMMotorType.DeltaSPM) return Resources.TOOLTIP_HOMING_ACCELERATION_LINEAR; // Return linear tooltip
                return Resources.TOOLTIP_HOMING_ACCELERATION;
            }
        }
        public string HomingAccelerationUnit
        {
            get
            {
                return UserUnitData.Instance.GetUserUnit(_connectorContext.ParentDevObjProvider.GetDeviceObjectToRead().DeviceIdentification, Constants.HOMING_ACCELERATION_INDEX, Constants.HOMING_ACCELERATION_SUBINDEX, _transMechConfig.MotorType).FormatUnit();
            }
        }

        /// <summary>
        /// IsOnline is a plain notifying flag; nothing in this class reads it.
        /// </summary>
        bool _isOnline;
        public bool IsOnline
        {
            get { return _isOnline; }
            set { Set(ref _isOnline, value, false, "IsOnline"); }
        }
        #endregion
        /// <summary>
        /// This exposes the shared culture so bindings can format numbers consistently.
        /// </summary>
        public CultureInfo CultureInfo { get { return Utility.GetCultureInfo; } }


        #region IDisposable Support
        private bool _disposed = false;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing.
            if (_disposed == false)
            {
                if (disposing)
                {
                    // Unregistering stops config-modified messages from reaching a disposed
                    // instance.
                    Messenger.Default.Unregister<SMMotorType>(this, UpdateHomingUnit);
                    // After these references are cleared, the unit getters and any setter given
                    // non-empty text can no longer be used.
                    _transMechConfig = null;
                    _connectorContext = null;
                }
                _disposed = true;
            }
        }
        #endregion
    }
}
