// Stand-in of the host (IDE core) type ITypeDefinition: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A data type a device's description declares (a range, an enumeration, ...).</summary>
    public interface ITypeDefinition
    {
    }
}
