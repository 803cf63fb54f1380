// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility
{
    /// <summary>The topology records of a project record of the older layout.</summary>
    public interface ITopologyTable
    {
        int Count();

        ITopologyRecord this[int index] { get; }
    }
}
