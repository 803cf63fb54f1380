// Stand-in of the host's application composer (an IDE core plug-in) type IDeclSpec: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The sections an extension adds to module declarations, their check and the creators of its extension declarations.</summary>
    public interface IDeclSpec
    {
        IList<ISecSpec> SecSpecs { get; }

        /// <summary>Checks the whole declaration (after the checks of the sections).</summary>
        bool Check(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull);

        IList<IExtensionDeclCreator> DeclCreators { get; }
    }
}
