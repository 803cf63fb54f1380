// Stand-in of the host (IDE core) type ISystemScopeExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The access to the system scope of a name (the stand-in's parser makes none).</summary>
    public interface ISystemScopeExpression : IExpression
    {
    }
}
