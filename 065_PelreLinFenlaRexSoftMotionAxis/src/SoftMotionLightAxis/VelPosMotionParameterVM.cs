/*
 * Binds the velocity/position ramp settings of a VelPosMotionParameterConfig to a validatable view
 * model. Choosing a ramp type writes its DDFValue into the config and shows the
 * acceleration/deceleration time rows only for the value 1. The four time strings are mirrored
 * into the config whenever they are set. Reload asks the config to load itself and then copies its
 * four times back through the same setters. Each time property is checked by a PropertyValidate
 * method, and all four share one rule: the value must be non-empty, numeric and between 0 and 25.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.Model;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System;
using System.ComponentModel;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    /// <summary>
    /// 速度/位置轴 ViewModel
    /// </summary>
    public class VelPosMotionParameterVM : ValidatableViewModelBase
    {
        #region Private Fields

        private VelPosMotionParameterConfig _motionParameterConfig;
        private EnumerationClass _selectRampType;
        /// <summary>
        /// A ramp type whose DDFValue equals this number makes IsDisplay true; every other value
        /// hides the time rows.
        /// </summary>
        private readonly int S_CURVE_ENUM_VALUE = 1;
        private string _velocityRampTypeTooltip = string.Empty;
        private bool _isDisplay;

        /// <summary>
        /// The four time strings stay empty after construction until Reload copies them from the
        /// config; an empty value fails validation with the "must not be empty" message.
        /// </summary>
        private string _accBeginTime = string.Empty;
        private string _decBeginTime = string.Empty;
        private string _accArrivalTime = string.Empty;
        private string _decArrivalTime = string.Empty;

        #endregion

        #region Constructor

        public VelPosMotionParameterVM(VelPosMotionParameterConfig velocityMotionParameterConfig)
        {
            _motionParameterConfig = velocityMotionParameterConfig;
            _velocityRampTypeTooltip = _motionParameterConfig.MotionParameterEnum.Description;
            _isDisplay = false;
            // Assigning through the property rather than the field means the default ramp type
            // also sets IsDisplay and the config's SelectRampTypeValue during construction.
            SelectRampType = _motionParameterConfig.EnumerationDefault;
        }

        /// <summary>
        /// 初始化ViewModel设置数值
        /// </summary>
        private void InitValue()
        {
            // The config must load before the copies so the properties receive fresh values. Each
            // assignment then runs a setter that finds the config already holds the same string,
            // so nothing is written back.
            MotionParameterConfig.LoadConfiguration();
            AccBeginTime = MotionParameterConfig.AccBeginTime;
            DecBeginTime = MotionParameterConfig.DecBeginTime;
            AccArrivalTime = MotionParameterConfig.AccArrivalTime;
            DecArrivalTime = MotionParameterConfig.DecArrivalTime;
        }

        #endregion

        /// <summary>
        /// 从Config重新加载数值到VM
        /// </summary>
        public void Reload()
        {
            // Public entry point for refreshing the view from the stored configuration; the
            // constructor does not do this by itself.
            InitValue();
        }


        #region Public property

        /// <summary>
        /// 获取运动参数
        /// </summary>
        public VelPosMotionParameterConfig MotionParameterConfig
        {
            get { return _motionParameterConfig; }
        }

        /// <summary>
        /// 获取/设置速度/位置控制模式-》选择速度曲线类型
        /// </summary>
        public EnumerationClass SelectRampType
        {
            get { return _selectRampType; }
            set
            {
                // Assigning the same ramp type again is ignored, so IsDisplay and the config are
                // not touched.
                if (_selectRampType != value)
                {
                    base.Set(ref _selectRampType, value, false);
                    // Example: a selection with DDFValue 1 shows the acceleration/deceleration
                    // time rows, and one with DDFValue 0 hides them. The chosen DDFValue is then
                    // stored in the config's SelectRampTypeValue.
                    if (value.DDFValue.Equals(S_CURVE_ENUM_VALUE))
                    {
                        IsDisplay = true;
                    }
                    else
                    {
                        IsDisplay = false;
                    }

                    _selectRampType.DDFValue = value.DDFValue;
                    //Set CFF值
                    MotionParameterConfig.SelectRampTypeValue = _selectRampType.DDFValue;
                }
            }
        }

        /// <summary>
        /// 获取 速度斜坡类型 Tooltip 字符串
        /// </summary>
        public string VelocityRampTypeTooltip
        {
            get { return _velocityRampTypeTooltip; }
        }

        /// <summary>
        /// 加/减速时间行是否可见
        /// </summary>
        public bool IsDisplay
        {
            get { return _isDisplay; }
            set
            {
                base.Set(ref _isDisplay, value, false);
                // PropertyChanged is raised explicitly after every assignment, even when the value
                // has not changed.
                base.RaisePropertyChanged("IsDisplay");
            }
        }

        /// <summary>
        /// 斜坡类型 范围 Tooltip 字符串
        /// </summary> 
        public string ToolTipRange
        {
            get
            {
                // Builds the same range text that ValidateValue returns for non-numeric or
                // out-of-range input. The bounds 0 and 25 are formatted as "0.00" and "25.00"
                // using the current culture.
                return string.Format(PelreLin.FenlaRex.ControlLib.Resources.VALUE_SCOPE, ((UInt16)0).ToString("0.00"), ((UInt16)25).ToString("0.00"));
            }
        }

        /// <summary>
        /// 获取/设置 加速度开始曲线时间
        /// </summary>
        public string AccBeginTime
        {
            get { return _accBeginTime; }
            set
            {
                base.Set(ref _accBeginTime, value, false);
                // The config is written only when its stored string differs, so a Reload pass does
                // not write the same value back.
                if (MotionParameterConfig.AccBeginTime != value)
                {
                    MotionParameterConfig.AccBeginTime = value;
                }
                // The change notification is raised explicitly after the config is updated, so the
                // view sees the change even when the value is unchanged.
                base.RaisePropertyChanged("AccBeginTime");
            }
        }

        /// <summary>
        /// 验证 加速度开始曲线时间
        /// </summary>
        /// <param name="newValue">要验证的值</param>
        /// <returns> 错误信息，返回null则没有错误 </returns>
        [PropertyValidate("AccBeginTime")]
        public string ValidateAccBeginTime(string newValue)
        {
            // The validation framework finds this method by the property name in its
            // PropertyValidate attribute. An empty string means the value is valid, and any other
            // text is the error to show.
            return ValidateValue(newValue);
        }


        /// <summary>
        /// 获取/设置 减速度开始曲线时间
        /// </summary>
        public string DecBeginTime
        {
            get { return _decBeginTime; }
            set
            {
                base.Set(ref _decBeginTime, value, false);
                // The same pattern as AccBeginTime: store the field, update the config only when
                // its string differs, then notify.
                if (MotionParameterConfig.DecBeginTime != value)
                {
                    MotionParameterConfig.DecBeginTime = value;
                }
                base.RaisePropertyChanged("DecBeginTime");
            }
        }

        /// <summary>
        /// 验证 减速度开始曲线时间
        /// </summary>
        /// <param name="newValue">要验证的值</param>
        /// <returns> 错误信息，返回null则没有错误 </returns>
        [PropertyValidate("DecBeginTime")]
        public string ValidateDecBeginTime(string newValue)
        {
            return ValidateValue(newValue);
        }

        /// <summary>
        /// 获取/设置 加速度到达曲线时间
        /// </summary>
        public string AccArrivalTime
        {
            get { return _accArrivalTime; }
            set
            {
                base.Set(ref _accArrivalTime, value, false);
                // Skips the config write when the config already holds this string, as happens on
                // Reload.
                if (MotionParameterConfig.AccArrivalTime != value)
                {
                    MotionParameterConfig.AccArrivalTime = value;
                }
                base.RaisePropertyChanged("AccArrivalTime");
            }
        }

        /// <summary>
        /// 验证 加速度到达曲线时间
        /// </summary>
        /// <param name="newValue">要验证的值</param>
        /// <returns> 错误信息，返回null则没有错误 </returns>
        [PropertyValidate("AccArrivalTime")]
        public string ValidateAccArrivalTime(string newValue)
        {
            return ValidateValue(newValue);
        }


        /// <summary>
        /// 获取/设置 减速度到达曲线时间
        /// </summary>
        public string DecArrivalTime
        {
            get { return _decArrivalTime; }
            set
            {
                base.Set(ref _decArrivalTime, value, false);
                // Updates the config's deceleration arrival time only when it differs from the new
                // string.
                if (MotionParameterConfig.DecArrivalTime != value)
                {
                    MotionParameterConfig.DecArrivalTime = value;
                }
                base.RaisePropertyChanged("DecArrivalTime");

            }
        }

        /// <summary>
        /// 验证 减速度到达曲线时间
        /// </summary>
        /// <param name="newValue">要验证的值</param>
        /// <returns> 错误信息，返回null则没有错误 </returns>
        [PropertyValidate("DecArrivalTime")]
        public string ValidateDecArrivalTime(string newValue)
        {
            return ValidateValue(newValue);
        }

        #endregion

        #region Validate Method

        /// <summary>
        ///  <para>加/减速时间验证逻辑 </para>
        /// <para>输入为空，提示：输入不能为空</para>
        /// <para>输入非数值，提示：有效范围为 0.00～25.00</para>
        /// <para>输入超出范围，提示：有效范围为 0.00～25.00</para>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string ValidateValue(string value)
        {
            // An empty string stays the result when every check passes; only failed checks replace
            // it.
            string _validateMsg = string.Empty;
            //输入为空，提示：输入不能为空
            if (string.IsNullOrEmpty(value))
            {
                _validateMsg = PelreLin.FenlaRex.ControlLib.Resources.VALUE_SHOULD_NOT_BE_EMPTY;
                return _validateMsg;
            }

            // Parsing uses the current culture, so the decimal separator follows the system
            // settings. For example, "abc" fails here and gets the range message.
            double _tmp;
            //加/减速时间非数值，提示：有效范围为 0.00～25.00
            if (!double.TryParse(value, out _tmp))
            {
                _validateMsg = string.Format(PelreLin.FenlaRex.ControlLib.Resources.VALUE_SCOPE, ((UInt16)0).ToString("0.00"), ((UInt16)25).ToString("0.00"));
                return _validateMsg;
            }

            //加/减速时间超出范围，提示：有效范围为 0.00～25.00
            if (_tmp < 0 || _tmp > 25)//Acc/Dec Times  range from 0 to 25 s 
            {
                // Both bounds are inclusive, so "0" and "25" pass, while "25.01" or "-0.5" get the
                // same range message as non-numeric input.
                _validateMsg = string.Format(PelreLin.FenlaRex.ControlLib.Resources.VALUE_SCOPE, ((UInt16)0).ToString("0.00"), ((UInt16)25).ToString("0.00"));
            }

            // At this point the result is either the range message or the empty success string.
            return _validateMsg;
        }
        #endregion
    }
}
