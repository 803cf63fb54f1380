// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>An FDT 1.2 DTM found by a catalogue update (known by its program id).</summary>
    public class FoundFdt12xDtmEventArgs : FoundDtmEventArgs
    {
        public FoundFdt12xDtmEventArgs(string progId)
            : base(1)
        {
            ProgID = progId;
        }

        public string ProgID { get; private set; }
    }
}
