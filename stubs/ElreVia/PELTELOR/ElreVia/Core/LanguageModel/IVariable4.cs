// Stand-in of the host (IDE core) type IVariable4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A variable of the precompiled model, numbered within its signature.</summary>
    public interface IVariable4 : IVariable
    {
        int PrecompileId { get; }
    }
}
