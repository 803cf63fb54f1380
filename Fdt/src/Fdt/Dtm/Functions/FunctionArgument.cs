// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
namespace Fdt.Dtm.Functions
{
    /// <summary>
    /// An argument of a DTM function call.
    /// </summary>
    public class FunctionArgument
    {
    }
}
