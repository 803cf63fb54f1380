// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>Progress of a catalogue update.</summary>
    public delegate void ProgressEventHandler(object sender, ProgressEventArgs args);
}
