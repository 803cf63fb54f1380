// Missing vendor code (FDT interfaces), written for this build with only the members that parts 134 and 161 use; not the
// vendor's library.
namespace Fdt
{
    /// <summary>
    /// Receives the progress of an asynchronous call (with the state the caller gave the call).
    /// </summary>
    public delegate void ProgressCallback(ProgressInfo progressInfo, object asyncState);
}
