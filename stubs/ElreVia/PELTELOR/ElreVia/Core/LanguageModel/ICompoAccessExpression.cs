// Stand-in of the host (IDE core) type ICompoAccessExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An access to a component (e.g. inst.x).</summary>
    public interface ICompoAccessExpression : IExpression
    {
        IExpression Left { get; }

        IExpression Right { get; }
    }
}
