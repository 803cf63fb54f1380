// Stand-in of the host (IDE core) type DeviceScanAdditionalInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>What the scan dialog keeps about one further value of a scanned device: whether the user edited it.</summary>
    public class DeviceScanAdditionalInfo
    {
        public bool bEdited;
    }
}
