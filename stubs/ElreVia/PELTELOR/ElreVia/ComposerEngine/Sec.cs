// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type Sec: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A section of a module declaration: SEC name [: target] ... END_SEC.</summary>
    public class Sec : ISec
    {
        public Sec(SecSyn secSyn)
        {
            SecSyn = secSyn;
            secSyn.Owner = this;
        }

        public ISecSyn SecSyn { get; }

        public List<IEntry> EntryList { get; } = new List<IEntry>();

        public IEnumerable<IEntry> Entries
        {
            get { return EntryList; }
        }

        public IEntrySyn EntrySyn
        {
            get { return SecSyn; }
        }
    }
}
