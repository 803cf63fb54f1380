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

        /// <summary>The signature of the precompiled model with that number, or null.</summary>
        ISignature6 GetSignatureForPrecompileID(int nPrecompileId);

        /// <summary>Brings the precompiled model up to date before it is read.</summary>
        void FinishPrecompileChecks();

        /// <summary>Messages about differences of the newer interface library from the older one (errors make them incompatible).</summary>
        Messages.IMessage[] CheckInterfaceLibraryCompatibility(IPreCompileContext olderLibraryContext, IPreCompileContext newerLibraryContext);

        /// <summary>Queues reading a compiled library's precompile context from the stream; <paramref name="completion"/> is called with the caller's data when it is set.</summary>
        void EnqueueSetLibraryPreCompileContextFromArchive(System.IO.Stream languageModelStream, Guid archiveReaderTypeGuid, string stLibraryId, Objects.ISharedDataStorage sharedDataStorage, EventHandler<SetLibraryPreCompileContextCompletionEventArgs> completion, object callerData);

        /// <summary>Reads a compiled library's precompile context with the reader at once.</summary>
        void SetLibraryPreCompileContextFromArchive(Objects.IArchiveReader2 archiveReader, string stLibraryId, Objects.ISharedDataStorage sharedDataStorage);

        /// <summary>Reads a compiled library's precompile context with the reader at once (tables in the archive).</summary>
        void SetLibraryPreCompileContextFromArchive(Objects.IArchiveReader archiveReader, string stLibraryId);

        /// <summary>Removes the language model (the precompile context) of the library project with the id.</summary>
        void RemoveLanguageModelOfProject(string stProjectId);

        /// <summary>Raised (repeatedly, until the handler calls PostProcessDone) after a queued library's precompile context was set.</summary>
        event EventHandler<SetLibraryPreCompileContextCompletionPostProcessEventArgs> SetLibraryPreCompileContextCompletionPostProcess;

        /// <summary>Whether the signature is hidden (attribute 'hide') where the flags say.</summary>
        bool IsHiddenSignature(ISignature signature, GUIHidingFlags flags);

        /// <summary>Whether the variable (or its signature) is hidden where the flags say.</summary>
        bool IsHiddenVariable(ISignature signature, IVariable variable, GUIHidingFlags flags);

        /// <summary>Whether the variable is hidden where the flags say.</summary>
        bool IsHiddenVariable(IVariable variable, GUIHidingFlags flags);

        /// <summary>The signature the signature extends (EXTENDS) in the application's scope; null when it extends none.</summary>
        ISignature2 GetBaseSignature(ISignature2 signature, System.Guid applicationGuid);

        /// <summary>The signature the signature extends, in the scope the signature was precompiled in; null when it extends none.</summary>
        ISignature2 GetBaseSignature(ISignature2 signature);

        /// <summary>The variables of the signature with those it inherits (those of the base first).</summary>
        IVariable2[] GetAllVariables(ISignature2 signature, System.Guid applicationGuid);

        /// <summary>The variables of the signature with those it inherits, in the scope the signature was precompiled in.</summary>
        IVariable2[] GetAllVariables(ISignature2 signature);

        /// <summary>The methods (and actions, properties) of the signature with those it inherits.</summary>
        ISignature[] GetAllMethods(ISignature2 signature, System.Guid applicationGuid);

        /// <summary>Raised for each compile message before it is put out; a handler may hide it (Ignore).</summary>
        event EventHandler<FilterMessageOutputEventArgs> FilterMessageOutput;
    }
}
