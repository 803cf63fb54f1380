// Stand-in of the host's application composer (an IDE core plug-in) type IDefSpecFactory2: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The specification factory, second version: sections with a help topic.</summary>
    public interface IDefSpecFactory2 : IDefSpecFactory
    {
        /// <summary>A section as <see cref="IDefSpecFactory.CreateSecSpec"/> makes it, with the online help topic of the section.</summary>
        ISecSpec CreateSecSpec(string stName, bool bRequired, IEnumerable<string> flags, bool bMultiple, string stHelpUrl, IEnumerable<IEntrySpec> entries, SecCheck check);
    }
}
