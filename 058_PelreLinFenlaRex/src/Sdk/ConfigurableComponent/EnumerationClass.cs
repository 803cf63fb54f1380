/*
 * Holds one selectable enumeration entry: the name shown to users and its integer value. Both
 * properties raise change notifications through MvvmLight's Set.
 */
using GalaSoft.MvvmLight;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    public class EnumerationClass : ObservableObject
    {
        private string _visibleName;
        private int _ddfValue;

        public string VisibleName
        {
            get => _visibleName;
            set => Set(ref _visibleName, value);
        }

        public int DDFValue
        {
            get => _ddfValue;
            set => Set(ref _ddfValue, value);
        }
    }
}
