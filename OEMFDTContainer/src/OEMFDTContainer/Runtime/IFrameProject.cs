// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>A project of the frame: its DTMs and their topology.</summary>
    public interface IFrameProject
    {
        string ProjectID { get; }

        string ProjectName { get; }

        IDTMList DTMs { get; }

        ITopology Topology { get; }

        /// <summary>Writes the project's data (the topology and the data of the DTMs) through the environment's database.</summary>
        void SaveProject(bool bSaveDtms);

        /// <summary>Closes the project (its running DTMs are disposed).</summary>
        void DisposeRequest(bool bCleanUp);
    }
}
