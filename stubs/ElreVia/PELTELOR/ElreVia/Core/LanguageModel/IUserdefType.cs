// Stand-in of the host (IDE core) type IUserdefType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A user-defined type (its signature's id).</summary>
    public interface IUserdefType : IType
    {
        int SignatureId { get; }
    }
}
