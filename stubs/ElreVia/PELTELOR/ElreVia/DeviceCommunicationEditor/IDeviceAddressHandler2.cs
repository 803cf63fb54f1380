// Stand-in of the host (IDE core) type IDeviceAddressHandler2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public interface IDeviceAddressHandler2
    {
    }
}
