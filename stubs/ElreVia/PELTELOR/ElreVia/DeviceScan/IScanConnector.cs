// Stand-in of the host (IDE core) type IScanConnector: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>A connector of a device found by a scan, with its parameters as read.</summary>
    public interface IScanConnector
    {
        IScanParameter GetParameter(long lParameterId);
    }
}
