/*
 * View model that binds a position lag configuration to an editor. It copies the config's lag type
 * and maximum lag into bindable properties and writes each edit straight back to the config
 * object. The maximum lag is shown as text, so only strings that parse as a double reach the
 * config, and the validator reports empty or unparsable input. Reload swaps in a new config and
 * refreshes the displayed values.
 */
using PelreLin.FenlaRex.ControlLib;
using GalaSoft.MvvmLight;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.ViewModel
{
    public class PositionLagVM : ValidatableViewModelBase
    {
        IPositionLagConfig _positionLagConfig;
        public PositionLagVM(IPositionLagConfig positionLagConfig)
        {
            _positionLagConfig = positionLagConfig;
            InitValue();
        }

        public void Reload(IPositionLagConfig positionLagConfig)
        {
            PositionLagConfig = positionLagConfig;
            InitValue();
        }

        /// <summary>
        /// This goes through the property setters, so loading also writes the same values back into
        /// the config.
        /// </summary>
        private void InitValue()
        {
            SelectedPositionLagType = PositionLagConfig.PositionLagType;
            MaxPositionLag = PositionLagConfig.MaxPositionLag.ToString();
        }

        public IPositionLagConfig PositionLagConfig
        {
            get { return _positionLagConfig; }
            set { _positionLagConfig = value; }
        }

        #region bind

        PositionLagType _selectedPositionLagType;
        public PositionLagType SelectedPositionLagType
        {
            get { return _selectedPositionLagType; }
            set
            {
                Set(ref _selectedPositionLagType, value);
                PositionLagConfig.PositionLagType = value;
            }
        }

        string _maxPositionLag;
        public string MaxPositionLag
        {
            get { return _maxPositionLag; }
            set
            {
                // The text is stored even when it does not parse, so the field keeps showing the
                // user's input while the config keeps its last valid value. For example, "abc"
                // leaves the config's MaxPositionLag unchanged.
                Set(ref _maxPositionLag, value);
                double temp;
                if (!string.IsNullOrEmpty(value) && double.TryParse(value, out temp))
                {
                    PositionLagConfig.MaxPositionLag = temp;
                }
            }
        }

        [PropertyValidate("MaxPositionLag")]
        public string ValidateMaxPositionLag(string newValue)
        {
            if (string.IsNullOrEmpty(newValue))
            {
                return Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            double temp;
            if (!double.TryParse(newValue, out temp))
            {
                return Resources.DOUBLE_VALUE_SCOPE;
            }

            return string.Empty;
        }

        public string MaxPositionLagTooltip
        {
            get { return PositionLagConfig.MaxPositionLagTooltip; }
        }

        private bool _isOnline;
        public bool IsOnline
        {
            get { return _isOnline; }
            set { Set(ref _isOnline, value); }
        }
        #endregion bind
    }
}
