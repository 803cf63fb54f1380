// Missing vendor code (Waa.Utilities), written for this build with only the members that parts 190 and 203 use; not
// the vendor's own library.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace Waa.Utilities
{
    /// <summary>
    /// Switches of the product kept in the host's option storage (local root, key
    /// "Waa.Utilities.ConfigurationOptions"); a switch that was never stored has its default.
    /// </summary>
    public static class ConfigurationOptions
    {
        public const string OptionKeyName = "Waa.Utilities.ConfigurationOptions";

        /// <summary>Show every page of the device editors, whatever the OEM customization decides.</summary>
        public static ConfigurationOption<bool> ShowAllDeviceAppearances { get; } = new ConfigurationOption<bool>("ShowAllDeviceAppearances", false);
    }

    /// <summary>One switch of <see cref="ConfigurationOptions"/>.</summary>
    public class ConfigurationOption<T>
    {
        readonly string _name;
        readonly T _defaultValue;

        public ConfigurationOption(string name, T defaultValue)
        {
            _name = name;
            _defaultValue = defaultValue;
        }

        /// <summary>The stored value; the default when none (or one of another type) is stored.</summary>
        public T Value
        {
            get
            {
                var storage = ComponentManager.Singleton.GetSystemInstance<IOptionStorage>();
                IOptionKey key = storage.GetRootKey(OptionRoot.Local).OpenSubKey(ConfigurationOptions.OptionKeyName);
                return key != null && key.HasValue(_name, typeof(T)) ? (T)key[_name] : _defaultValue;
            }
        }
    }
}
