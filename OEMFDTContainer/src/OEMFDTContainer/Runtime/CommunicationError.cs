// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>Why a DTM's communication failed (with a state change).</summary>
    public enum CommunicationError
    {
        None = 0,
        ConnectionFailed,
        ConnectionLost
    }
}
