// Stand-in of the host (IDE core) type ICFCObject: a plain replacement so the parts compile and run; not the real host. (In the POU object's namespace: 002 names it with only that and the core's namespaces in scope.)
namespace PELTELOR.ElreVia.POUObject
{
    /// <summary>Anything of a CFC implementation of a POU (an element, pin, text or connection).</summary>
    public interface ICFCObject
    {
    }
}
