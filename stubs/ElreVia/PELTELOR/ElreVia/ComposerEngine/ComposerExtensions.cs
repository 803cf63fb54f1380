// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ComposerExtensions: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>
    /// The extensions of the composer: its own standard extension (std sections, the standard generator) and an instance of
    /// each loaded plug-in type implementing <see cref="IComposerExtension"/>; each is handed the composer's helpers once.
    /// </summary>
    public static class ComposerExtensions
    {
        static List<IComposerExtension> s_all;

        public static IList<IComposerExtension> All
        {
            get
            {
                if (s_all == null)
                {
                    var all = new List<IComposerExtension> { new StandardExtension() };
                    ComponentManager.Singleton.EnsurePlugInCache();
                    foreach (Guid type in ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IComposerExtension).FullName))
                        all.Add(ComponentManager.Singleton.CreateInstance<IComposerExtension>(type));
                    foreach (IComposerExtension2 extension in all.OfType<IComposerExtension2>())
                        extension.SetComposerHelperClass(ComposerHelper.Instance);
                    s_all = all;
                }
                return s_all;
            }
        }

        /// <summary>The generator factories of all extensions.</summary>
        public static IEnumerable<IGeneratorFactory> GeneratorFactories
        {
            get { return All.SelectMany(e => e.GeneratorFactories ?? new IGeneratorFactory[0]); }
        }
    }
}
