// Stand-in of the host (IDE core) type IPastedObject3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPastedObject3 : IPastedObject
    {
    }
}
