// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>A modal window of the environment for a DTM's user interface.</summary>
    public interface IEnvironmentDialog : IEnvironmentWindow
    {
        void ShowModal();
    }
}
