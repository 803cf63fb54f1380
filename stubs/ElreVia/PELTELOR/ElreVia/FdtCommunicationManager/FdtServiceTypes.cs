// Stand-in of the host (IDE core) type FdtServiceTypes: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>The kind of an FDT service (sent as one byte). (Members are added as parts name them.)</summary>
    public enum FdtServiceTypes : byte
    {
    }
}
