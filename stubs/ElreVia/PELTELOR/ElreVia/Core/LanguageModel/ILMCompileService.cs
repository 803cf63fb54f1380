// Stand-in of the host (IDE core) type ILMCompileService: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The compiled code of the applications.</summary>
    public interface ILMCompileService
    {
        /// <summary>Raised when the compiled code of an application changed.</summary>
        event CompileEventHandler CodeChanged;

        /// <summary>The compiled code of the application, or null when it is not compiled.</summary>
        ILMCompiledApplicationSet GetCompiledApplicationSet(Guid gdApplication);

        /// <summary>The compiled code of every compiled application.</summary>
        System.Collections.Generic.IEnumerable<ILMCompiledApplicationSet> CompiledApplicationSets { get; }

        /// <summary>Whether the compiled code of the application matches its sources; an unknown application throws InvalidObjectGuidException.</summary>
        bool IsUpToDate(Guid gdApplication);
    }
}
