// Stand-in of the host (IDE core) type IIdentifierInfo2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Second version: the signature that contains the identifier.</summary>
    public interface IIdentifierInfo2 : IIdentifierInfo
    {
        ISignature ContainingSignature { get; }
    }
}
