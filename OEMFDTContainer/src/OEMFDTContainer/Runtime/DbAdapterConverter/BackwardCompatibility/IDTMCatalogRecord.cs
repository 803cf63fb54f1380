// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility
{
    /// <summary>The catalogue record of the older database layout.</summary>
    public interface IDTMCatalogRecord : IDBRecord
    {
        string Load();

        void Save(string xmlDTMCatalog);
    }
}
