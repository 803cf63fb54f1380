// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>What a DTM goes online for.</summary>
    public enum ConnectMode
    {
        cmParameterization,
        cmOperational
    }
}
