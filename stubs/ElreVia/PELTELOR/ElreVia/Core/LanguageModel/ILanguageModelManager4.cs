// Stand-in of the host (IDE core) type ILanguageModelManager4: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Adds the application's name and the base signature of a derived one.</summary>
    public interface ILanguageModelManager4 : ILanguageModelManager3
    {
        string GetApplicationNameByGuid(Guid applicationGuid);
        /// <summary>The signature the given one extends; null when it extends none.</summary>
        ISignature2 GetBaseSignature(ISignature2 signature);
        IPreCompileContext[] AllPreCompileContexts(bool bIncludeLibraries, bool bIncludeHidden);
    }
}
