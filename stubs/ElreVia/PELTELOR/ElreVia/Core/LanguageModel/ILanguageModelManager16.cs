// Stand-in of the host (IDE core) type ILanguageModelManager16: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager16 : ILanguageModelManager15
    {
        /// <summary>The name of the application; null when no application has that guid.</summary>
        string GetApplicationNameByGuid(Guid applicationGuid);

        Guid GetApplicationGuidByName(string stApplicationName);

        /// <summary>The code and data ids of the application's last download; Guid.Empty when it was never downloaded.</summary>
        void GetDownloadIds(Guid applicationGuid, out Guid codeId, out Guid dataId);

        /// <summary>The code and data ids of the download before the last one; Guid.Empty when there was none.</summary>
        void GetLastDownloadIds(Guid applicationGuid, out Guid codeId, out Guid dataId);

        void ProcessQueuedLibraryPreCompileContexts(bool asyncOnly);

        bool IsUpToDate(Guid applicationGuid, out bool bOnlineChangePossible);

        /// <summary>Raised when the code of an application changed.</summary>
        event CompileEventHandler CodeChanged;

        /// <summary>Raised when all compile information was cleared.</summary>
        event EventHandler AfterClearAll;

        /// <summary>A builder of structured language model nodes; null when the language model has none.</summary>
        ILanguageModelBuilder CreateLanguageModelBuilder();

        /// <summary>The expression at the source position (what to find: e.g. the enclosing one) and the context it is compiled in; null when none is found.</summary>
        IExprement FindExpressionAtSourcePosition(ISourcePosition position, PELTELOR.ElreVia.LanguageModelUtilities.WhatToFind whatToFind, out IPreCompileContext pcc);
    }
}
