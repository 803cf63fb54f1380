// Stand-in of the host (IDE core) type ILanguageModelManager22: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Newer face of the language model manager. (Members are added as parts need them.)</summary>
    public interface ILanguageModelManager22 : ILanguageModelManager21
    {
        /// <summary>A parser of the text that the scanner reads.</summary>
        IParser CreateParser(IScanner scanner);

        /// <summary>A typifier in the global scope of the compiled application (nPosition -1: no position in a POU).</summary>
        IExpressionTypifier CreateTypifier(Guid applicationGuid, int nPosition, bool bCheckAccess, bool bForWriting);

        /// <summary>The guid of the application with the (dotted) name, or Guid.Empty when there is none.</summary>
        Guid GetApplicationGuidByName(string stApplicationName);

        /// <summary>The reference to the variable named by the expression in the application, or null when it cannot be resolved.</summary>
        IVarRef GetVarReference(Guid applicationGuid, string stExpression, bool bForMonitoring);

        /// <summary>Raised after libraries that load lazily (with a project) are loaded.</summary>
        event EventHandler AfterLazyLibraryLoad;

        /// <summary>The signature of the precompiled model with that number, or null.</summary>
        ISignature GetSignatureForPrecompileID(int nPrecompileId);
    }
}
