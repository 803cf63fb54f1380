// Stand-in of the host (IDE core) type IReferenceType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A reference type: the type referred to.</summary>
    public interface IReferenceType : IType
    {
        IType Base { get; }
    }
}
