// Stand-in of the host (IDE core) type ILanguageModelManager24: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager24 : ILanguageModelManager22
    {
        /// <summary>The precompile contexts of the loaded libraries.</summary>
        IEnumerable<IPreCompileContext> LibraryContexts { get; }

        /// <summary>Whether the variable (or its signature) is hidden where the flags say, seen from the signature being edited.</summary>
        bool IsHiddenVariable(ISignature signature, IVariable variable, GUIHidingFlags flags, ISignature signCurrent);

        /// <summary>Whether the precompiled model holds the last changes of the code.</summary>
        bool PrecompileInformationUpToDate { get; }
    }
}
