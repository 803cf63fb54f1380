// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility
{
    /// <summary>A DTM record of the older database layout.</summary>
    public interface IDTMRecord : IDBRecord
    {
        string DTMID { get; }

        byte[] LoadDTMData(string dtmID);

        byte[] LoadEngineeringData(string dtmID);

        string LoadCustomAttributes(string dtmID);
    }
}
