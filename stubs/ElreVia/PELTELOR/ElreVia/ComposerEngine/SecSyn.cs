// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type SecSyn: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The head of a section as written.</summary>
    public class SecSyn : ISecSyn
    {
        public SecSyn(string stName, string stTarget, ISourcePos pos)
        {
            Name = stName;
            Target = stTarget;
            Pos = pos;
        }

        public string Name { get; }

        public string Target { get; }

        public ISourcePos Pos { get; }

        /// <summary>The section this is the head of (its definitions are the entries written).</summary>
        internal Sec Owner { get; set; }

        public System.Collections.Generic.IEnumerable<IDefSyn> Entries
        {
            get { return Owner == null ? new IDefSyn[0] : System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(System.Linq.Enumerable.OfType<Def>(Owner.EntryList), d => d.DefSyn)); }
        }
    }
}
