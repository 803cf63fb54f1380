// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type GeneratorHelpers: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.ComposerEngine;

namespace PELTELOR.ElreVia.ApplicationComposer.Helpers
{
    /// <summary>The composer's generator helpers for callers without the helper instance (see <see cref="IGeneratorHelpers"/>).</summary>
    public static class GeneratorHelpers
    {
        public static string GetInstFBPath(IModuleRepository repository, IModuleInstance mi, bool bFromToplevel)
        {
            return ComposerHelper.Instance.GeneratorHelpers.GetInstFBPath(repository, mi, bFromToplevel);
        }
    }
}
