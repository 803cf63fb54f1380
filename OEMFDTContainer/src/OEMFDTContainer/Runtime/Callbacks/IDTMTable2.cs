// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>The DTM records of a project record.</summary>
    public interface IDTMTable2
    {
        /// <summary>The record of the DTM (made for it); null when the environment has no object for the DTM.</summary>
        IDTMRecord2 Add(string id);

        int Count();

        void Remove(string id);

        void RemoveDTM(string dtmID);

        IDTMRecord2 this[int index] { get; }

        IDTMRecord2 this[string id] { get; }
    }
}
