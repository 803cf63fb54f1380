// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;

namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>The record of a frame project: its data, its DTM records and topology records.</summary>
    public interface IProjectRecord2 : IDBRecord2, IDisposable
    {
        string ProjectID { get; }

        string ProjectName { get; }

        /// <summary>The folder where the DTMs of the project keep their bulk data.</summary>
        string BulkDataRootPath { get; }

        IDTMTable2 DTMTable { get; }

        ITopologyTable2 TopologyTable { get; }

        byte[] LoadEngineeringData();

        void SaveEngineeringData(byte[] projectData);

        string LoadCustomAttributes();

        void SaveCustomAttributes(string xmlCustomAttributes);

        void DeleteProjectRecord(string projectID);
    }
}
