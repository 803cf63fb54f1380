// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
namespace Fdt.Frame
{
    /// <summary>
    /// Trace level the frame asks a DTM function to use.
    /// </summary>
    public enum TraceEventType
    {
    }
}
