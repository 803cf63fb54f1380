// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>The record of one topology node: its engineering data and custom attributes.</summary>
    public interface ITopologyRecord2 : IDBRecord2
    {
        string NodeID { get; }

        byte[] LoadEngineeringData();

        void SaveEngineeringData(byte[] engineeringData);

        string LoadCustomAttributes();

        void SaveCustomAttributes(string xmlCustomAttributes);
    }
}
