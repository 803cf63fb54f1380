/*
 * View model for a soft-motion axis motor page. Reload reads the motor type and encoder resolution
 * from the axis connector's host parameter set. After loading, user edits in the property setters
 * are sent through the MVVM Light messenger to listeners keyed by the device's object GUID. The
 * Initialized flag separates these two phases: while it is false, setters only store values and
 * raise notifications. Validation of the resolution applies only while an encoder is connected.
 */
namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis {
    using System;
    using System.Collections.ObjectModel;
    using PelreLin.FenlaRex.ControlLib;
    using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
    using PELTELOR.ElreVia.DeviceObject;
    using GalaSoft.MvvmLight.Messaging;
    using System.Globalization;

    public class SoftMotionAxisMotorVM : ValidatableViewModelBase, IDisposable {
        /// <summary>
        /// False until Reload finishes. The setters check it so that values loaded from parameters
        /// do not switch the UI or send messages back to the editor.
        /// </summary>
        protected bool Initialized = false;
        private IConnectorContext _connectorContext;

        private readonly ObservableCollection<SMMotorType> _motorTypeItems = new ObservableCollection<SMMotorType>();
        private SMMotorType _selectMotorType;
        private bool _encoderConnected;
        private bool _isEncoderSettingHidden = true;

        private string _encoderResolutionLabelName;
        private string _encoderResolutionUnit;
        /// <summary>
        /// Inclusive range 1 to 200000000, shared by ValidateEncoderResolution and
        /// EncoderResolutionToolTip.
        /// </summary>
        private readonly uint EncoderResolutionMinValue = 1;
        private readonly uint EncoderResolutionMaxValue = 200000000;
        private string _encoderResolution;


        public SoftMotionAxisMotorVM(IConnectorContext connectorContext, string pageGuid) {
            _connectorContext = connectorContext;

            _motorTypeItems = new ObservableCollection<SMMotorType>();
            // Only two choices are offered, and they appear in this order.
            _motorTypeItems.Add(SMMotorType.LinearMotor);
            _motorTypeItems.Add(SMMotorType.DeltaSPM);
        }

        public void Reload(object sender, ParameterChangedEventArgs e) {
            // Cleared first so the property assignments below neither send messages nor run the
            // setters' UI switching. The UI is set explicitly instead. On the early return below,
            // the flag stays false, so later edits send nothing.
            Initialized = false;
            var connector = Utility.GetConnector(_connectorContext.GetDevice(false), SoftMotionAxis.Constants.AXIS_CONNECTOR_ID);
            var parameterSet = connector.HostParameterSet as IParameterSet2;
            if (parameterSet == null) {
                return;
            }

            // 讀參數值
            var motorSelectedParameter = parameterSet.GetParameter(SoftMotionAxis.Constants.MOTOR_SELECTION);
            if (motorSelectedParameter == null) {
                SelectMotorType = SMMotorType.LinearMotor;
            } else {
                // The stored value is parsed as an integer index and cast to the enum. Non-numeric
                // text makes int.Parse throw. A number outside the enum still casts without error.
                int motorTypeIndex = int.Parse(motorSelectedParameter.Value);
                SelectMotorType = (SMMotorType)motorTypeIndex;
            }

            // 根據 motor type 設定相關 UI 或參數
            if (_selectMotorType == SMMotorType.DeltaSPM) {
                EncoderConnected = true;
                InitEncoderConnectedUI();
            } else {
                EncoderConnected = false;
                InitEncoderNotConnectedUI();
            }

            // 更新其他 UI 設定
            var encoderSettingParameter = parameterSet.GetParameter(SoftMotionAxis.Constants.LINEAR_MOTOR_MPP);
            // A missing parameter falls back to the minimum, so the field shows "1".
            if (encoderSettingParameter == null) {
                // 值不存在
                EncoderResolution = EncoderResolutionMinValue.ToString();
            } else {
                EncoderResolution = encoderSettingParameter.Value;
            }

            // From here on, property changes go through the messenger path.
            Initialized = true;
        }

        /// <summary>
        /// Shows the encoder settings and labels the resolution field with the encoder-resolution
        /// text and unit.
        /// </summary>
        private void InitEncoderConnectedUI() {
            // 連接編碼器
            IsEncoderSettingHidden = false;
            // 初始一次編碼器解析度參數
            EncoderResolutionLabelName = Resources.LINEAR_MOTOR_ENCODER_REVOLUTION_LABEL;
            EncoderResolutionUnit = SoftMotionAxis.Resources.LINEAR_MOTOR_ENCODER_REVOLUTION_UNIT;
        }

        /// <summary>
        /// Hides the encoder settings and relabels the same field as pulses per revolution with its
        /// unit.
        /// </summary>
        private void InitEncoderNotConnectedUI() {
            // 不連接編碼器
            IsEncoderSettingHidden = true;
            // 顯示PPR
            EncoderResolutionLabelName = SoftMotionAxis.Resources.VELOCITY_AXIS_ENCODER_PULSES_PER_REVOLUTION;
            EncoderResolutionUnit = SoftMotionAxis.Resources.AXIS_MOTOR_SETTING_PPR_UNIT;
        }

        /// <summary>
        /// 馬達特性項目清單
        /// </summary>
        public ObservableCollection<SMMotorType> MotorTypeItems {
            get { return _motorTypeItems; }
        }

        /// <summary>
        /// 選擇的馬達特性
        /// </summary>
        public SMMotorType SelectMotorType {
            get { return _selectMotorType; }
            set {
                Set(ref _selectMotorType, value);
                // Only user changes after Reload reach the editor. The message token is the
                // config-modified constant followed by the device GUID, so only this device's
                // listeners receive it.
                if (Initialized) {
                    if (_selectMotorType == SMMotorType.DeltaSPM) {
                        // 使用旋轉馬達
                        EncoderConnected = true;
                        // Reassigning the current value reruns the EncoderResolution setter. That
                        // setter sends the resolution message even when the value is unchanged, so
                        // the editor gets the current resolution when switching to DeltaSPM.
                        EncoderResolution = _encoderResolution;
                    } else {
                        // 線型馬達
                        EncoderConnected = false;
                    }
                    // 把訊息送出去給 editor, 讓他更新內部的值
                    Messenger.Default.Send<SMMotorType>(value, SoftMotionAxis.Constants.MESSENGER_CONFIG_MODIFIED + _connectorContext.GetDevice(false).MetaObject.ObjectGuid.ToString());
                }
                RaisePropertyChanged("SelectMotorType");
            }
        }

        /// <summary>
        /// 連接編碼器
        /// </summary>
        public bool EncoderConnected {
            get { return _encoderConnected; }
            set {
                Set(ref _encoderConnected, value);
                // 根據 EncoderConnected 設置一次 UI 顯示
                if (Initialized) {
                    if (_encoderConnected) {
                        InitEncoderConnectedUI();
                    } else {
                        InitEncoderNotConnectedUI();
                    }
                }
                RaisePropertyChanged("EncoderConnected");
            }
        }

        /// <summary>
        /// 是否顯示編碼器馬達設定
        /// </summary>
        public bool IsEncoderSettingHidden {
            get { return _isEncoderSettingHidden; }
            set { Set(ref _isEncoderSettingHidden, value); }
        }

        /// <summary>
        /// 編碼器解析度標籤名稱
        /// </summary>
        public string EncoderResolutionLabelName {
            get { return _encoderResolutionLabelName; }
            set { Set(ref _encoderResolutionLabelName, value); }
        }

        /// <summary>
        /// 編碼器解析度標籤單位
        /// </summary>
        public string EncoderResolutionUnit {
            get { return _encoderResolutionUnit; }
            set { Set(ref _encoderResolutionUnit, value); }
        }

        /// <summary>
        /// 編碼器解析度
        /// </summary>
        public string EncoderResolution {
            get { return _encoderResolution; }
            set {
                Set(ref _encoderResolution, value);
                int intValue;
                // Only text that parses as an int is sent, and no range check happens here. For
                // example, "0" is sent, while "abc" is stored but not sent. Range errors are
                // reported separately by ValidateEncoderResolution.
                if (Initialized && int.TryParse(value, out intValue)) {
                    Messenger.Default.Send<int>(intValue, SoftMotionAxis.Constants.MESSENGER_ENCODER_MPP_MODIFIED + _connectorContext.GetDevice(false).MetaObject.ObjectGuid.ToString());
                }
                RaisePropertyChanged("EncoderResolution");
            }
        }

        /// <summary>
        /// 編碼器解析度提示
        /// </summary>
        public string EncoderResolutionToolTip {
            // Formats the same range message that validation returns, so the tooltip and the error
            // text match.
            get { return String.Format(CultureInfo.CurrentCulture, FenlaRex.ControlLib.Resources.VALUE_SCOPE, EncoderResolutionMinValue, EncoderResolutionMaxValue); }
        }

        [PropertyValidate("EncoderResolution")]
        public string ValidateEncoderResolution(String newValue) {
            // Without an encoder, any text passes. With one, an empty value gets the empty-value
            // message. Unparsable or out-of-range text, such as "0" or "abc", gets the range
            // message.
            if (EncoderConnected) {
                if (String.IsNullOrEmpty(newValue)) {
                    return FenlaRex.ControlLib.Resources.VALUE_SHOULD_NOT_BE_EMPTY;
                }
                UInt32 encoderResolution;
                if (!UInt32.TryParse(newValue, out encoderResolution) || encoderResolution > EncoderResolutionMaxValue || encoderResolution < EncoderResolutionMinValue) {
                    return String.Format(CultureInfo.CurrentCulture, FenlaRex.ControlLib.Resources.VALUE_SCOPE, EncoderResolutionMinValue, EncoderResolutionMaxValue);
                }
            }
            // An empty string means no error.
            return String.Empty;
        }

        #region IDisposable Implementation and Destructor

        private bool _disposed = false;

        /// <summary>
        /// Only drops the connector context reference. The _disposed flag makes repeated calls do
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!_disposed) {
                if (disposing) {
                    _connectorContext = null;
                }
                _disposed = true;
            }
        }
        public void Dispose() {
            Dispose(true);
            // Called after Dispose(true) so a finalizer, if one exists, will not run again.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
