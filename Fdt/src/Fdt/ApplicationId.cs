// Missing vendor code (FDT interfaces), written for this build with only the members the callers use; not the vendor library.
namespace Fdt
{
    /// <summary>The standard applications (functions) a DTM offers.</summary>
    public enum ApplicationId
    {
        AdjustSetValue,
        AssetManagement,
        AuditTrail,
        Calibration,
        Configuration,
        Diagnosis,
        Force,
        Identify,
        MainOperation,
        NetworkManagement,
        Observe,
        OfflineCompare,
        OfflineParameterize,
        OnlineCompare,
        OnlineParameterize
    }
}
