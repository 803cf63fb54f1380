/*
 * Wraps one polarity configuration for binding, with Value reading and writing the config
 * directly. A write is skipped when the value is unchanged or the project-compare check refuses
 * it. Otherwise the config is updated and a Value notification is raised. GroupName and Name are
 * held locally.
 */
using PelreLin.FenlaRex.ControlLib.ViewModel;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.HighSpeedIO;
using GalaSoft.MvvmLight;

namespace PelreLin.FenlaRex.ControlLib
{
    public class PolarityModel : EditableConfigModel
    {
        public IPolarityConfig PolarityConfig { get; }
        public int Value
        {
            get
            {
                return PolarityConfig.Value;
            }
            set
            {
                // Testing equality first means an unchanged value never triggers the compare-mode
                // error.
                if (PolarityConfig.Value == value)
                    return;
                if (!CanChange(value))
                    return;
                PolarityConfig.Value = value;
                RaisePropertyChanged(nameof(Value));
            }
        }

        public PolarityModel(IPolarityConfig polarityConfig)
        {
            PolarityConfig = polarityConfig;
        }

        public string VisibleName => PolarityConfig.VisibleName;

        private string _groupName;
        public string GroupName
        {
            get { return _groupName; }
            set
            {
                Set(ref _groupName, value);
            }
        }
        public string Name { get; internal set; }
    }
}
