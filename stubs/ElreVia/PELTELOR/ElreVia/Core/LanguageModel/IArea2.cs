// Stand-in of the host (IDE core) type IArea2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IArea2 : IArea
    {
    }
}
