// Missing vendor code (FDT interfaces), written for this build with only the members the callers use; not the vendor library.
namespace Fdt.Interfaces
{
    /// <summary>A frame-side scanner that receives the scan results of DTMs (a marker: the results come through the scan's callbacks).</summary>
    public interface IScannerGateway
    {
    }
}
