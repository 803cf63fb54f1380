/*
 * Builds and holds the counter-mode settings shown for one high-speed counter, and writes each
 * edit straight back to the counter configuration object. CounterModeViewModeCreator picks which
 * of the four modes (UD, PD, AB, 4AB) are offered, and CounterModeVM keeps those flags fixed for
 * its lifetime. CounterModeVM copies the mode and external-trigger values from the configuration
 * at construction and again on Reload. Each of these values goes through a setter that both raises
 * PropertyChanged and stores the value in the configuration.
 */
using PelreLin.FenlaRex.HighSpeedIO.Model;
using GalaSoft.MvvmLight;
using System;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    public class CounterModeViewModeCreator
    {
        /// <summary>
        /// The mode flags are passed in the order UD, PD, AB, 4AB. A counter that is not also both
        /// IHighSpeedCounter2 and ILogicalFunction gets the default, in which all four modes are
        /// enabled.
        /// </summary>
        public static CounterModeVM Create(IHighSpeedCounter counterConfig)
        {
            var counterConfig2 = counterConfig as IHighSpeedCounter2;
            var logicFunc = counterConfig as ILogicalFunction;
            if (counterConfig2 != null && logicFunc != null)
            {
                if (logicFunc.ChannelId == 0)
                {
                    // Channel 0 maps to UD=true, PD=false, AB=false, 4AB=true, so only UD and 4AB
                    // can be chosen.
                    return new CounterModeVM(counterConfig2, new[] { true, false, false, true });
                }
                else
                {
                    // For every other channel all four flags are false, so Enable is false.
                    return new CounterModeVM(counterConfig2, new bool[4]);
                }
            }

            // counterConfig must not be null, because the constructor reads it through InitValue.
            return new CounterModeVM(counterConfig);
        }
    }

    public class CounterModeVM : ViewModelBase, IDisposable
    {
        bool _isExternalTriggerChecked;
        CounterModeType _selectCounterMode;
        bool _isOnline;
        private bool _disposed = false;
        private IHighSpeedCounter _counterConfig;
        private readonly bool _pdModeEnable;
        private readonly bool _udModeEnable;
        private readonly bool _abModeEnable;
        private readonly bool _4AbModeEnable;

        public bool Enable { get { return _udModeEnable || _pdModeEnable || _abModeEnable || _4AbModeEnable; } }

        public bool UdModeEnable { get { return _udModeEnable; } }

        public bool PdModeEnable { get { return _pdModeEnable; } }

        public bool AbModeEnable { get { return _abModeEnable; } }

        public bool FourAbModeEnable { get { return _4AbModeEnable; } }
        /// <summary>
        /// modeStatus is optional, but when it is given it needs at least four entries. If it is
        /// null, the defaults set below stay in effect.
        /// </summary>
        public CounterModeVM(IHighSpeedCounter counterConfig, bool[] modeStatus = null)
        {
            _counterConfig = counterConfig;

            // 預設開啟PD/UD/AB/4AB
            _udModeEnable = true;
            _pdModeEnable = true;
            _abModeEnable = true;
            _4AbModeEnable = true;

            if (modeStatus != null)
            {
                // Index 0 is UD and index 1 is PD, which is not the order in which the fields are
                // declared.
                _udModeEnable = modeStatus[0];
                _pdModeEnable = modeStatus[1];
                _abModeEnable = modeStatus[2];
                _4AbModeEnable = modeStatus[3];
            }
            InitValue();
        }

        private void InitValue()
        {
            // Setting the values through the properties raises PropertyChanged for the view. It
            // also writes the same value back into CounterConfig.
            SelectCounterMode = CounterConfig.CounterMode;

            IsExternalTriggerChecked = CounterConfig.ExternalTriggerEanbled;
        }

        internal void Reload()
        {
            InitValue();
        }

        public IHighSpeedCounter CounterConfig { get { return _counterConfig; } }

        #region PropertyBinding

        public bool IsExternalTriggerChecked
        {
            get { return _isExternalTriggerChecked; }
            set
            {
                Set(ref _isExternalTriggerChecked, value);
                // The configuration is updated on every assignment, even when Set finds the value
                // unchanged and raises no notification.
                CounterConfig.ExternalTriggerEanbled = value;
            }
        }

        public CounterModeType SelectCounterMode
        {
            get { return _selectCounterMode; }
            set
            {
                Set(ref _selectCounterMode, value);
                CounterConfig.CounterMode = value;
            }
        }

        public bool IsOnline
        {
            get { return _isOnline; }
            set { Set(ref _isOnline, value); }
        }

        public string IsExternalTriggerCheckedDesc { get { return _counterConfig.ExternalTriggerEnabledDesc; } }

        public bool SupportExternalTrigger
        {
            get
            {
                // After Dispose the configuration reference is null, so the trigger option reports
                // as unsupported.
                if (CounterConfig == null)
                    return false;
                return CounterConfig.SupportExternalTrigger;
            }
        }
        #endregion

        /// <summary>
        /// Disposing only drops the configuration reference, and repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _counterConfig = null;
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
