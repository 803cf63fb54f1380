// Stand-in of the host (IDE core) type IPointerType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A pointer type: the type pointed to.</summary>
    public interface IPointerType : IType
    {
        IType Base { get; }
    }
}
