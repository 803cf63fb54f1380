// Stand-in of the host (IDE core) type FdtFeature: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>Features the FDT integration is asked about before a device is used so.</summary>
    public enum FdtFeature
    {
        ExportDeviceObject,
        ImportDeviceObject
    }
}
