using PELTELOR.ElreVia.Core.Options;

namespace ELREVIA.InstallerIntegration
{
    /// <summary>The user's options of the installer integration.</summary>
    internal static class OptionHelper
    {
        const string SUB_KEY = "ELREVIA.InstallerIntegration";
        const string INSPECTION_ENABLED = "InspectionEnabled";

        /// <summary>Whether projects are inspected on open; on unless the user switched it off.</summary>
        internal static bool InspectionEnabled
        {
            get
            {
                IOptionKey root = APEnvironment.OptionStorage.GetRootKey(OptionRoot.User);
                if (!root.HasSubKey(SUB_KEY))
                    return true;
                IOptionKey key = root.OpenSubKey(SUB_KEY);
                return !key.HasValue(INSPECTION_ENABLED, typeof(bool)) || (bool)key[INSPECTION_ENABLED];
            }
        }
    }
}
