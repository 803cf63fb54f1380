// Stand-in of the host (IDE core) type FdtServiceResults: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>The result of an FDT service.</summary>
    public enum FdtServiceResults
    {
        OK,
        Finished,
        ConnectionFailed,
        FieldbusError,
        Resource,
        NoData,
        UserAbort,
        UnknownService,
        NoLicense
    }
}
