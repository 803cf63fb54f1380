// Missing vendor code (ALDARIO.Combivis.Options), written for part 086: one group of options in the host's option storage.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace ALDARIO.Combivis.Options
{
    /// <summary>
    /// A group of options, kept as values of one key below the user's options. Without an option
    /// storage (before the host's system instances exist) a read gives the default and a write is
    /// lost.
    /// </summary>
    public abstract class OptionGroup
    {
        readonly string _keyName;

        protected OptionGroup(string keyName)
        {
            _keyName = keyName;
        }

        IOptionKey Key
        {
            get
            {
                IOptionStorage storage = ComponentManager.Singleton.TryGetSystemInstance<IOptionStorage>();
                return storage?.GetRootKey(OptionRoot.User)?.CreateSubKey(_keyName);
            }
        }

        protected T Get<T>(string valueName, T defaultValue)
        {
            IOptionKey key = Key;
            return key != null && key.HasValue(valueName, typeof(T)) ? (T)key[valueName] : defaultValue;
        }

        protected void Set<T>(string valueName, T value)
        {
            IOptionKey key = Key;
            if (key != null)
                key[valueName] = value;
        }
    }
}
