// Stand-in of the host (IDE core) type IBrowserCommandHelper3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IBrowserCommandHelper3 : IBrowserCommandHelper
    {
    }
}
