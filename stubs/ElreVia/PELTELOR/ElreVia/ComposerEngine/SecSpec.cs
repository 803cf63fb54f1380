// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type SecSpec: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The specification of a section: its entries, how often it may be written, its check.</summary>
    public class SecSpec : ISecSpec
    {
        public SecSpec(string stName, bool bRequired, IEnumerable<string> flags, bool bMultiple, IEnumerable<IEntrySpec> entries, SecCheck check)
        {
            Name = stName;
            Required = bRequired;
            Flags = (flags ?? new string[0]).ToList();
            Multiple = bMultiple;
            Entries = (entries ?? new IEntrySpec[0]).ToList();
            Check = check;
        }

        public string Name { get; }

        public bool Required { get; }

        public IList<string> Flags { get; }

        public bool Multiple { get; }

        public IList<IEntrySpec> Entries { get; }

        public SecCheck Check { get; }

        public bool IsMandatory
        {
            get { return Required; }
        }
    }
}
