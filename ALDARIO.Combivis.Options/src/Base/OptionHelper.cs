// Missing vendor code (ALDARIO.Combivis.Options), written for part 086: single ALDARIO options by name.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace ALDARIO.Combivis.Options.Base
{
    /// <summary>
    /// Reads and writes single ALDARIO options by name, as values of the key "ALDARIO" below the
    /// chosen root of the host's option storage. Without an option storage a read gives the default
    /// and a write is lost.
    /// </summary>
    public static class OptionHelper
    {
        const string KEY_NAME = "ALDARIO";

        static IOptionKey getKey(ALDARIOOptionRoot root)
        {
            IOptionStorage storage = ComponentManager.Singleton.TryGetSystemInstance<IOptionStorage>();
            return storage?.GetRootKey(root == ALDARIOOptionRoot.Machine ? OptionRoot.Local : OptionRoot.User)?.CreateSubKey(KEY_NAME);
        }

        public static T GetALDARIOOption<T>(string name, T defaultValue, ALDARIOOptionRoot root = ALDARIOOptionRoot.User)
        {
            IOptionKey key = getKey(root);
            return key != null && key.HasValue(name, typeof(T)) ? (T)key[name] : defaultValue;
        }

        public static void SetALDARIOOption<T>(string name, T value, ALDARIOOptionRoot root = ALDARIOOptionRoot.User)
        {
            IOptionKey key = getKey(root);
            if (key != null)
                key[name] = value;
        }
    }
}
