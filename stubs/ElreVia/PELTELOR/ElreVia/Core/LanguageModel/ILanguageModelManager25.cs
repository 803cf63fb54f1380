// Stand-in of the host (IDE core) type ILanguageModelManager25: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A later version of the language model manager, with its code generation and clearing.</summary>
    public interface ILanguageModelManager25 : ILanguageModelManager22
    {
        event CompileEventHandler AfterGenerateCode;

        event EventHandler AfterClearAll;

        /// <summary>Drops every language model.</summary>
        void ClearAll(bool bNotify);

        void RemoveLanguageModelOfProject(string stProjectId);

        /// <summary>True when the code of the application was generated.</summary>
        bool GenerateCode(Guid applicationGuid, bool bOnlineChange, bool bForce);

        void UpdateDownloadContextWithoutWriteContext(Guid applicationGuid);

        /// <summary>False when the application is not known; else whether it is up to date.</summary>
        bool IsUpToDate(Guid applicationGuid, out bool bUpToDate);
    }
}
