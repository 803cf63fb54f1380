// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility
{
    /// <summary>A project record of the older database layout (every load names the record's id).</summary>
    public interface IProjectRecord : IDBRecord
    {
        string ProjectID { get; }

        string ProjectName { get; }

        IDTMTable DTMTable { get; }

        ITopologyTable TopologyTable { get; }

        byte[] LoadEngineeringData(string projectID);

        string LoadCustomAttributes(string projectID);
    }
}
