// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility
{
    /// <summary>A topology record of the older database layout.</summary>
    public interface ITopologyRecord : IDBRecord
    {
        string NodeID { get; }

        byte[] LoadEngineeringData(string nodeID);

        string LoadCustomAttributes(string nodeID);
    }
}
