// Written for this build: the part uses this type but does not hold it (the part is a fragment of the core dump plug-in).
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>The texts of the part (Strings.resx); the host's resource manager also reads the section names here.</summary>
    internal class Strings
    {
        static ResourceManager s_resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceMan == null)
                    s_resourceMan = new ResourceManager("PELTELOR.ElreVia.CoreDump.Strings", typeof(Strings).Assembly);
                return s_resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string CoreDumpIncomplete { get { return ResourceManager.GetString("CoreDumpIncomplete", Culture); } }

        internal static string NoCompileContext { get { return ResourceManager.GetString("NoCompileContext", Culture); } }

        internal static string DonwloadIdMismatch { get { return ResourceManager.GetString("DonwloadIdMismatch", Culture); } }

        internal static string WritingTOC { get { return ResourceManager.GetString("WritingTOC", Culture); } }

        internal static string WritingSections { get { return ResourceManager.GetString("WritingSections", Culture); } }
    }
}
