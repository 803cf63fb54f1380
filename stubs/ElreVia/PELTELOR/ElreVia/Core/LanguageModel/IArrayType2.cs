// Stand-in of the host (IDE core) type IArrayType2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IArrayType2 : IArrayType
    {
    }
}
