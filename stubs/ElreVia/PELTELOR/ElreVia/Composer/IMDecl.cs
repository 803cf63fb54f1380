// Stand-in of the host's application composer (an IDE core plug-in) type IMDecl: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A module declaration as read (and analysed): its header and sections.</summary>
    public interface IMDecl
    {
        IDeclSyn DeclSyn { get; }

        IEnumerable<ISec> Sections { get; }

        /// <summary>The function block that implements the module; null when it names none.</summary>
        IDecl ImplementedBy { get; }

        /// <summary>The module declaration this one imports (extends); null when none.</summary>
        IMDecl Imports { get; }
    }
}
