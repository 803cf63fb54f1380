// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
namespace Fdt
{
    /// <summary>
    /// Receives the progress of an asynchronous call.
    /// </summary>
    public delegate void ProgressCallback(ProgressInfo progressInfo);
}
