// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The catalogue update has ended (with a text saying how).</summary>
    public delegate void DTMCatalogUpdatedEventHandler(object sender, string resultMessage);
}
