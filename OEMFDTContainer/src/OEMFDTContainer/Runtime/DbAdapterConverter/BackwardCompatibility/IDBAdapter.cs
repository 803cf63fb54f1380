// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility
{
    /// <summary>The database of the older layout (an environment may refuse it: the converter reads records given to it).</summary>
    public interface IDBAdapter
    {
        IProjectRecord CreateNewProjectRecord(string projectName, UserInformation userInformation);

        IDTMCatalogRecord GetDTMCatalogRecord();

        IProjectRecord GetProjectRecord(string projectName, UserInformation userInformation, DataAccessModeEnum dataAccessMode, out UserInformation[] competitiveUser);
    }
}
