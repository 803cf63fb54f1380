/*
 * Exposes one interrupt configuration as bindable properties. The config's integer value serves as
 * both mode and on/off state: zero means disabled, and any non-zero value is the selected mode.
 * Enabled and InterruptMode both write through to the config after the project-compare check. Each
 * raises notifications for the properties that depend on that value.
 */
using PelreLin.FenlaRex.ControlLib.ViewModel;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.HighSpeedIO;
using GalaSoft.MvvmLight;

namespace PelreLin.FenlaRex.ControlLib
{
    public class InterruptModel : EditableConfigModel
    {
        private readonly ILogicalFunction _logicalFunction;
        private IInterruptConfig _interruptConfig;
        private bool _canEnabled;
        private string _visibleName;
        private string _groupName;

        public IInterruptConfig InterruptConfig { get => _interruptConfig; set => Set(ref _interruptConfig, value); }

        public bool Enabled
        {
            get
            {
                return InterruptConfig.Value != 0; 
            }
            set
            {
                if (!CanChange(value))
                    return;
                // Turning off writes 0. Turning on keeps an existing non-zero mode and writes mode
                // 1 only when the value was 0, e.g. 3 stays 3 and 0 becomes 1.
                if (!value)
                    InterruptConfig.Value = 0;
                else if (InterruptConfig.Value == 0)
                    InterruptConfig.Value = 1;
                RaisePropertyChanged(nameof(InterruptMode));
                RaisePropertyChanged(nameof(Enabled));
            }
        }
        public bool CanEnabled
        {
            get { return _logicalFunction.CanEnable; }
            // The setter only updates _canEnabled and raises a notification; the getter always
            // reports the logical function's CanEnable.
            set
            {
                Set(ref _canEnabled, value);
            }
        }

        public int InterruptMode
        {
            get { return InterruptConfig.Value; }
            set
            {
                if (InterruptConfig.Value == value)
                    return;
                if (!CanChange(value))
                    return;
                InterruptConfig.Value = value;
                RaisePropertyChanged(nameof(InterruptMode));
            }
        }

        public InterruptModel(IInterruptConfig interruptConfig, ILogicalFunction logicalFunction)
        {
            _interruptConfig = interruptConfig;
            _logicalFunction = logicalFunction;
        }

        public string VisibleName { get => _visibleName; set => Set(ref _visibleName, value); }
        public string GroupName { get => _groupName; set => Set(ref _groupName, value); }
    }
}
