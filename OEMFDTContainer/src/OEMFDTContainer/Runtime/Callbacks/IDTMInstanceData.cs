// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;

namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>The instance data of a DTM (records by key).</summary>
    public interface IDTMInstanceData
    {
        Guid FormatId { get; set; }

        IDTMInstanceDataRecord AddRecord(string stKey);

        void RemoveRecord(string stKey);

        int Count();

        IDTMInstanceDataRecord this[int nIndex] { get; }

        IDTMInstanceDataRecord this[string stKey] { get; }
    }
}
