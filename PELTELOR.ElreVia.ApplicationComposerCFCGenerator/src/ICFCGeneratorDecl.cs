// Written for this build: 002's own contract (not shipped), the CFC generator declaration of a module (its cfc.CFCCreation section), with the members 002 calls.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
    /// <summary>What a module declares for the CFC generator: programs, its module call, IO calls and folders.</summary>
    public interface ICFCGeneratorDecl
    {
        IList<ICFCProgramDecl> CFCProgramDecls { get; }

        /// <summary>Null when the module declares no module call.</summary>
        IModuleCallDecl ModuleCallDecl { get; }

        IList<IIOCallDecl> IOCallDecls { get; }

        IList<IFolderDecl> FolderDecls { get; }
    }
}
