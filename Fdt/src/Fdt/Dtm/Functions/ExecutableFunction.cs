// Missing vendor code (FDT interfaces), written for this build with only the members the callers use; not the vendor library.
namespace Fdt.Dtm.Functions
{
    /// <summary>A function of a DTM that the frame can execute (by its id); a standard function carries its application id.</summary>
    public class ExecutableFunction : FunctionItem
    {
        public int FunctionId { get; set; }

        public ApplicationId? ApplicationId { get; set; }
    }
}
