/*
 * View model for one motion parameter. It exposes the selected ramp type, a tooltip and an online
 * flag. Whenever the selection changes, the selected item's DDFValue is written into the wrapped
 * config's SelectRampTypeValue, so the config always carries the current choice. The tooltip is
 * read once from the parameter enum description when the view model is built.
 */
using PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.Model;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using GalaSoft.MvvmLight;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    public class SMLMotionParameterVM : ViewModelBase
    {
        private SMLMotionParameterConfig _motionParameterConfig;
        private EnumerationClass _selectRampType;
        private bool _isOnline;
        private string _velocityRampTypeTooltip = string.Empty;
        /// <summary>
        /// Assigning the default through SelectRampType rather than the field runs the setter, so
        /// the default's DDFValue is already in the config when construction ends.
        /// </summary>
        public SMLMotionParameterVM(SMLMotionParameterConfig smlMotionParameterConfig)
        {
            _motionParameterConfig = smlMotionParameterConfig;
            _velocityRampTypeTooltip = _motionParameterConfig.MotionParameterEnum.Description;
            //默认值
            SelectRampType = _motionParameterConfig.EnumerationDefault;
        }

        public SMLMotionParameterConfig MotionParameterConfig
        {
            get { return _motionParameterConfig; }
        }

        public EnumerationClass SelectRampType
        {
            get
            {
                return _selectRampType;
            }
            set
            {
                // Only a different selection raises the change notification and writes back to the
                // config.
                if (_selectRampType != value)
                {
                    Set(ref _selectRampType, value);
                    _selectRampType.DDFValue = value.DDFValue;

                    MotionParameterConfig.SelectRampTypeValue = _selectRampType.DDFValue;
                }
            }
        }

        public string VelocityRampTypeTooltip
        {
            get { return _velocityRampTypeTooltip; }
        }
        /// <summary>
        /// Set raises PropertyChanged only when the value actually differs.
        /// </summary>
        public bool IsOnline
        {
            get { return _isOnline; }
            set
            {
                Set(ref _isOnline, value);
            }
        }
    }
}
