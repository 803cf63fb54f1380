// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
namespace Fdt.Frame.Ui
{
    /// <summary>
    /// Asks whether a pending action may go on; true cancels it.
    /// </summary>
    public delegate bool CancelEventHandler();
}
