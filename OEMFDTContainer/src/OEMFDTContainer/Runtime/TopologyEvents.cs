// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The events of a topology.</summary>
    public class TopologyEvents
    {
        public event TopologyNodeAddedEventHandler NodeAdded;

        internal void RaiseNodeAdded(object sender, string nodeId, string parentNodeId)
        {
            TopologyNodeAddedEventHandler handler = NodeAdded;
            if (handler != null)
                handler(sender, nodeId, parentNodeId);
        }
    }
}
