// Stand-in of the host (IDE core) type ISymbolicDataElement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A data element whose type is only known by a symbolic name.</summary>
    public interface ISymbolicDataElement
    {
    }
}
