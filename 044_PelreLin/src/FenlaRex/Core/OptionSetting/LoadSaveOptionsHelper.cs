/*
 * Persists the auto-save flag under a user-level option subkey. The getter reports false while no
 * boolean value is stored, without writing a default. Every access fetches the subkey again
 * through CreateSubKey on the user root.
 */
using PELTELOR.ElreVia.Core.Options;

namespace PelreLin.FenlaRex.Core.OptionSetting
{
    internal static class LoadSaveOptionsHelper
    {
        private static readonly string SUB_KEY = "{A45C4DEC-304A-491c-BB07-0413896AA152}";

        private const string AUTO_SAVE = "AutoSave";

        public static bool AutoSave
        {
            get
            {
                return OptionKey.HasValue(AUTO_SAVE, typeof(bool)) && (bool)OptionKey[AUTO_SAVE];
            }
            set
            {
                OptionKey[AUTO_SAVE] = value;
            }
        }

        private static IOptionKey OptionKey
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);
            }
        }
    }
}
