// Stand-in half of the host's visual editor plug-in (type OptionHelper): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// The visual editor's options as the user set them: the keyboard usage in its own key (whose changes the
    /// browser online mode follows), the scaling in the key "VisualEditor" of the user's option root. A value never
    /// set reads as false.
    /// </summary>
    internal static class OptionHelper
    {
        /// <summary>The key of the keyboard usage option.</summary>
        internal const string KeyboardKeyName = "{246001F4-279D-43AC-B241-948EB31120E1}";

        const string ScalingKeyName = "VisualEditor";

        static bool Get(string stKey, string stName)
        {
            IOptionKey root = APEnvironment.OptionStorage.GetRootKey(OptionRoot.User);
            IOptionKey key = root.HasSubKey(stKey) ? root.OpenSubKey(stKey) : null;
            return key != null && key.HasValue(stName, typeof(bool)) && (bool)key[stName];
        }

        /// <summary>Whether keys go to the visualization (none is handed on to the editor).</summary>
        public static bool KeyboardUsageActive
        {
            get { return Get(KeyboardKeyName, "KeyboardUsageActive"); }
        }

        /// <summary>Whether the visualization is scaled to fit the window.</summary>
        public static bool BestFit
        {
            get { return Get(ScalingKeyName, "BestFit"); }
        }

        /// <summary>Whether scaling keeps the aspect ratio.</summary>
        public static bool ScaleTypeIsotropic
        {
            get { return Get(ScalingKeyName, "ScaleTypeIsotropic"); }
        }

        /// <summary>Whether dialogs are scaled like the visualization.</summary>
        public static bool UseScalingOptionsForDialogs
        {
            get { return Get(ScalingKeyName, "UseScalingOptionsForDialogs"); }
        }
    }
}
