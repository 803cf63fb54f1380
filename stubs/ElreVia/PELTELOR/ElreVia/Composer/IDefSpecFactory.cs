// Stand-in of the host's application composer (an IDE core plug-in) type IDefSpecFactory: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>Creates the specifications of sections and definitions (for the extensions' declaration specs).</summary>
    public interface IDefSpecFactory
    {
        /// <summary>
        /// A section: <paramref name="bRequired"/> whether it must be written; <paramref name="flags"/> the flags of its
        /// instance data; <paramref name="bMultiple"/> whether it may be written more than once (then each is told by its
        /// target); its entries; its check (null: none).
        /// </summary>
        ISecSpec CreateSecSpec(string stName, bool bRequired, IEnumerable<string> flags, bool bMultiple, IEnumerable<IEntrySpec> entries, SecCheck check);

        /// <summary>A definition of the type.</summary>
        IDefSpec CreateDefSpec(string stName, bool bRequired, IList<string> flags, IDefType type);

        /// <summary>A definition whose value is a variable of the module's function block (an instance access).</summary>
        IDefSpec CreateDefSpecFBVar(string stName, bool bRequired, IList<string> flags);

        /// <summary>A definition whose value is a text (a reference to a text list entry).</summary>
        IDefSpec CreateDefSpecText(string stName, bool bRequired, IList<string> flags);
    }
}
