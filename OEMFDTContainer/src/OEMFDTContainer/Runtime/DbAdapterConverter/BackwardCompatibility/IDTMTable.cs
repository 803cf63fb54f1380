// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility
{
    /// <summary>The DTM records of a project record of the older layout.</summary>
    public interface IDTMTable
    {
        int Count();

        IDTMRecord this[int index] { get; }
    }
}
