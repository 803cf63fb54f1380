/*
 * View model for the general settings of a pulse output axis. It holds the selected mode, reads
 * the axis name and tooltips from the axis config, and builds child view models for axis type
 * limits, motion parameters and transmission mechanism over the same config objects. Reload and
 * IsOnline pass through to all three children. A transmission mechanism change makes the axis
 * limits apply their values again.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.ControlLib.ViewModel;
using PelreLin.FenlaRex.HighSpeedIO.Model;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    public class AxisGeneralSettingVM : ValidatableViewModelBase
    {
        private readonly IPoAxisGeneralConfig _iPoAxisGeneralConfig;
        private readonly ITransMechConfig _transMechEX;

        private ModeType _selectModeType;
        private bool _isOnline;

        /// <summary>
        /// Order matters here. The children must exist before the event handler or IsOnline can
        /// reach them, and each child is reloaded once after it is constructed.
        /// </summary>
        public AxisGeneralSettingVM(IPoAxisGeneralConfig iPoAxisGeneralConfig, ITransMechConfig transMechEX)
        {
            _iPoAxisGeneralConfig = iPoAxisGeneralConfig;
            _transMechEX = transMechEX;
            InitValue();
            AxisTypeLimitsVM = new AxisTypeLimitsVM(_iPoAxisGeneralConfig, _transMechEX);
            MotionParaVM = new MotionParaVM(_iPoAxisGeneralConfig);
            TransMechVM = new TransMechVM(transMechEX);
            _transMechEX.OnTransMechChanged += OnTransMechChanged;
            AxisTypeLimitsVM.Reload(_iPoAxisGeneralConfig, _transMechEX);
            MotionParaVM.Reload(_iPoAxisGeneralConfig);
            TransMechVM.Reload(transMechEX);
        }

        private void InitValue()
        {
            // Goes through the setter, so the config value is written back to the config
            // unchanged.
            SelectModeType = PoAxisGeneralConfigModel.PoModeType;
        }

        public ModeType SelectModeType
        {
            get { return _selectModeType; }
            set
            {
                // Writes through to the config even when Set finds the value unchanged.
                Set(ref _selectModeType, value);
                PoAxisGeneralConfigModel.PoModeType = value;
            }
        }

        public string SelectModeTypeTooltip
        {
            get { return PoAxisGeneralConfigModel.PoModeTypeTooltip; }
        }

        public string AxisName
        {
            get { return PoAxisGeneralConfigModel.AxisName; }
        }

        public AxisTypeLimitsVM AxisTypeLimitsVM { get; set; }

        public MotionParaVM MotionParaVM { get; set; }

        public TransMechVM TransMechVM { get; set; }

        /// <summary>
        /// Refreshes this view model and each child from the config objects. These objects are the
        /// ones given to the constructor, since both fields are readonly.
        /// </summary>
        internal void Reload()
        {
            InitValue();
            AxisTypeLimitsVM.Reload(PoAxisGeneralConfigModel, TransMechEX);
            MotionParaVM.Reload(PoAxisGeneralConfigModel);
            TransMechVM.Reload(TransMechEX);
        }

        public IPoAxisGeneralConfig PoAxisGeneralConfigModel
        {
            get { return _iPoAxisGeneralConfig; }
        }

        public ITransMechConfig TransMechEX
        {
            get { return _transMechEX; }
        }

        public bool IsOnline
        {
            get
            {
                return _isOnline;
            }
            set
            {
                Set(ref _isOnline, value);
                // Keeps all three children's online state in step with this view model.
                AxisTypeLimitsVM.IsOnline = value;
                MotionParaVM.IsOnline = value;
                TransMechVM.IsOnline = value;
            }
        }
        
        /// <summary>
        /// Reads Negative, Positive and ModuloValue and assigns each back to itself so its setter
        /// runs again with the current value. Any work those setters do is then redone against the
        /// changed transmission mechanism.
        /// </summary>
        public void OnTransMechChanged(object sender, System.EventArgs e)
        {
            var negative = AxisTypeLimitsVM.Negative;
            AxisTypeLimitsVM.Negative = negative;
            var positive = AxisTypeLimitsVM.Positive;
            AxisTypeLimitsVM.Positive = positive;
            var moduloValue = AxisTypeLimitsVM.ModuloValue;
            AxisTypeLimitsVM.ModuloValue = moduloValue;
        }
    }
}
