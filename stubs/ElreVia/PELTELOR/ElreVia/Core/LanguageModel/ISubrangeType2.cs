// Stand-in of the host (IDE core) type ISubrangeType2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A subrange type: its base type.</summary>
    public interface ISubrangeType2 : IType
    {
        IType BaseType { get; }
    }
}
