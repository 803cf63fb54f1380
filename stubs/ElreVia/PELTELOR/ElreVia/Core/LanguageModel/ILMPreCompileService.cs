// Stand-in of the host (IDE core) type ILMPreCompileService: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The signatures of the pre-compiled language model.</summary>
    public interface ILMPreCompileService
    {
        event SignatureChangedEventHandler SignatureChanged;

        event SignatureChangedEventHandler SignatureDeleted;

        event SignatureChangedEventHandler SignatureInserted;

        event CompiledPOUChangedEventHandler CompiledPOUChanged;

        /// <summary>The pre-compiled language model the signature belongs to (the project's or a library's), or null.</summary>
        IPreCompileContext GetPrecompileSetOfSignature(ISignature signature);
    }
}
