// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type VisuInfo: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The standard generator's data of a module instance about visualizations (std.VisuInfo).</summary>
    public class VisuInfo : IInstanceData
    {
        /// <summary>The visualization on the instance's page; null when none is assigned (then the module's first page visualization).</summary>
        public string PageVisu { get; set; }
    }
}
