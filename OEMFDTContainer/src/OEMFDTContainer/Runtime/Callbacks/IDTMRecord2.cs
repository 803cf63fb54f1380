// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>The record of one DTM: its data set, engineering data, custom attributes and instance data.</summary>
    public interface IDTMRecord2 : IDBRecord2
    {
        string DTMID { get; }

        byte[] LoadDTMData();

        void SaveDTMData(byte[] configData);

        byte[] LoadEngineeringData();

        void SaveEngineeringData(byte[] engineeringData);

        string LoadCustomAttributes();

        void SaveCustomAttributes(string xmlCustomAttributes);

        IDTMInstanceData InstanceData { get; }
    }
}
