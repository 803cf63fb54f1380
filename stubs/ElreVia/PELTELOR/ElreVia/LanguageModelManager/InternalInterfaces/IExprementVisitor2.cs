// Stand-in of the host (IDE core) type IExprementVisitor2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    /// <summary>The visitor of the parse tree, second version (it adds no kind of node the stand-in's tree has).</summary>
    public interface IExprementVisitor2 : IExprementVisitor
    {
    }
}
