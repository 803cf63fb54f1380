// Stand-in half of the host's CFC editor plug-in (type Strings): compiled into part 008 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>The texts of the CFC editor's commands.</summary>
    internal static class Strings
    {
        internal static string SetResetNoneCommand_Name
        {
            get { return "None"; }
        }

        internal static string SetResetNoneCommand_Description
        {
            get { return "Assigns the output plainly (neither set nor reset)"; }
        }

        internal static string SetResetSetCommand_Name
        {
            get { return "Set"; }
        }

        internal static string SetResetSetCommand_Description
        {
            get { return "Sets the output when its value is TRUE"; }
        }

        internal static string SetResetResetCommand_Name
        {
            get { return "Reset"; }
        }

        internal static string SetResetResetCommand_Description
        {
            get { return "Resets the output when its value is TRUE"; }
        }
    }
}
