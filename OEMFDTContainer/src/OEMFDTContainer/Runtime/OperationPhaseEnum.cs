// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The phase of the plant the user works in.</summary>
    public enum OperationPhaseEnum
    {
        Engineering,
        Commissioning,
        Operation
    }
}
