// Missing code of the VisualTools family (not shipped with this part), written for this build: the option settings of
// a standalone editor, kept in the host's option storage.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.VisualTools
{
    /// <summary>The option settings of an editor: values under the editor's own key of the user's options.</summary>
    public abstract class OptionsHelperBase
    {
        /// <summary>The key under which the editor's options are kept.</summary>
        protected abstract string SubKey { get; }

        /// <summary>The editor's option key (created when missing).</summary>
        protected IOptionKey OptionKey
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().GetRootKey(OptionRoot.User).CreateSubKey(SubKey); }
        }

        /// <summary>The value of an option, or <paramref name="defaultValue"/> when it is not set to a value of type T.</summary>
        public T GetValue<T>(string stName, T defaultValue)
        {
            IOptionKey key = OptionKey;
            return key.HasValue(stName, typeof(T)) ? (T)key[stName] : defaultValue;
        }

        public void SetValue<T>(string stName, T value)
        {
            OptionKey[stName] = value;
        }
    }
}
