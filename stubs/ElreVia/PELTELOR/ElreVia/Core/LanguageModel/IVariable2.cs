// Stand-in of the host (IDE core) type IVariable2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A later version of the variable interface. (Members are added as parts need them.)</summary>
    public interface IVariable2 : IVariable
    {
    }
}
