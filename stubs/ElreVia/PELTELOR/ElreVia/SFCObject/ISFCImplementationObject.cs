// Stand-in of the host (IDE core) type ISFCImplementationObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>The embedded implementation object of a POU written in SFC (its chart).</summary>
    public interface ISFCImplementationObject
    {
    }
}
