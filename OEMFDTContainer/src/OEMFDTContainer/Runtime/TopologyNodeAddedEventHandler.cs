// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>A node was added to the topology (below the parent node; null at the root).</summary>
    public delegate void TopologyNodeAddedEventHandler(object sender, string nodeID, string parentNodeId);
}
