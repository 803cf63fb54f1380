// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>Whether the topology checks that a DTM may be added below a channel.</summary>
    public enum DTMAddActionEnum
    {
        NoValidate,
        Validate,
        ValidatePasteContinue
    }
}
