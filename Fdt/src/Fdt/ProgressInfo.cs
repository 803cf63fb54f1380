// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
namespace Fdt
{
    /// <summary>
    /// Progress of a running asynchronous call, reported to its ProgressCallback.
    /// </summary>
    public class ProgressInfo
    {
    }
}
