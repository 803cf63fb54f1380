/*
 * Binds a homing-mode choice and two unsigned numeric settings, the torque detection level and the
 * level reached timer, to the homing settings model held by the base class. The text setters parse
 * the input, check it against limits read live from the model, and write the model only when the
 * value differs. Each attempt sends a "syncing" message and then a "complete sync" message,
 * tokened with the device object's GUID. Methods marked PropertyValidate return the error text for
 * the same inputs. InitValue loads model values through the setters, and the mode assistant dialog
 * also routes its choice through SelectedHomingMode.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.SoftMotionAxis.ConfigData;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Globalization;
using System.Windows.Interop;
namespace PelreLin.FenlaRex.SoftMotionAxis.HomingSetting.ViewModel
{
    /// <summary>
    /// HomingSettingModel, _connectorContext and HomingModeType used below come from the generic
    /// base, here closed over ExHomingMode.
    /// </summary>
    public class ExHomingSettingVM : HomingSettingBaseVM<ExHomingMode>
    {
        #region Members
        /// <summary>
        /// Null means no mode is selected; IsTorqueDetectiongEnable then falls back to the model's
        /// own mode.
        /// </summary>
        private ExHomingMode? _selectHomingMode;

        /// <summary>
        /// Holds the text as typed, so it can keep invalid input that never reached the model.
        /// </summary>
        private string _torqueDetectionLevel;

        private string _torqueDetectionLevelUnit;

        private string _levelReachedTimer;

        private string _levelReachedTimerUnit;
        #endregion
        #region Constructor
        public ExHomingSettingVM(IExHomingSettingConfig iHomingSettingConfig,
                            IConnectorContext connectorContext) :
                            base(iHomingSettingConfig,
                                connectorContext)
        {
            // The device identification is read once, so the two unit strings stay fixed after
            // construction unless their setters are called.
            var deviceIdentification = _connectorContext.ParentDevObjProvider.GetDeviceObjectToRead().DeviceIdentification;
            // init unit of torque detection level
            _torqueDetectionLevelUnit = ControlLib.Utility.Utility.FormatUnit(UserUnitData.Instance.GetUserUnit(deviceIdentification,
                                              Constants.TORQUE_DETECTION_LEVEL_INDEX,
                                              Constants.TORQUE_DETECTION_LEVEL_SUBINDEX));
            // init unit of level reached timer
            _levelReachedTimerUnit = ControlLib.Utility.Utility.FormatUnit(UserUnitData.Instance.GetUserUnit(deviceIdentification,
                                              Constants.LEVEL_REACHED_TIMER_INDEX,
                                              Constants.LEVEL_REACHED_TIMER_SUBINDEX));
        }
        #endregion
        #region Override functions
        protected override void InitValue()
        {
            // Base initialisation runs first; the lines below then read the model into the bound
            // properties.
            base.InitValue();
            // HomingSettingModel must implement IExHomingSettingConfig, otherwise the as-cast
            // yields null and the reads below throw.
            var extHomingInter = HomingSettingModel as IExHomingSettingConfig;
            // A stored mode of 0 is shown as no selection, and the null value makes the setter
            // return before any message is sent.
            SelectedHomingMode = (extHomingInter.HomingMode == 0) ? null : (ExHomingMode?)HomingSettingModel.HomingMode;
            // Assigning through the property runs its setter, which finds the value equal to the
            // model's and sends syncing then complete without writing; a null model value becomes
            // empty text, which sends nothing.
            TorqueDetectionLevel = extHomingInter.TorqueDetectionLevel == null ? string.Empty : extHomingInter.TorqueDetectionLevel.ToString();
            LevelReachedTimer = extHomingInter.LevelReachedTimer == null ? string.Empty : extHomingInter.LevelReachedTimer.ToString();
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets the SelectedHomingMode.
        /// </summary>
        public ExHomingMode? SelectedHomingMode
        {
            get
            {
                return _selectHomingMode;
            }

            set
            {
                try
                {
                    // The field and PropertyChanged are updated before the null check, so clearing
                    // the selection refreshes the view but leaves the model and messengers
                    // untouched.
                    Set(ref _selectHomingMode, value);
                    if (value == null)
                        return;

                    // The token is the constant plus the device GUID, so only recipients
                    // registered for this device's token receive the message.
                    Messenger.Default.Send(Constants.MESSENGER_SYNCING_WITH_SDOS,
                        Constants.MESSENGER_SYNCING_WITH_SDOS + _connectorContext.GetDevice(false).MetaObject.ObjectGuid);

                    // An unchanged mode still closes the sync that was just opened, without
                    // writing the model.
                    if (HomingSettingModel.HomingMode.Equals(value))
                    {
                        Messenger.Default.Send(Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS,
                        Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS + _connectorContext.GetDevice(false).MetaObject.ObjectGuid);
                        return;
                    }

                    HomingSettingModel.HomingMode = value.Value;
                    Messenger.Default.Send(Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS,
                        Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS + _connectorContext.GetDevice(false).MetaObject.ObjectGuid);
                }
                finally
                {
                    // Runs on every path, including the early returns and any exception, because
                    // the enable state depends on the selected mode.
                    RaisePropertyChanged("IsTorqueDetectiongEnable");
                }
            }
        }

        /// <summary>
        /// Gets or sets the TorqueDetectionLevel.
        /// </summary>
        public string TorqueDetectionLevel
        {
            get
            {
                return _torqueDetectionLevel;
            }

            set
            {
                // Stored even when invalid so the view keeps showing it; empty text sends no
                // messages and changes nothing.
                Set(ref _torqueDetectionLevel, value);
                if (string.IsNullOrEmpty(value))
                    return;

                Messenger.Default.Send(Constants.MESSENGER_SYNCING_WITH_SDOS,
                    Constants.MESSENGER_SYNCING_WITH_SDOS + _connectorContext.GetDevice(false).MetaObject.ObjectGuid);

                var extHomingInter = HomingSettingModel as IExHomingSettingConfig;

                uint newValue;
                // Text that is not a uint, such as "-1", "abc" or "4294967296", or a number outside
                // the limits leaves the model unchanged, but the sync is still completed below.
                if (uint.TryParse(value, out newValue) &&
                    newValue >= MinTorqueDetectionLevel && newValue <= MaxTorqueDetectionLevel)
                {
                    // Skips the model write when the parsed number already matches the stored
                    // value.
                    if (extHomingInter.TorqueDetectionLevel.Equals(newValue))
                    {
                        Messenger.Default.Send(Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS,
                        Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS + _connectorContext.GetDevice(false).MetaObject.ObjectGuid);
                        return;
                    }
                    extHomingInter.TorqueDetectionLevel = newValue;
                }

                Messenger.Default.Send(Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS,
                    Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS + _connectorContext.GetDevice(false).MetaObject.ObjectGuid);
            }
        }

        [PropertyValidate("TorqueDetectionLevel")]
        public string ValidateTorqueDetectionLevel(string newValue)
        {
            // Returning string.Empty means valid. With limits 10 and 100, "" gives the not-empty
            // message, while "abc", "-1" and "5" all give the same range message.
            if (string.IsNullOrEmpty(newValue))
            {
                return ControlLib.Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            uint value;
            if (!uint.TryParse(newValue, out value))
            {
                return string.Format(CultureInfo.CurrentUICulture, Resources.TOOLTIP_VALID_RANGE,
                    MinTorqueDetectionLevel, MaxTorqueDetectionLevel);
            }

            if (value < MinTorqueDetectionLevel || value > MaxTorqueDetectionLevel)
            {
                return string.Format(CultureInfo.CurrentUICulture, Resources.TOOLTIP_VALID_RANGE,
                    MinTorqueDetectionLevel, MaxTorqueDetectionLevel);
            }

            return string.Empty;
        }

        /// <summary>
        /// Read from the model on every get, so the range used by setter, validator and tooltip
        /// follows the current model.
        /// </summary>
        public uint MinTorqueDetectionLevel
        {
            get
            {
                return (HomingSettingModel as IExHomingSettingConfig).MinTorqueDetectionLevel;
            }
        }

        public uint MaxTorqueDetectionLevel
        {
            get
            {
                return (HomingSettingModel as IExHomingSettingConfig).MaxTorqueDetectionLevel;
            }
        }

        /// <summary>
        /// Gets or sets the TorqueDetectionLevelUnit.
        /// </summary>
        public string TorqueDetectionLevelUnit
        {
            get
            {
                return _torqueDetectionLevelUnit;
            }

            set
            {
                Set(ref _torqueDetectionLevelUnit, value);
            }
        }

        public string TorqueDetectionLevelTooltip
        {
            get
            {
                // Uses the same format and limits as the validator messages, so the hint matches
                // the error shown.
                return string.Format(CultureInfo.CurrentUICulture, Resources.TOOLTIP_VALID_RANGE, MinTorqueDetectionLevel, MaxTorqueDetectionLevel);
            }
        }

        /// <summary>
        /// Gets or sets the LevelReachedTimer.
        /// </summary>
        public string LevelReachedTimer
        {
            get
            {
                return _levelReachedTimer;
            }

            set
            {
                Set(ref _levelReachedTimer, value);
                // Same rules as TorqueDetectionLevel: empty text sends nothing, and unparsable or
                // out-of-range text completes the sync without writing the model.
                if (string.IsNullOrEmpty(value))
                    return;

                Messenger.Default.Send(Constants.MESSENGER_SYNCING_WITH_SDOS,
                    Constants.MESSENGER_SYNCING_WITH_SDOS + _connectorContext.GetDevice(false).MetaObject.ObjectGuid);
                // As with TorqueDetectionLevel, the model must implement IExHomingSettingConfig
                // for this cast.
                var extHomingInter = HomingSettingModel as IExHomingSettingConfig;
                uint newValue;
                if (uint.TryParse(value, out newValue) &&
                    newValue >= MinLevelReachedTimer && newValue <= MaxLevelReachedTimer)
                {
                    // An unchanged timer value completes the sync without writing the model.
                    if (extHomingInter.LevelReachedTimer.Equals(newValue))
                    {
                        Messenger.Default.Send(Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS,
                        Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS + _connectorContext.GetDevice(false).MetaObject.ObjectGuid);
                        return;
                    }
                    extHomingInter.LevelReachedTimer = newValue;
                }

                Messenger.Default.Send(Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS,
                    Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS + _connectorContext.GetDevice(false).MetaObject.ObjectGuid);
            }
        }

        [PropertyValidate("LevelReachedTimer")]
        public string ValidateLevelReachedTimer(string newValue)
        {
            // Mirrors ValidateTorqueDetectionLevel with the timer limits; for example, with limits
            // 0 and 500, "600" gives the range message.
            if (string.IsNullOrEmpty(newValue))
            {
                return ControlLib.Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            uint value;
            if (!uint.TryParse(newValue, out value))
            {
                return string.Format(CultureInfo.CurrentUICulture, Resources.TOOLTIP_VALID_RANGE,
                    MinLevelReachedTimer, MaxLevelReachedTimer);
            }

            if (value < MinLevelReachedTimer || value > MaxLevelReachedTimer)
            {
                return string.Format(CultureInfo.CurrentUICulture, Resources.TOOLTIP_VALID_RANGE,
                    MinLevelReachedTimer, MaxLevelReachedTimer);
            }

            return string.Empty;
        }

        public uint MinLevelReachedTimer
        {
            get
            {
                // Not cached, so a change in the model's limits shows up on the next validation.
                return (HomingSettingModel as IExHomingSettingConfig).MinLevelReachedTimer;
            }
        }

        public uint MaxLevelReachedTimer
        {
            get
            {
                return (HomingSettingModel as IExHomingSettingConfig).MaxLevelReachedTimer;
            }
        }

        /// <summary>
        /// Gets or sets the LevelReachedTimerUnit.
        /// </summary>
        public string LevelReachedTimerUnit
        {
            get
            {
                return _levelReachedTimerUnit;
            }

            set
            {
                Set(ref _levelReachedTimerUnit, value);
            }
        }

        public string LevelReachedTimerTooltip
        {
            get
            {
                // Raised by no setter here, so a binding reads it when the view first asks for it.
                return string.Format(CultureInfo.CurrentUICulture, Resources.TOOLTIP_VALID_RANGE, MinLevelReachedTimer, MaxLevelReachedTimer);
            }
        }

        public bool IsTorqueDetectiongEnable
        {
            get
            {
                // With no selection, the model's stored mode is used, so the flag still reflects
                // the device configuration after the selection is cleared.
                var homingMode = SelectedHomingMode;
                if (homingMode == null)
                {
                    homingMode = HomingSettingModel.HomingMode;
                }
                // The mode is passed to the helper as its integer value.
                return Utility.IsTorqueDetectiongEnable((int)homingMode.Value);
            }
        }
        #endregion
        #region Commands
        /// <summary>
        /// Gets the ModeAssistantClickCommand.
        /// </summary>
        public RelayCommand ModeAssistantClickCommand
        {
            get
            {
                // A new command is built on every get; the false argument is MvvmLight's
                // keepTargetAlive, so the handler is held weakly.
                return new RelayCommand(OnButtonModeAssistantClick, false);
            }
        }
        #endregion
        #region Private functions
        private void OnButtonModeAssistantClick()
        {
            // The assistant receives true and the base's HomingModeType and reports the user's
            // pick in its own SelectedHomingMode.
            var homingModeAssistantVM = new HomingModeAssistantVM(true, HomingModeType);
            var homingModeAssistantDialog = new ModeAssistantDialog()
            {
                DataContext = homingModeAssistantVM
            };
            // Setting the Win32 owner to the main frame handle keeps the modal dialog in front of
            // that window.
            new WindowInteropHelper(homingModeAssistantDialog).Owner = PELTELOR.ElreVia.Core.SystemInstances.FrameForm.Handle;
            // ShowDialog returns a nullable bool, and only a true result applies the choice.
            if (homingModeAssistantDialog.ShowDialog().Value)
            {
                // Assigning through the property runs the full setter, so the model write, both
                // sync messages and the enable-state notification all happen.
                SelectedHomingMode = (ExHomingMode)homingModeAssistantVM.SelectedHomingMode;
            }
        }
        #endregion
    }
}
