// Stand-in of the host (IDE core) type IStructureInitialization: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The initialisation of a structure by member assignments.</summary>
    public interface IStructureInitialization : IExpression
    {
    }
}
