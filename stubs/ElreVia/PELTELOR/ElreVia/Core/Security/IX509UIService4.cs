// Stand-in of the host (IDE core) type IX509UIService4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Security
{
    public interface IX509UIService4 : IX509UIService2
    {
    }
}
