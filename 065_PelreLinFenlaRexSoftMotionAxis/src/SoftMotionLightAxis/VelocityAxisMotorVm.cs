/*
 * Backs the velocity-axis motor page. It loads a VelocityAxisMotorSettingConfig, shows its motor
 * and encoder values as string and enumeration properties, validates them, and writes edits back
 * to the config. Motor values are kept in IM and PM pairs in the config, and CurrentMotorType,
 * derived from SelectMotorType, decides which member of each pair is read and written. InitValue
 * runs from Reload and from DeviceUpdated events: it reloads the config and repopulates everything
 * while _isInitialize suppresses the change notices the encoder setters send through the MvvmLight
 * Messenger on a token built from the device's object guid. The chosen encoder type filters the
 * input-type list and fixes the pulses-per-revolution value, and the encoder type and motor type
 * together set velocity and torque modes in the config; IDataProvider exposes the pulses text
 * under one data-source id.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.Model.VelocityAxis;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using ControlLibResources = PelreLin.FenlaRex.ControlLib.Resources;
namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    /// <summary>
    /// Class VelocityAxisMotorVM.
    /// </summary>
    /// <seealso cref="PelreLin.FenlaRex.ControlLib.ValidatableViewModelBase" />
    /// <seealso cref="System.IDisposable" />
    /// <seealso cref="PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.IDataProvider" />
    public class VelocityAxisMotorVM : ValidatableViewModelBase, IDisposable, IDataProvider
    {
        /// <summary>
        /// The connector context
        /// </summary>
        private readonly IConnectorContext _connectorContext;

        /// <summary>
        /// The b motor rated frequency valid
        /// </summary>
        private bool _bMotorRatedFrequencyValid;
        /// <summary>
        /// Set by ValidatePoleNumber when the last checked pole number was non-empty and
        /// error-free. Together with _bMotorRatedFrequencyValid it decides whether the IM rated
        /// speed limit is computed from frequency and poles or left at the plain ushort range.
        /// InitValue clears both flags to false.
        /// </summary>
        private bool _bPoleNumberValid;

        /// <summary>
        /// Object guid of the device's parent, resolved once in the constructor.
        /// UpdateVelocityTorqueMode, EnableEncoderConnected and IsHideEncoderSetting look the
        /// parent device up by it on every call to decide which device-family rules apply.
        /// </summary>
        private readonly Guid _parentGuid;
        /// <summary>
        /// Kept so Dispose can detach the DeviceUpdated handler added in the constructor. It is
        /// null when the component manager returns no IDeviceManager10, and then no subscription is
        /// made.
        /// </summary>
        private readonly IDeviceManager10 _deviceMgr10;
        private const int DIVISOR_2 = 2;
        /// <summary>
        /// Mode codes written into VelocityMode and TorqueMode by the two mode update methods; the
        /// values 0 and 1 are written as literals beside these constants.
        /// </summary>
        private const int VELOCITY_MODE_8 = 8;
        private const int MODE_VALUE_4 = 4;
        private const int MODE_VALUE_3 = 3;
        private const int MODE_VALUE_2 = 2;

        private ObservableCollection<EnumerationClass> _motorTypeItems;

        /// <summary>
        /// Gets or sets the motor type items.
        /// </summary>
        /// <value>The motor type items.</value>
        public ObservableCollection<EnumerationClass> MotorTypeItems
        {
            get 
            {
                return _motorTypeItems; 
            }

            private set 
            {
                Set(ref _motorTypeItems, value);
                RaisePropertyChanged("MotorTypeItems");
            }
        }

        private ObservableCollection<EnumerationClass> _encoderTypeItems;

        /// <summary>
        /// Gets or sets the encoder type items.
        /// </summary>
        /// <value>The encoder type items.</value>
        public ObservableCollection<EnumerationClass> EncoderTypeItems 
        {
            get
            {
                return _encoderTypeItems; 
            }

            private set 
            {
                Set(ref _encoderTypeItems, value);
                RaisePropertyChanged("EncoderTypeItems");
            }
        }

        private ObservableCollection<EnumerationClass> _encoderInputTypeItems;

        /// <summary>
        /// Gets or sets the encoder input type items.
        /// </summary>
        /// <value>The encoder input type items.</value>
        public ObservableCollection<EnumerationClass> EncoderInputTypeItems {
            get 
            {
                return _encoderInputTypeItems; 
            }

            // Assigned only from inside the class. InitEncoderConnectedYesSettings,
            // SelectEncoderType and EncoderConnected assign a fresh full list from the enumeration
            // before filtering, because the filters remove items from this collection in place.
            private set 
            {
                Set(ref _encoderInputTypeItems, value);
                RaisePropertyChanged("EncoderInputTypeItems");
            }
        }

        /// <summary>
        /// Loads the config once to build the three item lists, resolves the parent guid and
        /// subscribes to device updates. It does not call InitValue, so the motor and encoder
        /// properties keep their defaults until Reload runs, either directly or through
        /// OnDeviceUpdated. GetDevice(false) must return a device here, because its MetaObject is
        /// read without a check.
        /// </summary>
        public VelocityAxisMotorVM(IConnectorContext connectorContext, string pageGuid)
        {
            _connectorContext = connectorContext;

            VelocityAxisMotorSettingConfig = new VelocityAxisMotorSettingConfig(_connectorContext, pageGuid);
            VelocityAxisMotorSettingConfig.LoadConfiguration();

            MotorTypeItems = VelocityAxisMotorSettingConfig.MotorTypeEnum.GetEnumerationValues();
            EncoderTypeItems = VelocityAxisMotorSettingConfig.EncoderTypeEnum.GetEnumerationValues();
            EncoderInputTypeItems = VelocityAxisMotorSettingConfig.EncoderInputTypeEnum.GetEnumerationValues();

            IDeviceObject deviceObject = _connectorContext.GetDevice(false); 
            _parentGuid = APEnvironment.ObjectHelper.GetParentGuid(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid);

            _deviceMgr10 = ComponentManager.Singleton.GetSystemInstance<IDeviceManager10>();
            if (_deviceMgr10 != null)
            {
                // Any DeviceUpdated event raised by the manager triggers a full reload, because
                // OnDeviceUpdated does not look at which device changed.
                _deviceMgr10.DeviceUpdated += OnDeviceUpdated;
            }
        }

        /// <summary>
        /// Has an event-handler signature but ignores both arguments. With no primary project open
        /// it does nothing; otherwise it rebuilds every shown value through InitValue.
        /// </summary>
        public void Reload(object sender, ParameterChangedEventArgs e)
        {
             if (APEnvironment.Engine.Projects.PrimaryProject == null)
                 return;
             InitValue();
        }

        /// <summary>
        /// Resets the IsSwitchMotorType flag that SwitchMotorType sets, then hands the release to
        /// the config. After Dispose the config is null and this returns at once.
        /// </summary>
        public void ReleaseDeviceObjectAccess()
        {
            if (VelocityAxisMotorSettingConfig == null)
            {
                return;
            }
            VelocityAxisMotorSettingConfig.IsSwitchMotorType = false;
            VelocityAxisMotorSettingConfig.ReleaseDeviceObjectAccess();
        }

        /// <summary>
        /// Reloads the config and rebuilds the view state in a fixed order. The validity flags are
        /// cleared first, so until ValidatePoleNumber and ValidateMotorRatedFrequency run again the
        /// IM rated speed is bounded only by the ushort range. _isInitialize stays true for the
        /// whole pass so the encoder setters send no selection notices. Encoder initialisation is
        /// skipped entirely when IsHideEncoderSetting is true.
        /// </summary>
        private void InitValue()
        {
            VelocityAxisMotorSettingConfig.LoadConfiguration();
            _bMotorRatedFrequencyValid = false;
            _bPoleNumberValid = false;
            _isInitialize = true;
            if (!IsHideEncoderSetting)
            {
                InitEncoderSetting();
            }

            // SelectMotorType must be resolved before InitMotorSettings, because every Set* loader
            // picks its IM or PM source from CurrentMotorType. A stored MotorSelection with no
            // matching item is treated like no selection: the type is cleared and
            // MotorSettingsEnabled goes false, so the loaders' setters store empty strings.
            if (VelocityAxisMotorSettingConfig.MotorSelection != null)
            {
                var enumItem = MotorTypeItems.FirstOrDefault(item => item.DDFValue == VelocityAxisMotorSettingConfig.MotorSelection);

                if (enumItem != null)
                {
                    SelectMotorType = enumItem;
                    MotorSettingsEnabled = true;
                }
                else
                {
                    SelectMotorType = null;
                    MotorSettingsEnabled = false;
                }
            }
            else
            {
                SelectMotorType = null;
                MotorSettingsEnabled = false;
            }

            InitMotorSettings();

            _isInitialize = false;
        }

        /// <summary>
        /// Gets the type of the current motor.
        /// </summary>
        /// <value>The type of the current motor.</value>
        public IMPMEnum CurrentMotorType
        {
            // Maps the selected item's DDFValue: 0 gives IM; 1, 2 or 3 give PM; a null selection
            // or any other value gives UNKNOWN. Setters and validators that branch on IM and PM
            // take neither branch for UNKNOWN, so edits are not written to the config and are not
            // range-checked by motor type.
            get
            {
                if (SelectMotorType == null)
                {
                    return IMPMEnum.UNKNOWN;
                }

                if (SelectMotorType.DDFValue == 0)
                {
                    return IMPMEnum.IM;
                }

                if (SelectMotorType.DDFValue == 1 || SelectMotorType.DDFValue == 2 || SelectMotorType.DDFValue == 3)
                {
                    return IMPMEnum.PM;
                }

                return IMPMEnum.UNKNOWN;

            }
        }

        /// <summary>
        /// Loads each displayed motor value from the config group that matches CurrentMotorType.
        /// PoleNumber and MotorRatedFrequency are set before the two rated-speed updates at the
        /// end, since the IM rated speed limit is computed from them.
        /// </summary>
        private void InitMotorSettings()
        {
            SetRatedSpeed();
            SetPoleNumber();
            SetMaxOperationFrequency();
            SetMotorRatedFrequency();
            SetRatedCurrent();
            SetRatedPower();
            SetRatedVoltage();
            UpdateRatedSpeedIMUI();
            UpdateRatedSpeedToolTip();
        }

        /// <summary>
        /// Every Set* loader follows the same rule: take the IM field when the motor is IM and that
        /// field is not null; else take the PM field when the motor is PM and that field is not
        /// null; else use null. For example, an IM motor with RatedSpeedIM null gets null even if
        /// RatedSpeedPM holds a value. The assignment goes through the public setter, which finds
        /// the config field already equal and does not write it again.
        /// </summary>
        private void SetRatedSpeed()
        {
           if(VelocityAxisMotorSettingConfig.RatedSpeedIM != null)
           {
             if (CurrentMotorType.Equals(IMPMEnum.IM))
             {
                 RatedSpeed = VelocityAxisMotorSettingConfig.RatedSpeedIM;
                 return;
             }
           }

           if (VelocityAxisMotorSettingConfig.RatedSpeedPM != null)
           {
               if (CurrentMotorType.Equals(IMPMEnum.PM))
               {
                   RatedSpeed = VelocityAxisMotorSettingConfig.RatedSpeedPM;
                   return;
               }
            }
            
            RatedSpeed = null;
        }
        private void SetPoleNumber()
        {
            if (VelocityAxisMotorSettingConfig.PoleNumberIM != null)
            {
                if (CurrentMotorType.Equals(IMPMEnum.IM))
                {
                    PoleNumber = VelocityAxisMotorSettingConfig.PoleNumberIM.ToString(CultureInfo.InvariantCulture);
                    return;
                }
            }

            if (VelocityAxisMotorSettingConfig.PoleNumberPM != null)
            {
                if (CurrentMotorType.Equals(IMPMEnum.PM))
                {
                    PoleNumber = VelocityAxisMotorSettingConfig.PoleNumberPM.ToString(CultureInfo.InvariantCulture);
                    return;
                }
            }

            PoleNumber = null;
        }
        private void SetMaxOperationFrequency()
        {
            if (VelocityAxisMotorSettingConfig.MaxOperationFrequencyIM != null)
            {
                if (CurrentMotorType.Equals(IMPMEnum.IM))
                {
                    MaxOperationFrequency = VelocityAxisMotorSettingConfig.MaxOperationFrequencyIM;
                    return;
                }
            }

            if (VelocityAxisMotorSettingConfig.MaxOperationFrequencyPM != null)
            {
                if (CurrentMotorType.Equals(IMPMEnum.PM))
                {
                    MaxOperationFrequency = VelocityAxisMotorSettingConfig.MaxOperationFrequencyPM;
                    return;
                }
            }

            MaxOperationFrequency = null;
        }
        private void SetMotorRatedFrequency()
        {
            if (VelocityAxisMotorSettingConfig.MotorRatedFrequencyIM != null)
            {
                if (CurrentMotorType.Equals(IMPMEnum.IM))
                {
                    MotorRatedFrequency = VelocityAxisMotorSettingConfig.MotorRatedFrequencyIM;
                    return;
                }
            }

            if (VelocityAxisMotorSettingConfig.MotorRatedFrequencyPM != null)
            {
                if (CurrentMotorType.Equals(IMPMEnum.PM))
                {
                    MotorRatedFrequency = VelocityAxisMotorSettingConfig.MotorRatedFrequencyPM;
                    return;
                }
            }

            MotorRatedFrequency = null;
        }
        private void SetRatedCurrent()
        {
            if (VelocityAxisMotorSettingConfig.RatedCurrentIM != null)
            {
                if (CurrentMotorType.Equals(IMPMEnum.IM))
                {
                    RatedCurrent = VelocityAxisMotorSettingConfig.RatedCurrentIM;
                    return;
                }
            }

            if (VelocityAxisMotorSettingConfig.RatedCurrentPM != null)
            {
                if (CurrentMotorType.Equals(IMPMEnum.PM))
                {
                    RatedCurrent = VelocityAxisMotorSettingConfig.RatedCurrentPM;
                    return;
                }
            }

            RatedCurrent = null;
        }
        private void SetRatedPower()
        {
            if (VelocityAxisMotorSettingConfig.RatedPowerIM != null)
            {
                if (CurrentMotorType.Equals(IMPMEnum.IM))
                {
                    RatedPower = VelocityAxisMotorSettingConfig.RatedPowerIM;
                    return;
                }
            }

            if (VelocityAxisMotorSettingConfig.RatedPowerPM != null)
            {
                if (CurrentMotorType.Equals(IMPMEnum.PM))
                {
                    RatedPower = VelocityAxisMotorSettingConfig.RatedPowerPM;
                    return;
                }
            }

            RatedPower = null;
        }
        private void SetRatedVoltage()
        {
            if (VelocityAxisMotorSettingConfig.RatedVoltageIM != null)
            {
                if (CurrentMotorType.Equals(IMPMEnum.IM))
                {
                    RatedVoltage = VelocityAxisMotorSettingConfig.RatedVoltageIM;
                    return;
                }
            }

            if (VelocityAxisMotorSettingConfig.RatedVoltagePM != null)
            {
                if (CurrentMotorType.Equals(IMPMEnum.PM))
                {
                    RatedVoltage = VelocityAxisMotorSettingConfig.RatedVoltagePM;
                    return;
                }
            }

            RatedVoltage = null;
        }

        /// <summary>
        /// For an IM motor with a non-empty rated speed, assigns RatedSpeed to itself. This re-runs
        /// the setter, which skips the config write because the value is unchanged but raises the
        /// RatedSpeed notification again. ValidateRatedSpeed derives its IM limit from PoleNumber
        /// and MotorRatedFrequency, so the outcome of that check can change after those values are
        /// edited.
        /// </summary>
        private void UpdateRatedSpeedIMUI()
        {
            if (CurrentMotorType.Equals(IMPMEnum.IM) && !string.IsNullOrEmpty(RatedSpeed))
            {
                RatedSpeed = RatedSpeed;
            }
        }

        /// <summary>
        /// Chooses one of three paths from the stored encoder state. Connected: load the 'Yes'
        /// values. Not connected, with the 'No' values exactly at type 0, input type 0 and pulses
        /// "1": load the fixed 'No' settings. Any other not-connected state is switched to
        /// connected in the config; the modes are then recomputed, the 'Yes' values loaded, and an
        /// information message added to the device message storage.
        /// </summary>
        private void InitEncoderSetting()
        {
            // The field is written directly rather than through EncoderConnected, because that
            // setter would also rebuild lists, recompute modes and send messages.
            _encoderConnected = VelocityAxisMotorSettingConfig.EncoderConnected;

            if (VelocityAxisMotorSettingConfig.EncoderConnected)
            {
                InitEncoderConnectedYesSettings();
                
            }
            else if (VelocityAxisMotorSettingConfig.EncoderTypeSelectionNo != null
                && VelocityAxisMotorSettingConfig.EncoderInputTypeSettingNo != null
                && VelocityAxisMotorSettingConfig.EncoderPulsesPerRevolutionNo != null
                && VelocityAxisMotorSettingConfig.EncoderTypeSelectionNo == 0
                && VelocityAxisMotorSettingConfig.EncoderInputTypeSettingNo == 0
                && VelocityAxisMotorSettingConfig.EncoderPulsesPerRevolutionNo == 1.ToString(CultureInfo.InvariantCulture))
            {
                InitEncoderConnectedNoSettings();
            }
            else
            {
                // _encoderConnected must be true before InitEncoderConnectedYesSettings runs,
                // because the encoder setters it calls choose the 'Yes' or 'No' config field from
                // that field.
                VelocityAxisMotorSettingConfig.EncoderConnected = true;
                _encoderConnected = VelocityAxisMotorSettingConfig.EncoderConnected;

                // Modes are recomputed because the connected state changed, and
                // UpdateVelocityTorqueMode reads _encoderConnected, which is already true here. A
                // MotorSelection with no matching item leaves the modes as they were.
                EnumerationClass enumItem = MotorTypeItems.FirstOrDefault(item => item.DDFValue == VelocityAxisMotorSettingConfig.MotorSelection);
                if (enumItem != null)
                {
                    UpdateVelocityTorqueMode(enumItem.DDFValue);
                }
                
                InitEncoderConnectedYesSettings();  
                var tamagawaAutoSettingMessage = APEnvironment.MessageFactory.Create(Severity.Information, Resources.VELOCTIY_AXIS_CHANGE_ENCODER_CONNECTED_AUTO, _connectorContext.GetDevice(false).MetaObject.ObjectGuid);
                APEnvironment.MsgStorage.AddMessage(APEnvironment.DevicesMsgCategory, tamagawaAutoSettingMessage);
            }

            // Raised on every path, because _encoderConnected was written without going through
            // its setter.
            RaisePropertyChanged("EncoderConnected");
        }

        /// <summary>
        /// Enables all three encoder inputs and restores the 'Yes' values.
        /// _isEncoderSelectionChanged is cleared first, so the SelectEncoderType setter only stores
        /// the choice and skips its list rebuild and type-specific defaults. The list is instead
        /// rebuilt and filtered here by UpdateEncoderInpuTypeItems, which may disable input type
        /// and PPR again.
        /// </summary>
        private void InitEncoderConnectedYesSettings()
        {
            _isEncoderSelectionChanged = false;
            IsEncoderTypeEnabled = true;
            IsEncoderInputTypeEnabled = true;
            IsEncoderPPREnabled = true;
            // The encoder type has to be selected before the input list is filtered, because
            // UpdateEncoderInpuTypeItems filters by SelectEncoderType.
            SelectEncoderType = VelocityAxisMotorSettingConfig.EncoderTypeSelectionYes != null ? EncoderTypeItems.FirstOrDefault(item => item.DDFValue == VelocityAxisMotorSettingConfig.EncoderTypeSelectionYes) : null;
            EncoderInputTypeItems = VelocityAxisMotorSettingConfig.EncoderInputTypeEnum.GetEnumerationValues();
            UpdateEncoderInpuTypeItems();
            // The stored input type is looked up after filtering, so a stored value that the
            // filter removed gives a null selection.
            SelectEncoderInputType = VelocityAxisMotorSettingConfig.EncoderInputTypeSettingYes != null ? EncoderInputTypeItems.FirstOrDefault(item => item.DDFValue == VelocityAxisMotorSettingConfig.EncoderInputTypeSettingYes) : null;
            EncoderPulsesPerRevolution = VelocityAxisMotorSettingConfig.EncoderPulsesPerRevolutionYes;
        }

        /// <summary>
        /// Disables the encoder inputs and forces input type 0 and pulses "1", the values
        /// ValidateSelectEncoderInputType and ValidateEncoderPulsesPerRevolution require when no
        /// encoder is connected, along with encoder type 0. If no item with DDFValue 0 exists in a
        /// list, the previous selection in that list is kept.
        /// </summary>
        private void InitEncoderConnectedNoSettings()
        {
            _isEncoderSelectionChanged = false;
            IsEncoderTypeEnabled = false;
            IsEncoderInputTypeEnabled = false;
            IsEncoderPPREnabled = false;
            EnumerationClass enumItem = EncoderTypeItems.FirstOrDefault(item => item.DDFValue == 0);
            if (enumItem != null)
                SelectEncoderType = enumItem;
            enumItem = EncoderInputTypeItems.FirstOrDefault(item => item.DDFValue == 0);
            if (enumItem != null)
                SelectEncoderInputType = enumItem;
            EncoderPulsesPerRevolution = 1.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Filters EncoderInputTypeItems in place to suit the selected encoder type.
        /// PulseAndDirectionWithPhaseAError keeps only SinglePhaseInput. Tamagawa keeps only
        /// FWDAleadsB and also disables PPR. Any other type keeps everything except
        /// SinglePhaseInput. With no encoder type selected, the list is left whole.
        /// </summary>
        private void UpdateEncoderInpuTypeItems()
        {
            if (SelectEncoderType == null)
            {
                return;
            }

            if (SelectEncoderType.DDFValue == (uint)EncoderTypeEnumItems.PulseAndDirectionWithPhaseAError)
            {
                IsEncoderInputTypeEnabled = false;
                RemoveEncoderItem(EncoderInputTypeEnumItems.SinglePhaseInput);
            }
            else if (SelectEncoderType.DDFValue == (uint)EncoderTypeEnumItems.Tamagawa)
            {
                IsEncoderInputTypeEnabled = false;
                IsEncoderPPREnabled = false;
                RemoveEncoderItem(EncoderInputTypeEnumItems.FWDAleadsB);
            }
            else
            {
                EnumerationClass enumItem = EncoderInputTypeItems.FirstOrDefault(item => item.DDFValue == (uint)EncoderInputTypeEnumItems.SinglePhaseInput);
                if (enumItem != null)
                {
                    EncoderInputTypeItems.Remove(enumItem);
                }
            }
        }
        /// <summary>
        /// Removes every item except the one whose DDFValue equals input. The items to remove are
        /// copied with ToList first, because removing from the ObservableCollection while the LINQ
        /// query still enumerates it throws InvalidOperationException.
        /// </summary>
        private void RemoveEncoderItem(EncoderInputTypeEnumItems input)
        {
            foreach (var enumItem in EncoderInputTypeItems.Where(item => item.DDFValue != (uint)input).ToList())
            {
                if (enumItem != null)
                {
                    EncoderInputTypeItems.Remove(enumItem);
                }
            }
        }
        /// <summary>
        /// Starts true, so the motor value setters keep what they are given until InitValue decides
        /// from the stored MotorSelection.
        /// </summary>
        private bool _motorSettingsEnabled = true;

        /// <summary>
        /// Gets or sets a value indicating whether [motor settings enabled].
        /// </summary>
        /// <value><c>true</c> if [motor settings enabled]; otherwise, <c>false</c>.</value>
        public bool MotorSettingsEnabled
        {
            get
            {
                return _motorSettingsEnabled; 
            }

            // Raises notifications for all seven motor values but does not re-run their setters,
            // so the stored texts stay as they are. The empty-string rule in those setters applies
            // only on their next assignment.
            set 
            {
                Set(ref _motorSettingsEnabled, value);
                RaisePropertyChanged("PoleNumber");
                RaisePropertyChanged("MaxOperationFrequency");
                RaisePropertyChanged("MotorRatedFrequency");
                RaisePropertyChanged("RatedCurrent");
                RaisePropertyChanged("RatedPower");
                RaisePropertyChanged("RatedVoltage");
                RaisePropertyChanged("RatedSpeed");

            }
        }

        private EnumerationClass _selectMotorType;

        /// <summary>
        /// Gets or sets the type of the select motor.
        /// </summary>
        /// <value>The type of the select motor.</value>
        public EnumerationClass SelectMotorType
        {
            get
            {
                return _selectMotorType; 
            }

            // Only stores the selection and refreshes the pole number tooltip and limits, whose
            // text depends on CurrentMotorType. It does not write MotorSelection to the config or
            // reload motor values; SetMotorType and SwitchMotorType do that.
            set 
            {               
                Set(ref _selectMotorType, value);
                RaisePropertyChanged("SelectMotorType");
                RaisePropertyChanged("PoleNumberToolTip");
                RaisePropertyChanged("PoleNumberMaxValue");
                RaisePropertyChanged("PoleNumberMinValue");

            }
        }

        /// <summary>
        /// Sets IsSwitchMotorType on the config and reloads it before applying the type, whereas
        /// SetMotorType works on the config as currently loaded. The flag stays set until
        /// ReleaseDeviceObjectAccess clears it.
        /// </summary>
        public void SwitchMotorType(EnumerationClass motorType)
        {
            VelocityAxisMotorSettingConfig.IsSwitchMotorType = true;
            VelocityAxisMotorSettingConfig.LoadConfiguration();

            SetMotorType(motorType);
        }

        /// <summary>
        /// Null is ignored. When the DDFValue differs from the stored MotorSelection, it is
        /// written, motor settings are enabled and all motor values are reloaded. InitMotorSettings
        /// picks IM or PM fields from CurrentMotorType, which follows SelectMotorType and not the
        /// MotorSelection just written. Velocity and torque modes are recomputed even when the
        /// selection did not change.
        /// </summary>
        public void SetMotorType(EnumerationClass motorType)
        {
            if (motorType == null)
            {
                return;
            }

            if (VelocityAxisMotorSettingConfig.MotorSelection != Convert.ToUInt32(motorType.DDFValue))
            {
                VelocityAxisMotorSettingConfig.MotorSelection = Convert.ToUInt32(motorType.DDFValue);
                MotorSettingsEnabled = true;
                InitMotorSettings();
            }

            UpdateVelocityTorqueMode(motorType.DDFValue);
        }

        /// <summary>
        /// Rejects only a missing selection; any list item passes.
        /// </summary>
        [PropertyValidateAttribute("SelectMotorType")]
        public string ValidateSelectMotorType(EnumerationClass newValue)
        {
            string error = string.Empty;
            if (newValue == null)
            {
                return ControlLibResources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            return error;
        }

        /// <summary>
        /// Becomes null in Dispose. ReleaseDeviceObjectAccess and the EncoderConnected setter check
        /// for that; the other members require it to be set.
        /// </summary>
        public VelocityAxisMotorSettingConfig VelocityAxisMotorSettingConfig { get; private set; }

        /// <summary>
        /// APModel variable
        /// Range : 0-65535, uint16
        /// </summary>
        private string _poleNumber;

        /// <summary>
        /// The motor value setters share one pattern. With motor settings disabled, the field
        /// becomes an empty string and the config is not touched. Otherwise an empty input is
        /// stored as null, which the validators report as empty, and the incoming value is written
        /// to the IM or PM config field chosen by CurrentMotorType when it differs. Here both null
        /// and empty count as empty.
        /// </summary>
        public string PoleNumber
        {
            get { return _poleNumber; }
            set
            {
                if (MotorSettingsEnabled == false)
                {
                    Set(ref _poleNumber, string.Empty);
                }
                else
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        Set(ref _poleNumber, null);
                    }
                    else
                    {
                        Set(ref _poleNumber, value);
                    }

                    if (CurrentMotorType.Equals(IMPMEnum.IM))
                    {
                        if (VelocityAxisMotorSettingConfig.PoleNumberIM != value)
                        {
                            VelocityAxisMotorSettingConfig.PoleNumberIM = value;
                        }
                    }
                    else if (CurrentMotorType.Equals(IMPMEnum.PM))
                    {
                        if (VelocityAxisMotorSettingConfig.PoleNumberPM != value)
                        {
                            VelocityAxisMotorSettingConfig.PoleNumberPM = value;
                        }
                    }

                    // The pole number feeds the IM rated speed limit, so the rated speed
                    // notification and tooltip are refreshed after every enabled edit.
                    UpdateRatedSpeedIMUI();
                    UpdateRatedSpeedToolTip();
                }
                RaisePropertyChanged("PoleNumber");
                
            }
        }

        /// <summary>
        /// IM accepts even values from 2 to 64 through GetIMString. PM accepts any even ushort, so
        /// "0" passes while "7" and "70000" fail with the even 0-65535 message. UNKNOWN accepts any
        /// non-null text. The result also sets _bPoleNumberValid, so the IM rated speed limit only
        /// applies after this validator has accepted a non-empty value.
        /// </summary>
        [PropertyValidateAttribute("PoleNumber")]
        public string ValidatePoleNumber(string newValue)
        {
            string error = string.Empty;
            if (newValue == null)
            {
                error = ControlLibResources.VALUE_SHOULD_NOT_BE_EMPTY;
            }
            else
            {
                if(CurrentMotorType.Equals(IMPMEnum.IM))
                {
                    error = GetIMString(newValue);
                }
                else if(CurrentMotorType.Equals(IMPMEnum.PM))
                {
                    ushort poleNumberVal;
                    if (!ushort.TryParse(newValue, out poleNumberVal) || poleNumberVal % 2 != 0)
                    {
                        error = string.Format(CultureInfo.CurrentCulture, Resources.VELOCITY_AXIS_POLE_NUMBER_EVEN, (ushort)0, (ushort)65535);
                    }
                } 
            }

            _bPoleNumberValid = ((string.IsNullOrEmpty(error)) && !string.IsNullOrEmpty(newValue));

            return error;

        }

        /// <summary>
        /// A parsable number that is odd or outside 2..64 gets the even-range message; unparsable
        /// text gets the plain range message. For example, "3" and "66" give the even-range text,
        /// and "abc" gives the range text.
        /// </summary>
        private string GetIMString(string newValue)
        {
            string error = string.Empty;

            ushort uiPoleNumberVal;
            if (ushort.TryParse(newValue, out uiPoleNumberVal))
            {
                if (uiPoleNumberVal >= 2 && uiPoleNumberVal <= 64 && uiPoleNumberVal % 2 == 0)
                {
                    return error;
                }

                error = string.Format(CultureInfo.CurrentCulture, Resources.VELOCITY_AXIS_POLE_NUMBER_EVEN, (uint)2, (uint)64);
            }
            else
            {
                error = string.Format(CultureInfo.CurrentCulture, ControlLibResources.VALUE_SCOPE, (uint)2, (uint)64);
            }

            return error;
        }


        /// <summary>
        /// Any type other than IM, including UNKNOWN, shows the PM range of 0 to 65535.
        /// </summary>
        public string PoleNumberToolTip
        {
            get
            {
                if(CurrentMotorType.Equals(IMPMEnum.IM))
                {
                    return string.Format(CultureInfo.CurrentCulture, Resources.VELOCITY_AXIS_POLE_NUMBER_EVEN, (uint)2, (uint)64);
                }
                else
                {
                    return string.Format(CultureInfo.CurrentCulture, Resources.VELOCITY_AXIS_POLE_NUMBER_EVEN, (ushort)0, (ushort)65535);
                }
            }
        }

        /// <summary>
        /// APModel variable 
        /// Range 0.00 ~ 599.00, LREAL
        /// </summary>
        private string _maxOperationFrequency;

        /// <summary>
        /// Unlike PoleNumber, only an exact empty string becomes null here, and a null input stays
        /// null. No rated speed refresh follows, because the rated speed limit does not use this
        /// value.
        /// </summary>
        public string MaxOperationFrequency
        {
            get { return _maxOperationFrequency; }
            set
            {
                if (MotorSettingsEnabled == false)
                {
                    Set(ref _maxOperationFrequency, string.Empty);
                }
                else
                {
                    if (value == string.Empty)
                    {
                        Set(ref _maxOperationFrequency, null);
                    }
                    else
                    {
                        Set(ref _maxOperationFrequency, value);
                    }

                    if (CurrentMotorType.Equals(IMPMEnum.IM)
                        && VelocityAxisMotorSettingConfig.MaxOperationFrequencyIM != value)
                    {
                        VelocityAxisMotorSettingConfig.MaxOperationFrequencyIM = value;
                    }
                    else if (CurrentMotorType.Equals(IMPMEnum.PM)
                        && VelocityAxisMotorSettingConfig.MaxOperationFrequencyPM != value)
                    {
                        VelocityAxisMotorSettingConfig.MaxOperationFrequencyPM = value;
                    }
                }
                

                RaisePropertyChanged("MaxOperationFrequency");
            }
        }

        /// <summary>
        /// Null is an error but an empty string passes. Other text is parsed with the current
        /// culture and must lie from DoubleMinValue to FrequencyMaxValue inclusive, that is 0 to
        /// 599. "599" passes; "599.5" and "-1" fail with the same range message as unparsable text.
        /// </summary>
        [PropertyValidateAttribute("MaxOperationFrequency")]
        public string ValidateMaxOperationFrequency(string newValue)
        {
            string error = string.Empty;

            if (newValue == null)
            {
                error = ControlLibResources.VALUE_SHOULD_NOT_BE_EMPTY;
                return error;
            }

            double doubleVal;
            if (newValue != string.Empty)
            {
                if (double.TryParse(newValue, out doubleVal))
                {
                    if (doubleVal < DoubleMinValue || doubleVal > FrequencyMaxValue)
                    {
                        error = string.Format(CultureInfo.CurrentCulture, ControlLibResources.VALUE_SCOPE, DoubleMinValue.ToString("0.00", CultureInfo.InvariantCulture), FrequencyMaxValue.ToString("0.00", CultureInfo.InvariantCulture));
                    }
                }
                else
                {
                    error = string.Format(CultureInfo.CurrentCulture, ControlLibResources.VALUE_SCOPE, DoubleMinValue.ToString("0.00", CultureInfo.InvariantCulture), FrequencyMaxValue.ToString("0.00", CultureInfo.InvariantCulture));
                }
            }

            return error;
        }

        /// <summary>
        /// The limits are formatted with the invariant culture and two decimals, giving "0.00" and
        /// "599.00", and then inserted into the localized range text.
        /// </summary>
        public string FrequencyToolTip
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, ControlLibResources.VALUE_SCOPE, DoubleMinValue.ToString("0.00", CultureInfo.InvariantCulture), FrequencyMaxValue.ToString("0.00", CultureInfo.InvariantCulture));
            }
        }

        public double DoubleMinValue
        {
            get
            {
                return 0.00;
            }
        }

        public double VoltageMinValue
        {
            get
            {
                return 0.0;
            }
        }

        public double FrequencyMaxValue
        {
            get
            {
                return 599.00;
            }
        }

        /// <summary>
        /// APModel variable 
        /// Range 0.00 ~ 599.00, LREAL
        /// </summary>
        private string _motorRatedFrequency;

        /// <summary>
        /// Same pattern as MaxOperationFrequency, plus the rated speed refresh, since this value is
        /// the numerator of the IM rated speed limit.
        /// </summary>
        public string MotorRatedFrequency
        {
            get { return _motorRatedFrequency; }
            set
            {
                if (MotorSettingsEnabled == false)
                {
                    Set(ref _motorRatedFrequency, string.Empty);
                }
                else
                {
                    if (value == string.Empty)
                    {
                        Set(ref _motorRatedFrequency, null);
                    }
                    else
                    {
                        Set(ref _motorRatedFrequency, value);
                    }

                    if (CurrentMotorType.Equals(IMPMEnum.IM)
                        && VelocityAxisMotorSettingConfig.MotorRatedFrequencyIM != value)
                    {
                        VelocityAxisMotorSettingConfig.MotorRatedFrequencyIM = value;
                    }
                    else if (CurrentMotorType.Equals(IMPMEnum.PM)
                        && VelocityAxisMotorSettingConfig.MotorRatedFrequencyPM != value)
                    {
                        VelocityAxisMotorSettingConfig.MotorRatedFrequencyPM = value;
                    }
                   
                    UpdateRatedSpeedIMUI();
                    UpdateRatedSpeedToolTip();
                }
               
                RaisePropertyChanged("MotorRatedFrequency");
            }
        }

        /// <summary>
        /// Same checks as ValidateMaxOperationFrequency, but it also records in
        /// _bMotorRatedFrequencyValid whether a non-empty value passed. An empty string passes
        /// validation yet leaves the flag false. The null case returns before the flag is written,
        /// so the flag keeps its previous value.
        /// </summary>
        [PropertyValidateAttribute("MotorRatedFrequency")]
        public string ValidateMotorRatedFrequency(string newValue)
        {
            string error = string.Empty;

            if (newValue == null)
            {
                error = ControlLibResources.VALUE_SHOULD_NOT_BE_EMPTY;
                return error;
            }

            double doubleVal;
            if (newValue != string.Empty)
            {
                if (double.TryParse(newValue, out doubleVal))
                {
                    if (doubleVal < DoubleMinValue || doubleVal > FrequencyMaxValue)
                    {
                        error = string.Format(CultureInfo.CurrentCulture, ControlLibResources.VALUE_SCOPE, DoubleMinValue.ToString("0.00", CultureInfo.InvariantCulture), FrequencyMaxValue.ToString("0.00", CultureInfo.InvariantCulture));
                    }
                }
                else
                {
                    error = string.Format(CultureInfo.CurrentCulture, ControlLibResources.VALUE_SCOPE, DoubleMinValue.ToString("0.00", CultureInfo.InvariantCulture), FrequencyMaxValue.ToString("0.00", CultureInfo.InvariantCulture));
                }
            }

            _bMotorRatedFrequencyValid = ((string.IsNullOrEmpty(error)) && !string.IsNullOrEmpty(newValue));

            return error;
        }


        private string _ratedCurrent;

        public string RatedCurrent
        {
            get { return _ratedCurrent; }
            set
            {
                if (MotorSettingsEnabled == false)
                {
                    Set(ref _ratedCurrent, string.Empty);
                }
                else
                {
                    if (value == string.Empty)
                    {
                        Set(ref _ratedCurrent, null);
                    }
                    else
                    {
                        Set(ref _ratedCurrent, value);
                    }

                    if (CurrentMotorType.Equals(IMPMEnum.IM)
                        && VelocityAxisMotorSettingConfig.RatedCurrentIM != value)
                    {
                        VelocityAxisMotorSettingConfig.RatedCurrentIM = value;
                    }
                    else if (CurrentMotorType.Equals(IMPMEnum.PM)
                        && VelocityAxisMotorSettingConfig.RatedCurrentPM != value)
                    {
                        VelocityAxisMotorSettingConfig.RatedCurrentPM = value;
                    }
                }
                
                RaisePropertyChanged("RatedCurrent");
            }
        }

        /// <summary>
        /// Current and power share ValidateRated and therefore the 0 to 655.35 range.
        /// </summary>
        [PropertyValidateAttribute("RatedCurrent")]
        public string ValidateRatedCurrent(string newValue)
        {
            return ValidateRated(newValue);

        }

        public string RatedToolTip
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, ControlLibResources.VALUE_SCOPE, DoubleMinValue.ToString("0.00", CultureInfo.InvariantCulture), RatedMaxValue.ToString("0.00", CultureInfo.InvariantCulture));
            }
        }


        /// <summary>
        /// 65535 / 100 = 655.35. The division is done in double, so the fraction is kept.
        /// </summary>
        public double RatedMaxValue
        {
            get
            {
                return Convert.ToDouble(((uint)ushort.MaxValue) / 100.0);
            }
        }


        private string _ratedPower;

        public string RatedPower
        {
            get { return _ratedPower; }
            set
            {
                if (MotorSettingsEnabled == false)
                {
                    Set(ref _ratedPower, string.Empty);
                }
                else
                {
                    if (value == string.Empty)
                    {
                        Set(ref _ratedPower, null);
                    }
                    else
                    {
                        Set(ref _ratedPower, value);
                    }

                    if (CurrentMotorType.Equals(IMPMEnum.IM)
                        && VelocityAxisMotorSettingConfig.RatedPowerIM != value)
                    {
                        VelocityAxisMotorSettingConfig.RatedPowerIM = value;
                    }
                    else if (CurrentMotorType.Equals(IMPMEnum.PM)
                        && VelocityAxisMotorSettingConfig.RatedPowerPM != value)
                    {
                        VelocityAxisMotorSettingConfig.RatedPowerPM = value;
                    }
                }
               
                RaisePropertyChanged("RatedPower");
            }
        }

        [PropertyValidateAttribute("RatedPower")]
        public string ValidateRatedPower(string newValue)
        {
            return ValidateRated(newValue);
        }

        /// <summary>
        /// Null is an error and an empty string passes. Otherwise the current-culture parse must
        /// give a value from 0 to 655.35 inclusive, the same bound as RatedMaxValue. For example,
        /// "655.35" passes and "655.36" fails.
        /// </summary>
        private string ValidateRated(string newValue)
        {
            string error = string.Empty;
            if (newValue == null)
            {
                error = (ControlLibResources.VALUE_SHOULD_NOT_BE_EMPTY);
                return error;
            }

            double doubleVal;
            if (newValue != string.Empty)
            {
                if (double.TryParse(newValue, out doubleVal))
                {
                    if (doubleVal < DoubleMinValue || doubleVal > Convert.ToDouble(Convert.ToDouble(((uint)ushort.MaxValue) / 100.0)))
                    {
                        error = (string.Format(CultureInfo.CurrentCulture, ControlLibResources.VALUE_SCOPE, DoubleMinValue.ToString("0.00", CultureInfo.InvariantCulture), Convert.ToDouble(Convert.ToDouble(((uint)ushort.MaxValue) / 100.0)).ToString("0.00", CultureInfo.InvariantCulture)));
                    }
                }
                else
                {
                    error = (string.Format(CultureInfo.CurrentCulture, ControlLibResources.VALUE_SCOPE, DoubleMinValue.ToString("0.00", CultureInfo.InvariantCulture), Convert.ToDouble(Convert.ToDouble(((uint)ushort.MaxValue) / 100.0)).ToString("0.00", CultureInfo.InvariantCulture)));
                }
            }

            return error;
        }

        private string _ratedVoltage;

        public string RatedVoltage
        {
            get
            {
                return _ratedVoltage;
            }
            
            set
            {
                if (MotorSettingsEnabled == false)
                {
                    Set(ref _ratedVoltage, string.Empty);
                }
                else
                {
                    if (value == string.Empty)
                    {
                        Set(ref _ratedVoltage, null);
                    }
                    else
                    {
                        Set(ref _ratedVoltage, value);
                    }

                    if (CurrentMotorType.Equals(IMPMEnum.IM)
                        && VelocityAxisMotorSettingConfig.RatedVoltageIM != value)
                    {
                        VelocityAxisMotorSettingConfig.RatedVoltageIM = value;
                    }
                    else if (CurrentMotorType.Equals(IMPMEnum.PM)
                        && VelocityAxisMotorSettingConfig.RatedVoltagePM != value)
                    {
                        VelocityAxisMotorSettingConfig.RatedVoltagePM = value;
                    }
                }
             
                RaisePropertyChanged("RatedVoltage");
            }
        }

        /// <summary>
        /// Voltage uses tenths instead of hundredths. The upper bound is 65535 / 10 = 6553.5 and
        /// the lower bound is VoltageMinValue, 0.0, and the message shows them with one decimal as
        /// "0.0" and "6553.5". Null is an error and an empty string passes.
        /// </summary>
        [PropertyValidateAttribute("RatedVoltage")]
        public string ValidateRatedVoltage(string newValue)
        {
            string error = string.Empty;

            if (newValue == null)
            {
                error = (ControlLibResources.VALUE_SHOULD_NOT_BE_EMPTY);
                return error;
            }

            double doubleVal;
            if (newValue != string.Empty)
            {
                if (double.TryParse(newValue, out doubleVal))
                {
                    if (doubleVal < VoltageMinValue || doubleVal > Convert.ToDouble(Convert.ToDouble(((uint)ushort.MaxValue) / 10.0)))
                    {
                        error = (string.Format(CultureInfo.CurrentCulture, ControlLibResources.VALUE_SCOPE, VoltageMinValue.ToString("0.0", CultureInfo.InvariantCulture), Convert.ToDouble(Convert.ToDouble(((uint)ushort.MaxValue) / 10.0)).ToString("0.0", CultureInfo.InvariantCulture)));
                    }
                }
                else
                {
                    error = (string.Format(CultureInfo.CurrentCulture, ControlLibResources.VALUE_SCOPE, VoltageMinValue.ToString("0.0", CultureInfo.InvariantCulture), Convert.ToDouble(Convert.ToDouble(((uint)ushort.MaxValue) / 10.0)).ToString("0.0", CultureInfo.InvariantCulture)));
                }
            }

            return error;
        }

        public string RatedVoltageToolTip
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, ControlLibResources.VALUE_SCOPE, VoltageMinValue.ToString("0.0", CultureInfo.InvariantCulture), Convert.ToDouble(Convert.ToDouble(((uint)ushort.MaxValue) / 10.0)).ToString("0.0", CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Exposed as double for the rated speed tooltip, which formats them with the current
        /// culture, for example as 0 and 65535.
        /// </summary>
        public double UINT16MaxValue
        {
            get { return (double)ushort.MaxValue; }
        }

        public double UINT16MinValue
        {
            get { return 0.0; }
        }

        private string _ratedSpeed;

        /// <summary>
        /// Same pattern as the other motor values. It triggers no further refresh itself, and
        /// UpdateRatedSpeedIMUI re-enters it to raise its notification again.
        /// </summary>
        public string RatedSpeed
        {
            get
            {
                return _ratedSpeed;
            }
            
            set
            {
                if (MotorSettingsEnabled == false)
                {
                    Set(ref _ratedSpeed, string.Empty);
                }
                else
                {
                    if (value == string.Empty)
                    {
                        Set(ref _ratedSpeed, null);
                    }
                    else
                    {
                        Set(ref _ratedSpeed, value);
                    }

                    if (CurrentMotorType.Equals(IMPMEnum.IM)
                        && VelocityAxisMotorSettingConfig.RatedSpeedIM != value)
                    {
                        VelocityAxisMotorSettingConfig.RatedSpeedIM = value;
                    }
                    else if (CurrentMotorType.Equals(IMPMEnum.PM)
                        && VelocityAxisMotorSettingConfig.RatedSpeedPM != value)
                    {
                        VelocityAxisMotorSettingConfig.RatedSpeedPM = value;
                    }
                    
                }
                
                RaisePropertyChanged("RatedSpeed");
            }
        }

        /// <summary>
        /// Null is an error and an empty string passes. For IM, a ushort value is checked against
        /// the limit in GetRatedSpeedString, and text that is not a ushort, such as "70000" or
        /// "-5", gets that limit's range message. For PM any ushort passes and other text gets
        /// 0-65535. For UNKNOWN nothing is rejected.
        /// </summary>
        [PropertyValidateAttribute("RatedSpeed")]
        public string ValidateRatedSpeed(string newValue)
        {
            string error = string.Empty;

            if (newValue == null)
            {
                error = ControlLibResources.VALUE_SHOULD_NOT_BE_EMPTY;
            }
            else if (newValue != string.Empty)
            {
                ushort uintVal;
                if (ushort.TryParse(newValue, out uintVal))
                {
                    if(CurrentMotorType.Equals(IMPMEnum.IM))
                    {
                        error = GetRatedSpeedString(uintVal);
                    }    
                }
                else
                {
                    if(CurrentMotorType.Equals(IMPMEnum.IM))
                    {
                        error = GetRatedSpeedString();
                    }
                    else if (CurrentMotorType.Equals(IMPMEnum.PM))
                    {
                        error = string.Format(CultureInfo.CurrentCulture, ControlLibResources.VALUE_SCOPE, (ushort)0, (ushort)65535);
                    }
                }
            }
            
            return error;
        }

        /// <summary>
        /// Applies a limit only when both the pole number and the rated frequency last validated as
        /// non-empty and correct; otherwise any ushort passes.
        /// </summary>
        private string GetRatedSpeedString(ushort uintVal)
        {
            string error = string.Empty;
            if(_bMotorRatedFrequencyValid && _bPoleNumberValid)
            {
                // Limit = floor(120 * frequency / poles - 1), with both texts read in the
                // invariant culture. For a frequency of 50 and 4 poles: 120 * 50 / 4 = 1500, minus
                // 1 gives 1499, so 1500 is rejected. For 0.5 and 64 poles the result is
                // floor(-0.0625) = -1, which gives the 'max value not valid' message instead.
                int iMaxRatedSpeed = Convert.ToInt32(Math.Floor(120 * Convert.ToDouble(MotorRatedFrequency, CultureInfo.InvariantCulture) / Convert.ToDouble(PoleNumber, CultureInfo.InvariantCulture) - 1));
                if(iMaxRatedSpeed <= 0)
                {
                    error = string.Format(CultureInfo.CurrentCulture, Resources.VELOCITY_AXIS_RATED_SPEED_MAX_VALUE_NOT_VALID);
                }
                else if(uintVal > iMaxRatedSpeed)
                {
                    error = string.Format(CultureInfo.CurrentCulture, ControlLibResources.VALUE_SCOPE, (ushort)0, iMaxRatedSpeed);
                }
            }
            return error;
        }

        /// <summary>
        /// Used for IM text that is not a ushort, so it always returns an error: the 'max value not
        /// valid' text, the computed 0-to-limit range, or 0-65535 when the two flags are not both
        /// set.
        /// </summary>
        private string GetRatedSpeedString()
        {
            string error;
            if(_bMotorRatedFrequencyValid && _bPoleNumberValid)
            {
                int iMaxRatedSpeed = Convert.ToInt32(Math.Floor(120 * Convert.ToDouble(MotorRatedFrequency, CultureInfo.InvariantCulture) / Convert.ToDouble(PoleNumber, CultureInfo.InvariantCulture) - 1));
                error = iMaxRatedSpeed <= 0 ?
                    string.Format(CultureInfo.CurrentCulture, Resources.VELOCITY_AXIS_RATED_SPEED_MAX_VALUE_NOT_VALID)
                    : string.Format(CultureInfo.CurrentCulture, ControlLibResources.VALUE_SCOPE, (ushort)0, iMaxRatedSpeed);
            }
            else
            {
                error = string.Format(CultureInfo.CurrentCulture, ControlLibResources.VALUE_SCOPE, (ushort)0, (ushort)65535);
            }

            return error;
        }


        private string _ratedSpeedToolTip;
        public string RatedSpeedToolTip
        {
            get
            {
                return _ratedSpeedToolTip;
            }

            set
            {
                _ratedSpeedToolTip = value;
                RaisePropertyChanged("RatedSpeedToolTip");
            }
        }
        /// <summary>
        /// Follows the same message choice as GetRatedSpeedString(): an IM motor with both flags
        /// set shows 0 to the computed limit or the 'not valid' text, and every other case shows
        /// the ushort range from UINT16MinValue and UINT16MaxValue. Because the flags are set by
        /// the validators, the tooltip reflects the most recent validation rather than re-checking
        /// the current texts.
        /// </summary>
        private void UpdateRatedSpeedToolTip()
        {
            if (CurrentMotorType.Equals(IMPMEnum.IM))
            {
                if (_bMotorRatedFrequencyValid && _bPoleNumberValid)
                {
                    int iMaxRatedSpeed = Convert.ToInt32(Math.Floor(120 * Convert.ToDouble(MotorRatedFrequency, CultureInfo.InvariantCulture) / Convert.ToDouble(PoleNumber, CultureInfo.InvariantCulture) - 1));
                    RatedSpeedToolTip = iMaxRatedSpeed <= 0 ? 
                        string.Format(CultureInfo.CurrentCulture, Resources.VELOCITY_AXIS_RATED_SPEED_MAX_VALUE_NOT_VALID)
                        : string.Format(CultureInfo.CurrentCulture, ControlLibResources.VALUE_SCOPE, (ushort)0, iMaxRatedSpeed);

                }
                else
                {
                    RatedSpeedToolTip = string.Format(CultureInfo.CurrentCulture, ControlLibResources.VALUE_SCOPE, UINT16MinValue, UINT16MaxValue);
                }
            }
            else
            {
                RatedSpeedToolTip = string.Format(CultureInfo.CurrentCulture, ControlLibResources.VALUE_SCOPE, UINT16MinValue, UINT16MaxValue);
            }
        }

        /// <summary>
        /// The b encoder connected
        /// </summary>
        private bool _encoderConnected;

        /// <summary>
        /// Gets or sets a value indicating whether [encoder connected].
        /// </summary>
        /// <value><c>true</c> if [encoder connected]; otherwise, <c>false</c>.</value>
        public bool EncoderConnected
        {
            get
            {
                return _encoderConnected;
            }

            // Acts only when the value changes and the config still exists. The field is set
            // first, because Init*Settings and the encoder setters they call choose the 'Yes' or
            // 'No' config fields from it. The input list is rebuilt in full before either settings
            // path, since the 'Yes' path filters it in place. Modes are then recomputed from
            // SelectMotorType, which must not be null at this point.
            set
            {
                if (_encoderConnected != value)
                {
                    if (VelocityAxisMotorSettingConfig == null)
                    {
                        return;
                    }

                    Set(ref _encoderConnected, value);
                    VelocityAxisMotorSettingConfig.EncoderConnected = value;
                    EncoderInputTypeItems = VelocityAxisMotorSettingConfig.EncoderInputTypeEnum.GetEnumerationValues();
                    if (!value)
                    {
                        InitEncoderConnectedNoSettings();
                    }
                    else
                    {
                        InitEncoderConnectedYesSettings();
                    }

                    UpdateVelocityTorqueMode(SelectMotorType.DDFValue);

                    // Outside initialisation, switching the encoder off also sends a 0 and the
                    // forced pulses value on the device's config-modified token. Switching it on
                    // sends nothing extra here, though the encoder setters called above may
                    // already have sent notices.
                    if (_isInitialize != true && value == false)
                    {
                        // Messenger.Default.Send delivers by message type and token, so this int 0
                        // and the int DDFValue from SetEncoderSelection reach recipients
                        // registered for int, while the pulses go out as strings.
                        Messenger.Default.Send(0, Constants.MESSENGER_CONFIG_MODIFIED + _connectorContext.GetDevice(false).MetaObject.ObjectGuid.ToString());
                        RefreshPPRInGeneralSetting(EncoderPulsesPerRevolution);
                    }
                    RaisePropertyChanged("EncoderConnected");
                    RaisePropertyChanged("SelectEncoderType");
                    RaisePropertyChanged("SelectEncoderInputType");
                    RaisePropertyChanged("EncoderPulsesPerRevolution");
                }
            }
        }

        /// <summary>
        /// Looks up the parent device on each call. When it matches Constants.DML_MX300_VEL_MODULE,
        /// only the velocity mode is set; otherwise both modes are set from the motor type and the
        /// encoder state.
        /// </summary>
        public void UpdateVelocityTorqueMode(int motorType)
        {
            IDeviceObject device = APEnvironment.DeviceObjectHelper.GetDeviceObject(_parentGuid);

            if (EditorConfigData.ConfigData.IsMatchedDevice(device, Constants.DML_MX300_VEL_MODULE))
            {
                UpdateMX300VelocityMode(motorType);
            }
            else
            {
                UpdateVelocityTorqueModeWithEncoder(motorType);
            }
          
        }

        /// <summary>
        /// Mode pairs (velocity, torque) by motor type. ACPMSynchronousMotor gets 8, 4 with or
        /// without an encoder. InductionMotor gets 3, 0 with an encoder and 0, 2 without. The
        /// reluctance and IPM motor types get 4, 1 with an encoder and 2, 1 without. Any other
        /// value leaves both modes as they were. The encoder state comes from _encoderConnected, so
        /// callers must update that field first.
        /// </summary>
        private void UpdateVelocityTorqueModeWithEncoder(int motorType)
        {
            if (Convert.ToUInt32(motorType).Equals((uint)MotorTypeEnumItems.ACPMSynchronousMotor))
            {
                VelocityAxisMotorSettingConfig.VelocityMode = VELOCITY_MODE_8;
                VelocityAxisMotorSettingConfig.TorqueMode = MODE_VALUE_4;
            }
            else if (Convert.ToUInt32(motorType).Equals((uint)MotorTypeEnumItems.InductionMotor))
            {
                if (_encoderConnected)
                {
                    VelocityAxisMotorSettingConfig.VelocityMode = MODE_VALUE_3;
                    VelocityAxisMotorSettingConfig.TorqueMode = 0;
                }
                else
                {
                    VelocityAxisMotorSettingConfig.VelocityMode = 0;
                    VelocityAxisMotorSettingConfig.TorqueMode = MODE_VALUE_2;
                }

            }
            else if (Convert.ToUInt32(motorType).Equals((uint)MotorTypeEnumItems.ACPermanentMagnetReluctanceSynchronousMotor) ||
                     Convert.ToUInt32(motorType).Equals((uint)MotorTypeEnumItems.ACPMSynchronousMotorIPMType))
            {
                if (_encoderConnected)
                {
                    VelocityAxisMotorSettingConfig.VelocityMode = MODE_VALUE_4;
                    VelocityAxisMotorSettingConfig.TorqueMode = 1;
                }
                else
                {
                    VelocityAxisMotorSettingConfig.VelocityMode = MODE_VALUE_2;
                    VelocityAxisMotorSettingConfig.TorqueMode = 1;
                }
            }
        }

        /// <summary>
        /// Writes only the velocity mode: 0 for InductionMotor, and 2 for the reluctance and IPM
        /// types. ACPMSynchronousMotor and other types leave it unchanged, and the torque mode is
        /// never touched here.
        /// </summary>
        private void UpdateMX300VelocityMode(int motorType)
        {
            if (Convert.ToUInt32(motorType).Equals((uint)MotorTypeEnumItems.InductionMotor))
            {
                VelocityAxisMotorSettingConfig.VelocityMode = 0;
            }
            else if (Convert.ToUInt32(motorType).Equals((uint)MotorTypeEnumItems.ACPermanentMagnetReluctanceSynchronousMotor) ||
                                 Convert.ToUInt32(motorType).Equals((uint)MotorTypeEnumItems.ACPMSynchronousMotorIPMType))
            {
                VelocityAxisMotorSettingConfig.VelocityMode = MODE_VALUE_2;
            }

        }

        /// <summary>
        /// True when no parent device is found or the parent does not match
        /// Constants.DML_C2000_POS_DRIVE. The lookup runs again on every read.
        /// </summary>
        public bool EnableEncoderConnected
        {
            get
            {
                IDeviceObject device = APEnvironment.DeviceObjectHelper.GetDeviceObject(_parentGuid);
                return device == null || !EditorConfigData.ConfigData.IsMatchedDevice(device, Constants.DML_C2000_POS_DRIVE);
            }
        }

        /// <summary>
        /// True when no parent device is found or the parent matches the velocity module constant.
        /// InitValue then skips all encoder initialisation, and the encoder fields keep whatever
        /// they held.
        /// </summary>
        public bool IsHideEncoderSetting
        {
            get
            {
                IDeviceObject device = APEnvironment.DeviceObjectHelper.GetDeviceObject(_parentGuid);

                return device == null || EditorConfigData.ConfigData.IsMatchedDevice(device, Constants.DML_MX300_VEL_MODULE);
            }
        }

        /// <summary>
        /// The b is encoder type enabled
        /// </summary>
        private bool _isEncoderTypeEnabled;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is encoder type enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is encoder type enabled; otherwise, <c>false</c>.</value>
        public bool IsEncoderTypeEnabled
        {
            get
            {
                return _isEncoderTypeEnabled;
            }

            set
            {
                Set(ref _isEncoderTypeEnabled, value);
            }
        }

        /// <summary>
        /// The b is encoder input type enabled
        /// </summary>
        private bool _isEncoderInputTypeEnabled;
        
        public bool IsEncoderInputTypeEnabled
        {
            get
            {
                return _isEncoderInputTypeEnabled;
            }

            set
            {
                Set(ref _isEncoderInputTypeEnabled, value);
            }
        }

        private bool _isEncoderPPREnabled;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is encoder PPR enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is encoder PPR enabled; otherwise, <c>false</c>.</value>
        public bool IsEncoderPPREnabled
        {
            get
            {
                return _isEncoderPPREnabled;
            }

            set
            {
                Set(ref _isEncoderPPREnabled, value);
            }
        }

        /// <summary>
        /// The e encoder type
        /// </summary>
        private EnumerationClass _selectEncoderType;

        /// <summary>
        /// Order matters here. The choice is first written to the 'Yes' or 'No' config field and
        /// announced, and IsModifyTamagawaSelection is then evaluated while _selectEncoderType
        /// still holds the old type. When the type really changes and _isEncoderSelectionChanged is
        /// true, the field is updated before the type-specific step, so the pulses setter, through
        /// RefreshPPRInGeneralSetting, already sees the new type. The list is rebuilt in full
        /// before that step filters it.
        /// </summary>
        public EnumerationClass SelectEncoderType
        {
            get
            {
                return _selectEncoderType;
            }

            set
            {
                SetEncoderSelection(value);
                var isModifyTamagawaSelection = IsModifyTamagawaSelection(value);
                if (value != null && _selectEncoderType != value && _isEncoderSelectionChanged)
                {
                    _selectEncoderType = value;
                    EncoderInputTypeItems = VelocityAxisMotorSettingConfig.EncoderInputTypeEnum.GetEnumerationValues();
                    if (value.DDFValue == (uint)EncoderTypeEnumItems.PulseAndDirectionWithPhaseAError)
                    {
                        SetPulseInput();
                    }
                    else if (value.DDFValue == (uint)EncoderTypeEnumItems.Tamagawa)
                    {
                        SetTamagawa();
                    }
                    else
                    {
                        SetOtherEncoderType(isModifyTamagawaSelection);
                    }
                }
                // Stores the value in every case, including null, which the branch above skips.
                Set(ref _selectEncoderType, value);
                RaisePropertyChanged("SelectEncoderType");

                // Outside initialisation, the current pulses value is announced again after every
                // assignment, even when the type is unchanged.
                if (EncoderPulsesPerRevolution != null && !_isInitialize)
                {
                    RefreshPPRInGeneralSetting(EncoderPulsesPerRevolution);
                }
                // Re-arms the full handling after Init*Settings cleared it for a single
                // assignment.
                _isEncoderSelectionChanged = true;
            }
        }

        /// <summary>
        /// Writes only non-null values, and only when they differ from the stored one. Outside
        /// initialisation the messenger notice with the type's DDFValue is sent even if nothing
        /// changed.
        /// </summary>
        private void SetEncoderSelection(EnumerationClass value)
        {
           
            if (_encoderConnected)
            {
                if (value != null && VelocityAxisMotorSettingConfig.EncoderTypeSelectionYes != Convert.ToUInt32(value.DDFValue))
                {
                    VelocityAxisMotorSettingConfig.EncoderTypeSelectionYes = Convert.ToUInt32(value.DDFValue);
                }
            }
            else
            {
                if (value != null && VelocityAxisMotorSettingConfig.EncoderTypeSelectionNo != Convert.ToUInt32(value.DDFValue))
                {
                    VelocityAxisMotorSettingConfig.EncoderTypeSelectionNo = Convert.ToUInt32(value.DDFValue);
                }
            }
            if(value != null && !_isInitialize)
                Messenger.Default.Send(value.DDFValue, Constants.MESSENGER_CONFIG_MODIFIED + _connectorContext.GetDevice(false).MetaObject.ObjectGuid.ToString());
        }

        /// <summary>
        /// True only when the previous type is Tamagawa and the new one is not, including null.
        /// SetOtherEncoderType then divides the stored pulses by 4 to reverse the quadrupled
        /// Tamagawa value.
        /// </summary>
        private bool IsModifyTamagawaSelection(EnumerationClass value)
        {
            var isModifyTamagawaSelection = false;
            if (_selectEncoderType != null && _selectEncoderType.DDFValue == (uint)EncoderTypeEnumItems.Tamagawa)
            {
                if (value == null || value.DDFValue != (uint)EncoderTypeEnumItems.Tamagawa)
                {
                    isModifyTamagawaSelection = true;
                }
            }

            return isModifyTamagawaSelection;
        }
        /// <summary>
        /// Keeps only SinglePhaseInput, selects it and disables the input type box, while PPR stays
        /// editable. The final self-assignment of EncoderPulsesPerRevolution skips the refresh
        /// because the value is unchanged, but it still stores the value in the current 'Yes' or
        /// 'No' config field and raises the notification.
        /// </summary>
        private void SetPulseInput()
        {
            IsEncoderInputTypeEnabled = false;
            IsEncoderPPREnabled = true;

            foreach (var enumItem in EncoderInputTypeItems.Where(item => item.DDFValue != (uint)EncoderInputTypeEnumItems.SinglePhaseInput).ToList())
            {
                if (enumItem != null)
                {
                    EncoderInputTypeItems.Remove(enumItem);
                }
            }

            var encoderType = EncoderInputTypeItems.FirstOrDefault(item => item.DDFValue == (uint)EncoderInputTypeEnumItems.SinglePhaseInput);
            if (encoderType != null)
            {
                SelectEncoderInputType = encoderType;
            }

            EncoderPulsesPerRevolution = EncoderPulsesPerRevolution;
        }
        /// <summary>
        /// Keeps only FWDAleadsB, disables both boxes and fixes the pulses at 4 * 32768 = 131072,
        /// the only value GetPulsesPerRevolution accepts for this type. Because SelectEncoderType
        /// is already Tamagawa, the refresh sends "131072" without further scaling.
        /// </summary>
        private void SetTamagawa()
        {
            IsEncoderInputTypeEnabled = false;
            IsEncoderPPREnabled = false;

            foreach (var enumItem in EncoderInputTypeItems.Where(item => item.DDFValue != (uint)EncoderInputTypeEnumItems.FWDAleadsB).ToList())
            {
                if (enumItem != null)
                {
                    EncoderInputTypeItems.Remove(enumItem);
                }
            }

            var encoderType = EncoderInputTypeItems.FirstOrDefault(item => item.DDFValue == (uint)EncoderInputTypeEnumItems.FWDAleadsB);
            if (encoderType != null)
            {
                SelectEncoderInputType = encoderType;
            }

            EncoderPulsesPerRevolution = (4 * 32768).ToString(CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Removes SinglePhaseInput, which belongs to the pulse-and-direction type. When the config
        /// is marked connected, the boxes are enabled and the stored 'Yes' input type is
        /// reselected; this gives null if that type was removed. The pulses are then restored, and
        /// when leaving Tamagawa with a parsable stored value they are divided by 4 using integer
        /// division, so 131072 becomes 32768.
        /// </summary>
        private void SetOtherEncoderType(bool isModifyTamagawaSelection)
        {

            var enumItem = EncoderInputTypeItems.FirstOrDefault(item => item.DDFValue == (uint)EncoderInputTypeEnumItems.SinglePhaseInput);
            if (enumItem != null)
            {
                EncoderInputTypeItems.Remove(enumItem);
            }

            if (VelocityAxisMotorSettingConfig.EncoderConnected)
            {
                IsEncoderInputTypeEnabled = true;
                IsEncoderPPREnabled = true;

                if (VelocityAxisMotorSettingConfig.EncoderInputTypeSettingYes != null)
                {
                    SelectEncoderInputType = EncoderInputTypeItems.FirstOrDefault(item => item.DDFValue == VelocityAxisMotorSettingConfig.EncoderInputTypeSettingYes);
                }

                EncoderPulsesPerRevolution = int.TryParse(VelocityAxisMotorSettingConfig.EncoderPulsesPerRevolutionYes, out int encoderPulsesPerRevolutionYes) && isModifyTamagawaSelection
                    ? (encoderPulsesPerRevolutionYes / 4).ToString(CultureInfo.InvariantCulture)
                    : VelocityAxisMotorSettingConfig.EncoderPulsesPerRevolutionYes;
            }
        }


        [PropertyValidateAttribute("SelectEncoderType")]
        public string ValidateSelectEncoderType(EnumerationClass newValue)
        {
            return newValue != null ? string.Empty : ControlLibResources.VALUE_SHOULD_NOT_BE_EMPTY;
        }

        /// <summary>
        /// The e encoder input type
        /// </summary>
        private EnumerationClass _selectEncoderInputType;

        /// <summary>
        /// Gets or sets the type of the encoder input.
        /// </summary>
        /// <value>The type of the encoder input.</value>
        public EnumerationClass SelectEncoderInputType
        {
            get
            {
                return _selectEncoderInputType;
            }

            // Stores the value first, including null, then writes a non-null DDFValue to the 'Yes'
            // or 'No' config field according to _encoderConnected, but only when it differs.
            // Unlike the type setter, it sends no messenger notice.
            set
            {
                Set(ref _selectEncoderInputType, value);
                if (_encoderConnected)
                {
                    if (value!= null && VelocityAxisMotorSettingConfig.EncoderInputTypeSettingYes != Convert.ToUInt32(value.DDFValue))
                    {
                        VelocityAxisMotorSettingConfig.EncoderInputTypeSettingYes = Convert.ToUInt32(value.DDFValue);
                    }
                }
                else
                {
                    if (value != null)
                    {
                        if (VelocityAxisMotorSettingConfig.EncoderInputTypeSettingNo != Convert.ToUInt32(value.DDFValue))
                        {
                            VelocityAxisMotorSettingConfig.EncoderInputTypeSettingNo = Convert.ToUInt32(value.DDFValue);
                        }
                    }
                }
                RaisePropertyChanged("SelectEncoderInputType");
            }
        }

        /// <summary>
        /// Reads the connected state from the config rather than from _encoderConnected. Without an
        /// encoder, the value must be an item with DDFValue 0; null or any other item fails with
        /// the 'not default' text.
        /// </summary>
        [PropertyValidateAttribute("SelectEncoderInputType")]
        public string ValidateSelectEncoderInputType(EnumerationClass newValue)
        {
            string error = string.Empty;

            if (VelocityAxisMotorSettingConfig.EncoderConnected == false)
            {
                if (newValue != null && newValue.DDFValue != 0 || newValue == null)
                {
                    error = Resources.VELOCITY_AXIS_ENCODER_INPUT_TYPE_SETTING_NOT_DEFAULT_VALUE;
                }
            }
            else
            {
                error = GetEncoderConnectedString(newValue);
            }

            return error;
        }

        /// <summary>
        /// Checks against the stored 'Yes' encoder type, not SelectEncoderType. Pulse-and-direction
        /// requires SinglePhaseInput, Tamagawa requires FWDAleadsB, and any other type only
        /// requires a selection.
        /// </summary>
        private string GetEncoderConnectedString(EnumerationClass newValue)
        {
            string error = string.Empty;
            if (VelocityAxisMotorSettingConfig.EncoderTypeSelectionYes == (uint)EncoderTypeEnumItems.PulseAndDirectionWithPhaseAError)
            {
                if (newValue == null || newValue.DDFValue != (uint)EncoderInputTypeEnumItems.SinglePhaseInput)
                {
                    error = Resources.VELOCTIY_AXIS_ENCODER_INPUT_TYPE_NOT_VALID;
                }
            }
            else if (VelocityAxisMotorSettingConfig.EncoderTypeSelectionYes == (uint)EncoderTypeEnumItems.Tamagawa)
            {
                if (newValue == null || newValue.DDFValue != (uint)EncoderInputTypeEnumItems.FWDAleadsB)
                {
                    error = Resources.VELOCTIY_AXIS_ENCODER_INPUT_TYPE_NOT_VALID_IN_TAMAGAWA;
                }
            }
            else
            {
                if (newValue == null)
                {
                    error = ControlLibResources.VALUE_SHOULD_NOT_BE_EMPTY;
                }
            }

            return error;
        }
        /// <summary>
        /// The s encoder pulses per revolution
        /// </summary>
        private string _encoderPulsesPerRevolution;

        /// <summary>
        /// Gets or sets the encoder pulses per revolution.
        /// </summary>
        /// <value>The encoder pulses per revolution.</value>
        public string EncoderPulsesPerRevolution
        {
            get
            {
                return _encoderPulsesPerRevolution;
            }

            // Announces the new value before storing it, and only when it differs from the stored
            // text. Null is kept in the property but never written to the config; non-null values
            // go to the 'Yes' or 'No' field according to _encoderConnected.
            set
            {
                if (_encoderPulsesPerRevolution != value)
                {
                    RefreshPPRInGeneralSetting(value);
                }

                Set(ref _encoderPulsesPerRevolution, value);
                
                if (_encoderConnected)
                {
                    if (value != null && VelocityAxisMotorSettingConfig.EncoderPulsesPerRevolutionYes != value)
                    {
                        VelocityAxisMotorSettingConfig.EncoderPulsesPerRevolutionYes = value;
                    }
                }
                else
                {
                    if (value != null && VelocityAxisMotorSettingConfig.EncoderPulsesPerRevolutionNo != value)
                    {
                        VelocityAxisMotorSettingConfig.EncoderPulsesPerRevolutionNo = value;
                    }
                }
                RaisePropertyChanged("EncoderPulsesPerRevolution");
            }
        }

        /// <summary>
        /// Sends the pulses on the device's config-modified token. With an encoder and a parsable
        /// value, non-Tamagawa types send four times the value, so "1024" becomes "4096", while
        /// Tamagawa sends it unchanged because 131072 already includes the factor of 4. In every
        /// other case, including null, unparsable text or no encoder, the raw value is sent. The
        /// product is computed as long so that even int.MaxValue does not overflow.
        /// </summary>
        private void RefreshPPRInGeneralSetting(string value)
        {
            if (int.TryParse(value, out int pprValue) && _encoderConnected)
            {
                if (SelectEncoderType == null || SelectEncoderType.DDFValue != (uint) EncoderTypeEnumItems.Tamagawa)
                {
                    Messenger.Default.Send((4L * pprValue).ToString(CultureInfo.InvariantCulture),
                        Constants.MESSENGER_CONFIG_MODIFIED + _connectorContext.GetDevice(false).MetaObject.ObjectGuid.ToString());
                }
                else
                {
                    Messenger.Default.Send(value,
                        Constants.MESSENGER_CONFIG_MODIFIED + _connectorContext.GetDevice(false).MetaObject.ObjectGuid.ToString());
                }
            }
            else
            {
                Messenger.Default.Send(value, Constants.MESSENGER_CONFIG_MODIFIED + _connectorContext.GetDevice(false).MetaObject.ObjectGuid.ToString());
            }
        }

        /// <summary>
        /// The connected state is read from the config. Without an encoder, only the exact text
        /// "1", the minimum formatted with the invariant culture, passes; "01" or " 1" fail with
        /// the 'not default' message.
        /// </summary>
        [PropertyValidateAttribute("EncoderPulsesPerRevolution")]
        public string ValidateEncoderPulsesPerRevolution(string newValue)
        {
            if (VelocityAxisMotorSettingConfig.EncoderConnected)
            {
                return GetPulsesPerRevolution(newValue);
            }

            if (!string.IsNullOrEmpty(newValue) && newValue.Equals(EncoderPulsesPerRevolutionMinValue.ToString(CultureInfo.InvariantCulture), StringComparison.InvariantCulture))
            {
                return string.Empty;
            }
            return Resources.VELOCITY_AXIS_ENCODER_PULSES_PER_REVOLUTION_NOT_DEFAULT_VALUE;
        }

        /// <summary>
        /// Empty or null fails first. For Tamagawa only 131072 passes. For any other type, or none
        /// selected, the value must parse as a uint from 1 to 65535, so "0" and "65536" fail.
        /// </summary>
        private string GetPulsesPerRevolution(string newValue)
        {
            if (string.IsNullOrEmpty(newValue))
            {
                return ControlLibResources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            if (SelectEncoderType != null && SelectEncoderType.DDFValue == (uint)EncoderTypeEnumItems.Tamagawa)
            {
                if (!uint.TryParse(newValue, out uint pprValue) || pprValue != 131072)
                {
                    return Resources.VELOCTIY_AXIS_PPR_NOT_VALID_IN_TAMAGAWA;
                }
            }
            else
            { 
                if (!uint.TryParse(newValue, out uint pprValue) || pprValue > 65535 || pprValue < EncoderPulsesPerRevolutionMinValue)
                {
                    return string.Format(CultureInfo.CurrentCulture, ControlLibResources.VALUE_SCOPE, EncoderPulsesPerRevolutionMinValue, (ushort)65535);
                }
            }

            return string.Empty;
        }

        public ushort EncoderPulsesPerRevolutionMinValue
        {
            get
            {
                return 1;
            }
        }

        public string EncoderPulsesPerRevolutionToolTip
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, ControlLibResources.VALUE_SCOPE, EncoderPulsesPerRevolutionMinValue, (ushort)65535);
            }
        }

        /// <summary>
        /// IDataProvider lookup: returns the current pulses text for
        /// Constants.DATA_SRC_AXIS_TRANSMECH_SCALINGINCS and null for every other id; parameters
        /// are not used. The raw text is returned, not the quadrupled value that
        /// RefreshPPRInGeneralSetting sends.
        /// </summary>
        public object GetValue(string id, object[] parameters)
        {
            if (IsSupported(id) != (int) DataSrcSupportState.NotSupported && id == Constants.DATA_SRC_AXIS_TRANSMECH_SCALINGINCS)
            { 
                return EncoderPulsesPerRevolution;
            }

            return null;
        }

        /// <summary>
        /// Supported only for ids listed in _dataSources; null or empty ids are NotSupported. The
        /// state is returned as its int value.
        /// </summary>
        public int IsSupported(string id)
        {
            if (!string.IsNullOrEmpty(id) && _dataSources.Contains(id))
            {
                return (int) DataSrcSupportState.Supported;
            }

            return (int) DataSrcSupportState.NotSupported;
        }

        /// <summary>
        /// Reloads on any DeviceUpdated event. Reload ignores its arguments, so null is passed for
        /// both.
        /// </summary>
        private void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            Reload(null, null);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"> true to release both managed and unmanaged resources; false to release only unmanaged resources. </param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing. Disposing clears the config, after which
            // ReleaseDeviceObjectAccess and the EncoderConnected setter return early, and detaches
            // the device handler so no further reloads run.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                VelocityAxisMotorSettingConfig = null;

                if (_deviceMgr10 != null)
                {
                    _deviceMgr10.DeviceUpdated -= OnDeviceUpdated;
                }
            }

            _disposed = true;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _disposed;
        /// <summary>
        /// Starts true, so a SelectEncoderType assignment made outside Init*Settings gets the full
        /// handling; those methods clear it for exactly one assignment.
        /// </summary>
        private bool _isEncoderSelectionChanged = true;
        /// <summary>
        /// Starts true, so the notices guarded by it in SetEncoderSelection, the SelectEncoderType
        /// setter and the EncoderConnected setter stay silent until the first InitValue finishes.
        /// InitValue sets it true again for its own pass and false at the end.
        /// </summary>
        private bool _isInitialize = true;
        /// <summary>
        /// Data-source ids answered by IsSupported and GetValue; it holds a single entry.
        /// </summary>
        private readonly List<string> _dataSources = new List<string>
        {
            Constants.DATA_SRC_AXIS_TRANSMECH_SCALINGINCS,
        };
    }
}
