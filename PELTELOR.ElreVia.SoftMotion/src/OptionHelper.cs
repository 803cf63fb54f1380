// Written for this build: 243's stored options (the part's own option helper was not shipped), with only what its
// callers use: the SoftMotion profile directory, kept in the options of this installation.
namespace PELTELOR.ElreVia.SoftMotion
{
    using PELTELOR.ElreVia.Core.Options;

    static class OptionHelper
    {
        const string SUBKEY = "SoftMotion";
        const string PROFILE_DIRECTORY = "ProfileDirectory";

        /// <summary>The stored profile directory, or null when none is stored.</summary>
        public static string GetProfileDirectory()
        {
            IOptionKey key = APEnvironment.OptionStorage.GetRootKey(OptionRoot.Local).OpenSubKey(SUBKEY);
            return key == null ? null : key[PROFILE_DIRECTORY] as string;
        }

        public static void SetProfileDirectory(string stDirectory)
        {
            APEnvironment.OptionStorage.GetRootKey(OptionRoot.Local).CreateSubKey(SUBKEY)[PROFILE_DIRECTORY] = stDirectory;
        }
    }
}
