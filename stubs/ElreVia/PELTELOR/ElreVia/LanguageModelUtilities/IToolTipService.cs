// Stand-in of the host (IDE core) type IToolTipService: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IToolTipService
    {
    }
}
