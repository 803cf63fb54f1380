// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>An installed DTM was found by a catalogue update (a handler may leave it out of the catalogue).</summary>
    public delegate void DTMCatalogFoundDtmEventHandler(object sender, FoundDtmEventArgs e);
}
