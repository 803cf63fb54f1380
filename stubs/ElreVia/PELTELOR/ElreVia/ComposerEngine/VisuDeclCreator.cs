// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type VisuDeclCreator: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>Reads the page visualizations of a module (std.Visu); a module without the section has none.</summary>
    public class VisuDeclCreator : IExtensionDeclCreator
    {
        public string Id
        {
            get { return VisuExtensionDecl.ID; }
        }

        public IExtensionDecl Read(IMDecl mdclFull)
        {
            var pageVisus = new List<string>();
            ISec sec = mdclFull.Sections.FirstOrDefault(s => string.Equals(s.SecSyn.Name, StandardExtension.PREFIX + ".Visu", StringComparison.OrdinalIgnoreCase));
            IDef def = sec == null ? null : sec.Entries.OfType<IDef>().FirstOrDefault(d => string.Equals(d.DefSyn.Name, "PageVisus", StringComparison.OrdinalIgnoreCase));
            if (def != null && def.Value is IEnumerable<string>)
                pageVisus.AddRange((IEnumerable<string>)def.Value);
            return new VisuExtensionDecl(pageVisus);
        }
    }
}
