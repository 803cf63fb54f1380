// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>The topology records of a project record.</summary>
    public interface ITopologyTable2
    {
        ITopologyRecord2 Add(string id);

        int Count();

        void Remove(string id);

        ITopologyRecord2 this[int index] { get; }

        ITopologyRecord2 this[string id] { get; }
    }
}
