// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleHelpers: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.ComposerEngine;

namespace PELTELOR.ElreVia.ApplicationComposer.Helpers
{
    /// <summary>The composer's module helpers for callers without the helper instance (see <see cref="IModuleHelpers"/>).</summary>
    public static class ModuleHelpers
    {
        public static IModuleRepository GetModuleRepository()
        {
            return ComposerHelper.Instance.ModuleHelpers.GetModuleRepository();
        }
    }
}
