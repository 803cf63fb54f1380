// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.Xml
{
    /// <summary>How far the frame supports a bus.</summary>
    public enum BusSupportEnum
    {
        NONE,
        PARTIAL,
        FULL
    }
}
