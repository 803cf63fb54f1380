// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type Def: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A definition of a section: name := value; (its value as its type read it when analysed).</summary>
    public class Def : IDef
    {
        public Def(DefSyn defSyn)
        {
            DefSyn = defSyn;
        }

        public IDefSyn DefSyn { get; }

        public object Value { get; set; }

        public IEntrySyn EntrySyn
        {
            get { return DefSyn; }
        }
    }
}
