// Missing vendor code (FDT interfaces), written for this build with only the members the callers use; not the vendor library.
namespace Fdt.Dtm.Functions
{
    /// <summary>One entry of a DTM's function list (a function, a document or a group of them).</summary>
    public class FunctionItem
    {
        public string Label { get; set; }

        public string Descriptor { get; set; }

        public bool Hidden { get; set; }

        public bool Enabled { get; set; } = true;
    }
}
