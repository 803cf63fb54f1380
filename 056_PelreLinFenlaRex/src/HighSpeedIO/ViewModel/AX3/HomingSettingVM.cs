/*
 * Holds editable copies of a homing config's switch speed, Z-phase pulse speed, acceleration and
 * mode, and writes each non-null change straight back to that config. The speeds and acceleration
 * are nullable, so an emptied field can be held and flagged by its PropertyValidate method without
 * overwriting the stored value. InitValue, called by the constructor and by Reload, copies the
 * config values in through the same setters. ModeAssistantClickCommand opens a dialog that can
 * also set the mode.
 */
using System.Globalization;
using System.Windows.Interop;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.HighSpeedIO.Model;
using GalaSoft.MvvmLight.CommandWpf;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    using PelreLin.FenlaRex.ControlLib;

    public class HomingSettingVM : ValidatableObservableObject
    {
        private readonly IHomingSettingConfig _iHomingSettingConfig;

        /// <summary>
        /// Null means the field is empty in the view; the config keeps its last non-null value.
        /// </summary>
        private ushort? _switchHomingSpeed;
        private ushort? _zPhasePulseHomingSpeed;
        private ushort? _homingAcceleration;
        private HomingMode _selectHomingMode;
        private bool _isOnline;

        /// <summary>
        /// Passed to HomingModeAssistantVM when the mode assistant opens.
        /// </summary>
        public string HomingModeType
        {
            get { return Constants.HOMING_MODE_CIA402; }
        }

        public HomingSettingVM(IHomingSettingConfig iHomingSettingConfig)
        {
            _iHomingSettingConfig = iHomingSettingConfig;
            InitValue();
        }

        /// <summary>
        /// Each assignment goes through its setter, so each value is also written back to the
        /// config unchanged.
        /// </summary>
        private void InitValue()
        {
            SwitchHomingSpeed = HomingSettingModel.SwitchHomingSpeed;
            ZPhasePulseHomingSpeed = HomingSettingModel.ZPhasePulseHomingSpeed;
            HomingAcceleration = HomingSettingModel.HomingAcceleration;
            SelectedHomingMode = HomingSettingModel.HomingMode;
        }

        /// <summary>
        /// Re-reads all four values from the config, replacing any null held in a field.
        /// </summary>
        internal void Reload()
        {
            InitValue();
        }

        public IHomingSettingConfig HomingSettingModel
        {
            get { return _iHomingSettingConfig; }
        }
        // no longer limits to 10000, max allowed value is now 65535 according to enhancement request
        public ushort? SwitchHomingSpeed
        {
            get { return _switchHomingSpeed; }
            set
            {
                // A null is kept only for validation. For example, clearing the field leaves a
                // stored 500 in the config until a new number is entered.
                Set(ref _switchHomingSpeed, value);
                if (value != null)
                {
                    HomingSettingModel.SwitchHomingSpeed = value.Value;
                }
            }
        }

        /// <summary>
        /// Bound to SwitchHomingSpeed by the attribute. It returns the localized empty-value
        /// message for null and an empty string otherwise; the ushort type alone sets the range 0
        /// to 65535.
        /// </summary>
        [PropertyValidate("SwitchHomingSpeed")]
        public string ValidateSwitchHomingSpeed(ushort? newValue)
        {
            if (newValue == null)
                return Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            return string.Empty;
        }

        public string SwitchHomingSpeedTooltip
        {
            get { return HomingSettingModel.SwitchHomingSpeedTooltip; }
        }
        // no longer limits to 10000, max allowed value is now 65535 according to enhancement request
        public ushort? ZPhasePulseHomingSpeed
        {
            get
            {
                return _zPhasePulseHomingSpeed;
            }
            set
            {
                Set(ref _zPhasePulseHomingSpeed, value);
                if (value != null)
                {
                    HomingSettingModel.ZPhasePulseHomingSpeed = value.Value;
                }
            }
        }

        /// <summary>
        /// Same rule as for the switch speed: only an empty value is rejected.
        /// </summary>
        [PropertyValidate("ZPhasePulseHomingSpeed")]
        public string ValidateZPhasePulseHomingSpeed(ushort? newValue)
        {
            if (newValue == null)
                return Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            return string.Empty;
        }

        public string ZPhasePulseHomingSpeedTooltip
        {
            get { return _iHomingSettingConfig.ZPhasePulseHomingSpeedTooltip; }
        }

        public ushort? HomingAcceleration
        {
            get { return _homingAcceleration; }
            set
            {
                Set(ref _homingAcceleration, value);
                if (value != null)
                {
                    HomingSettingModel.HomingAcceleration = value.Value;
                }
            }
        }

        /// <summary>
        /// Same rule as for the two speeds: only an empty value is rejected.
        /// </summary>
        [PropertyValidate("HomingAcceleration")]
        public string ValidateHomingAcceleration(ushort? newValue)
        {
            if (newValue == null)
                return Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            return string.Empty;
        }

        public string HomingAccelerationTooltip
        {
            get
            {
                return _iHomingSettingConfig.HomingAccelerationTooltip;
            }
        }

        /// <summary>
        /// Every set writes the mode to the config, including a mode chosen in the assistant
        /// dialog.
        /// </summary>
        public HomingMode SelectedHomingMode
        {
            get { return _selectHomingMode; }
            set
            {
                Set(ref _selectHomingMode, value);
                _iHomingSettingConfig.HomingMode = _selectHomingMode;
            }
        }

        public string HomingModeTooltip
        {
            get { return HomingSettingModel.HomingModeTooltip; }
        }

        /// <summary>
        /// Only stored and raised through Set; nothing else in this class reads it.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                return _isOnline;
            }
            set
            {
                Set(ref _isOnline, value);
            }
        }

        /// <summary>
        /// Read from the component manager on each access, so it follows the culture in effect when
        /// it is read.
        /// </summary>
        public CultureInfo CultureInfo
        {
            get
            {
                return ComponentManager.Singleton.EffectiveCulture;
            }
        }


        /// <summary>
        /// Each get returns a new RelayCommand bound to the same handler.
        /// </summary>
        public RelayCommand ModeAssistantClickCommand
        {
            get { return new RelayCommand(OnButtonModeAssistantClick); }
        }

        /// <summary>
        /// Shows the assistant modally, with the main frame's window handle as its owner. Only a
        /// true dialog result applies the chosen mode, cast to HomingMode, through
        /// SelectedHomingMode so that it also reaches the config.
        /// </summary>
        private void OnButtonModeAssistantClick()
        {
            var modeAssistantVm = new HomingModeAssistantVM(false, HomingModeType);
            var modeAssistantDialog = new ModeAssistantDialog { DataContext = modeAssistantVm };
            new WindowInteropHelper(modeAssistantDialog).Owner = SystemInstances.FrameForm.Handle;
            if (modeAssistantDialog.ShowDialog().Value)
            {
                SelectedHomingMode = (HomingMode)modeAssistantVm.SelectedHomingMode;
            }
        }
    }
}
