// Stand-in half of the host's SFC object plug-in (type OptionsHelper): compiled into part 240 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>
    /// The SFC options as the user set them (key "SFC" of the user's option root): for each flag whether it
    /// is used and declared, and the build options. A value never set reads as false, the library as the
    /// standard IecSfc library.
    /// </summary>
    internal static class OptionsHelper
    {
        const string SUB_KEY = "SFC";

        static IOptionKey Key
        {
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); }
        }

        static T Get<T>(string stName, T defaultValue)
        {
            IOptionKey key = Key;
            return key.HasValue(stName, typeof(T)) ? (T)key[stName] : defaultValue;
        }

        public static bool GetFlagUse(Flags flag)
        {
            return Get("Use" + flag, false);
        }

        public static void SetFlagUse(Flags flag, bool bUse)
        {
            Key["Use" + flag] = bUse;
        }

        public static bool GetFlagDeclare(Flags flag)
        {
            return Get("Declare" + flag, false);
        }

        public static void SetFlagDeclare(Flags flag, bool bDeclare)
        {
            Key["Declare" + flag] = bDeclare;
        }

        public static string LibraryTitle
        {
            get { return Get("LibraryTitle", IecSfcLibHelper.Title); }
            set { Key["LibraryTitle"] = value; }
        }

        public static string LibraryCompany
        {
            get { return Get("LibraryCompany", IecSfcLibHelper.Company); }
            set { Key["LibraryCompany"] = value; }
        }

        public static string LibraryVersion
        {
            get { return Get("LibraryVersion", IecSfcLibHelper.Version); }
            set { Key["LibraryVersion"] = value; }
        }

        public static string LibraryNamespace
        {
            get { return Get("LibraryNamespace", IecSfcLibHelper.DefaultNamespace); }
            set { Key["LibraryNamespace"] = value; }
        }

        public static bool CalcActiveTransOnly
        {
            get { return Get("CalcActiveTransOnly", false); }
            set { Key["CalcActiveTransOnly"] = value; }
        }
    }
}
