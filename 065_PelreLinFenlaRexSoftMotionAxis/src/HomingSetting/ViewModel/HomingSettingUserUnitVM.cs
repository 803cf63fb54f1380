/*
 * Adds three text fields in user units to the homing settings view model: switch homing speed,
 * Z-phase pulse homing speed and homing acceleration. Each field is turned into its pulse value by
 * ConvertToPUUPerSecond, which uses cached copies of the encoder increments, pitch, gear output
 * and motor turns. The cache is filled from the transmission mechanism config at construction and
 * refreshed when an ITransMechConfig message arrives on a channel keyed by the device guid. A
 * refresh recomputes all three pulse values from the stored text and then asks the config to
 * update the drive SDOs, and Dispose unregisters that handler.
 */
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.ControlLib.ViewModel;
using PelreLin.FenlaRex.ControlLib.ViewModel.HomingSetting;
using PelreLin.FenlaRex.ControlLib.WpfDialogs;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.SoftMotionAxis.Modal;
using PelreLin.FenlaRex.SoftMotionAxis.ViewModel;
using PelreLin.FenlaRex.WpfControls.Primitives;
using GalaSoft.MvvmLight.Messaging;
using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PouObject;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows;

namespace PelreLin.FenlaRex.SoftMotionAxis.HomingSetting.ViewModel
{
    public class HomingSettingUserUnitVM : HomingSettingVM
    {
        /// <summary>
        /// Scaling incremental encoder
        /// </summary>
        private int _scalingIncs;

        /// <summary>
        /// mechanism pitch 
        /// </summary>
        private double _scalingUnits;
        /// <summary>
        /// Ratio numerator
        /// </summary>
        private int _gearOutput1;
        /// <summary>
        /// Ratio denominator
        /// </summary>
        private int _motorTurns2;

        /// <summary>
        /// Holds the user-unit text as typed or loaded, so a transmission change can recompute the
        /// pulse values from the same input.
        /// </summary>
        private string _switchHomingSpeedUserUnit;
        private string _zPhasePulseHomingSpeedUUserUnit;
        private string _homingAccelerationUserUnit;
        /// <summary>
        /// Guards against running the unregister step more than once.
        /// </summary>
        private bool _disposed;

        public HomingSettingUserUnitVM(IHomingSettingConfig iHomingSettingConfig, IConnectorContext connectorContext) : base(iHomingSettingConfig, connectorContext)
        {
            
            // If the base class left _transMechConfig null, or no device is found, nothing is
            // registered and the cached ratio values stay 0; InitValue still runs.
            if (_transMechConfig != null)
            {
                // Text that is not a valid int leaves _scalingIncs at 0, because int.TryParse
                // writes 0 on failure.
                int.TryParse(_transMechConfig.ScalingIncs, out _scalingIncs);
                _scalingUnits = _transMechConfig.FloatingScalingUnits;
                _gearOutput1 = _transMechConfig.GearOutput1;
                _motorTurns2 = _transMechConfig.MotorTurns2;

                IDeviceObject deviceObject = connectorContext.GetDevice(false);
                if (deviceObject != null)
                {
                    Guid deviceObjectGuid = deviceObject.MetaObject.ObjectGuid;
                    // The token is a fixed prefix plus the device guid, so only updates for this
                    // device reach this instance.
                    Messenger.Default.Register<ITransMechConfig>(this, "UpdateHomingSettingParams" + deviceObjectGuid.ToString(), UpdateHomingSettingParams);
                }
            }
            InitValue();
        }

        /// <summary>
        /// Init value
        /// </summary>
        protected override void InitValue()
        {
            base.InitValue();
            // The model is cast directly, so it must implement IHomingSettingConfigUserUnit; its
            // three stored values become the initial text of the fields.
            _switchHomingSpeedUserUnit = ((IHomingSettingConfigUserUnit)HomingSettingModel).SwitchHomingSpeedUserUnit.ToString();
            _zPhasePulseHomingSpeedUUserUnit = ((IHomingSettingConfigUserUnit)HomingSettingModel).ZPhasePulseHomingSpeedUserUnit.ToString();
            _homingAccelerationUserUnit = ((IHomingSettingConfigUserUnit)HomingSettingModel).HomingAccelerationUserUnit.ToString();
        }

        /// <summary>
        /// Update Homing Zero setting related to SDO inside, to align with the value from ratio setting tab <br/> 
        /// all the parameters are collected from transMechConfig.
        /// </summary>
        /// <param name="transMechConfig"></param>
        private void UpdateHomingSettingParams(ITransMechConfig transMechConfig)
        {
            // The cache is refreshed before the conversions because ConvertToPUUPerSecond reads
            // these fields.
            int.TryParse(transMechConfig.ScalingIncs, out _scalingIncs);
            _scalingUnits = transMechConfig.FloatingScalingUnits;
            _gearOutput1 = transMechConfig.GearOutput1;
            _motorTurns2 = transMechConfig.MotorTurns2;

            // Recomputes from the stored user-unit strings, not from model values; UpdateDriveSDOs
            // is called only after all three pulse properties have been assigned.
            SwitchHomingSpeed = ConvertToPUUPerSecond(_switchHomingSpeedUserUnit);
            ZPhasePulseHomingSpeed = ConvertToPUUPerSecond(_zPhasePulseHomingSpeedUUserUnit);
            HomingAcceleration = ConvertToPUUPerSecond(_homingAccelerationUserUnit);

            _homingSettingConfig.UpdateDriveSDOs();
        }

        public string SwitchHomingSpeedUserUnit
        {
            get { return _switchHomingSpeedUserUnit; }
            set
            {
                // The text is stored even when it is empty or not a number; empty text stops here,
                // with no messages sent and no model change.
                Set(ref _switchHomingSpeedUserUnit, value);
                if (!string.IsNullOrEmpty(value))
                {
                    // if the txtbox value changes, must refresh drive SDO syncing status
                    Messenger.Default.Send(Constants.MESSENGER_SYNCING_WITH_SDOS, Constants.MESSENGER_SYNCING_WITH_SDOS + _connectorContext.GetDevice(false).MetaObject.ObjectGuid.ToString());
                    IHomingSettingConfigUserUnit homingSettingConfig = HomingSettingModel as IHomingSettingConfigUserUnit;
                    // Text that is not a valid uint (for example '-5' or '1.5') leaves the model
                    // unchanged but still sends the completion message and is still passed to the
                    // conversion.
                    if (uint.TryParse(value, out uint result))
                    {
                        // When the model already holds the parsed value, such as typing 100 over a
                        // stored 100, only the completion message is sent and SwitchHomingSpeed is
                        // not recomputed.
                        if (homingSettingConfig.SwitchHomingSpeedUserUnit.Equals(result))
                        {
                            Messenger.Default.Send(Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS, Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS + _connectorContext.GetDevice(false).MetaObject.ObjectGuid.ToString());
                            return;
                        }
                        homingSettingConfig.SwitchHomingSpeedUserUnit = result;
                    }
                    // On every path with non-empty text, one syncing message is followed by
                    // exactly one completion message.
                    Messenger.Default.Send(Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS, Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS + _connectorContext.GetDevice(false).MetaObject.ObjectGuid.ToString());

                    SwitchHomingSpeed = ConvertToPUUPerSecond(value);
                }
            }
        }

        public string ZPhasePulseHomingSpeedUserUnit
        {
            get { return _zPhasePulseHomingSpeedUUserUnit; }
            set
            {
                // Follows the same sequence as SwitchHomingSpeedUserUnit, updating the Z-phase
                // model value and ZPhasePulseHomingSpeed.
                Set(ref _zPhasePulseHomingSpeedUUserUnit, value);
                if (!string.IsNullOrEmpty(value))
                {
                    IHomingSettingConfigUserUnit homingSettingConfig = HomingSettingModel as IHomingSettingConfigUserUnit;
                    // if the txtbox value changes, must refresh drive SDO syncing status
                    Messenger.Default.Send(Constants.MESSENGER_SYNCING_WITH_SDOS, Constants.MESSENGER_SYNCING_WITH_SDOS + _connectorContext.GetDevice(false).MetaObject.ObjectGuid.ToString());
                    if (uint.TryParse(value, out uint result))
                    {
                        if (homingSettingConfig.ZPhasePulseHomingSpeedUserUnit.Equals(result))
                        {
                            Messenger.Default.Send(Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS, Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS + _connectorContext.GetDevice(false).MetaObject.ObjectGuid.ToString());
                            return;
                        }
                        homingSettingConfig.ZPhasePulseHomingSpeedUserUnit = result;
                    }

                    Messenger.Default.Send(Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS, Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS + _connectorContext.GetDevice(false).MetaObject.ObjectGuid.ToString());
                    ZPhasePulseHomingSpeed = ConvertToPUUPerSecond(value);
                }
            }
        }

        public string HomingAccelerationUserUnit
        {
            get { return _homingAccelerationUserUnit; }
            set
            {
                // Follows the same sequence as SwitchHomingSpeedUserUnit, updating the
                // acceleration model value and HomingAcceleration.
                Set(ref _homingAccelerationUserUnit, value);

                if (!string.IsNullOrEmpty(value))
                {
                    IHomingSettingConfigUserUnit homingSettingConfig = HomingSettingModel as IHomingSettingConfigUserUnit;
                    // if the txtbox value changes, must refresh drive SDO syncing status
                    Messenger.Default.Send(Constants.MESSENGER_SYNCING_WITH_SDOS, Constants.MESSENGER_SYNCING_WITH_SDOS + _connectorContext.GetDevice(false).MetaObject.ObjectGuid.ToString());
                    if (uint.TryParse(value, out uint result))
                    {
                        if (homingSettingConfig.HomingAccelerationUserUnit.Equals(result))
                        {
                            Messenger.Default.Send(Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS, Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS + _connectorContext.GetDevice(false).MetaObject.ObjectGuid.ToString());
                            return;
                        }
                        homingSettingConfig.HomingAccelerationUserUnit = result;
                    }

                    Messenger.Default.Send(Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS, Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS + _connectorContext.GetDevice(false).MetaObject.ObjectGuid.ToString());
                    HomingAcceleration = ConvertToPUUPerSecond(value);
                }
            }
        }

        /// <summary>
        /// Convert value from other unit to pulseUnit/s
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        private string ConvertToPUUPerSecond(string strValue)
        {
            uint result;
            try
            {
                // The cached values are passed as strings through ToString(), which for the double
                // pitch follows the current culture's decimal separator.
                result = Utility.ConvertToPUUPerSecond(strValue, _scalingIncs.ToString(), _scalingUnits.ToString(), _gearOutput1.ToString(), _motorTurns2.ToString());
                return result.ToString();
            }
            catch (OverflowException)
            {
                // An overflow is clamped to uint.MaxValue (4294967295) and returned as text; other
                // exceptions reach the calling setter.
                result = uint.MaxValue;
                return result.ToString();
            }
        }

        /// <summary>
        /// The guard lets the unregister and the release of the config run once, while base.Dispose
        /// is called on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    Messenger.Default.Unregister<ITransMechConfig>(this, UpdateHomingSettingParams);
                    _transMechConfig = null;
                }
                _disposed = true;
            }
            base.Dispose(disposing);
        }
    }
}
