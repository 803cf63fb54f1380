// Stand-in of the host (IDE core) type IScope5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Newer face of a scope.</summary>
    public interface IScope5 : IScope
    {
    }
}
