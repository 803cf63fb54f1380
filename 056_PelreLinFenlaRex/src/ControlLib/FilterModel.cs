/*
 * Wraps one filter configuration for binding. Value mirrors the config's value and writes through
 * to it only when the new value is non-null, differs from the config, and passes the edit check. A
 * validator rejects an empty value. VisibleName, Min and Max read straight from the config, while
 * Name and GroupName are local fields that raise change notifications.
 */
using PelreLin.FenlaRex.ControlLib.ViewModel;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.HighSpeedIO;
using GalaSoft.MvvmLight;
using System;

namespace PelreLin.FenlaRex.ControlLib
{
    public class FilterModel : EditableConfigModel
    {
        public IFilterConfig FilterConfig { get; }

        private uint? _value;
        public uint? Value
        {
            get
            {
                return _value;
            }
            set
            {
                // A null value skips the config write but is still stored locally, so the
                // validator can flag it; an unchanged value also skips the edit check.
                if (value != null && FilterConfig.Value != value)
                {
                    // When the check refuses, the local field keeps its old value and no
                    // notification is raised.
                    if (!CanChange(value))
                        return;
                    FilterConfig.Value = (uint)value;
                }
                Set(ref _value, value);
            }
        }

        [PropertyValidate(nameof(Value))]
        public string ValidateValue(uint? newValue)
        {
            if (newValue != null)
                return string.Empty;
            return Resources.VALUE_SHOULD_NOT_BE_EMPTY;
        }

        public FilterModel(IFilterConfig filterConfig)
        {
            if(filterConfig!=null)
            {
                FilterConfig = filterConfig;
                _value = FilterConfig.Value;
            }
        }

        public string VisibleName => FilterConfig.VisibleName;

        public uint Max => FilterConfig.Range[1];
        public uint Min => FilterConfig.Range[0];

        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                Set(ref _name, value);
            }
        }
        private string _groupName;
        public string GroupName
        {
            get => _groupName;
            set
            {
                Set(ref _groupName, value);
            }
        }
    }
}
