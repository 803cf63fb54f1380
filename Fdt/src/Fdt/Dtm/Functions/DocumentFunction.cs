// Missing vendor code (FDT interfaces), written for this build with only the members the callers use; not the vendor library.
namespace Fdt.Dtm.Functions
{
    /// <summary>A function of a DTM that opens a document.</summary>
    public class DocumentFunction : FunctionItem
    {
        public DocumentReference Document { get; set; }
    }
}
