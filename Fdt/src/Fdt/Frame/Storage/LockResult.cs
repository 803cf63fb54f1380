// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
namespace Fdt.Frame.Storage
{
    /// <summary>
    /// Outcome of starting a transaction on a dataset.
    /// </summary>
    public enum LockResult
    {
    }
}
