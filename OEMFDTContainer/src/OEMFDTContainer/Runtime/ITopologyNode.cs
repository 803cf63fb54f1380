// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>A node of a topology (a DTM or a communication channel).</summary>
    public interface ITopologyNode
    {
        string NodeID { get; }

        ITopologyNode Parent { get; }

        TopologyNodeCollection ChildNodes { get; }
    }
}
