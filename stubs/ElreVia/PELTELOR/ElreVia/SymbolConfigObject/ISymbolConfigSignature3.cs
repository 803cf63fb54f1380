// Stand-in of the host (IDE core) type ISymbolConfigSignature3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>A signature of the symbol configuration with the flags of the language model's signature it stands for.</summary>
    public interface ISymbolConfigSignature3 : ISymbolConfigSignature
    {
        bool GetFlag(SymbolConfigSignatureFlags flag);
    }
}
