// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The result of a channel scan.</summary>
    public class ScanResult
    {
        public enum resultStateEnum
        {
            Success,
            Failed,
            Aborted
        }

        public ScanResult(resultStateEnum state)
        {
            ResultState = state;
        }

        public resultStateEnum ResultState { get; private set; }
    }
}
