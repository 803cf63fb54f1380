// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>The DTM side of a window: asked to close its user interface.</summary>
    public interface IEnvironmentWindowCallback
    {
        /// <summary>Asks the DTM to close the window's content; true when it did (forced: it must).</summary>
        bool CloseRequest(bool bForce);
    }
}
