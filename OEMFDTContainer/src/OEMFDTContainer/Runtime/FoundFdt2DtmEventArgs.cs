// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>An FDT 2 DTM found by a catalogue update (known by its manifest).</summary>
    public class FoundFdt2DtmEventArgs : FoundDtmEventArgs
    {
        public FoundFdt2DtmEventArgs(DtmManifest manifest)
            : base(2)
        {
            DtmManifest = manifest;
        }

        public DtmManifest DtmManifest { get; private set; }
    }
}
