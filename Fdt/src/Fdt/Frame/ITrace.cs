// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
namespace Fdt.Frame
{
    /// <summary>
    /// Trace sink of the frame, handed to a DTM function at its start.
    /// </summary>
    public interface ITrace
    {
    }
}
