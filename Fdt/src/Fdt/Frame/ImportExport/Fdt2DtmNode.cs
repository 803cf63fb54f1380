// Missing vendor code (FDT interfaces), written for this build with only the members the callers use; not the vendor library.
namespace Fdt.Frame.ImportExport
{
    /// <summary>The exported data of an FDT 2 DTM.</summary>
    public class Fdt2DtmNode : DtmNode
    {
    }
}
