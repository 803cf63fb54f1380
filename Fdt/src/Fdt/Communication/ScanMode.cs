// Missing vendor code (FDT interfaces), written for this build with only the members the callers use; not the vendor library.
namespace Fdt.Communication
{
    /// <summary>How a channel scans its bus (up through the addresses, or down).</summary>
    public enum ScanMode
    {
        Up,
        Down
    }
}
