// Missing vendor code (FDT interfaces), written for this build with only the members the callers use; not the vendor library.
namespace Fdt.Dtm.Functions
{
    /// <summary>A function of a DTM that has a user interface (shown by the frame in a window).</summary>
    public class UiFunction : ExecutableFunction
    {
    }
}
