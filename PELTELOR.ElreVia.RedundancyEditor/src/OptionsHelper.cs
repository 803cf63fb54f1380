// Written for this build: the device editor options the redundancy editor follows (classic communication page, horizontal
// tab pages), read from the user's options under the device editor's key; both off when not set.
using System;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.Redundancy
{
    internal static class OptionsHelper
    {
        internal const string DeviceEditorOptionsKey = "{5F370A46-A40D-41dd-9B9E-8094E2158F4C}";
        internal const string UseClassicComPageValue = "UseClassicComPageMode";
        internal const string UseHorizontalTabPagesValue = "UseHorizontalTabPages";

        internal static bool UseClassicComPage => ReadBool(UseClassicComPageValue);

        internal static bool UseHorizontalTabPages => ReadBool(UseHorizontalTabPagesValue);

        private static bool ReadBool(string stValueName)
        {
            IOptionKey root = APEnvironment.OptionStorage?.GetRootKey(OptionRoot.User);
            if (root == null || !root.HasSubKey(DeviceEditorOptionsKey))
                return false;
            IOptionKey key = root.OpenSubKey(DeviceEditorOptionsKey);
            return key.HasValue(stValueName, typeof(bool)) && (bool)key[stValueName];
        }
    }
}
