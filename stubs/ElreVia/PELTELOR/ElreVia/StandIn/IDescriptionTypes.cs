// Stand-in of the host (IDE core): how a device description of the stand-in host carries the data types it declares (the
// host reads them from the description file; the stand-in reads no files). Not the real host.
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A device description that declares data types (ranges, enumerations) for its devices.</summary>
    public interface IDescriptionTypes
    {
        ITypeList TypeDefinitions { get; }
    }
}
