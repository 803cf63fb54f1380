// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type VisuExtensionDecl: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The standard extension's declaration "std.visu": the module's page visualizations (the first is the default).</summary>
    public class VisuExtensionDecl : IExtensionDecl
    {
        public const string ID = "std.visu";

        public VisuExtensionDecl(IEnumerable<string> pageVisus)
        {
            PageVisus = new List<string>(pageVisus);
        }

        public string Id
        {
            get { return ID; }
        }

        public ICollection<string> PageVisus { get; }
    }
}
