// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using OEMFDTContainer.Runtime.Callbacks;

namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>The environment's database of frame projects and the catalogue.</summary>
    public interface IDBAdapter2
    {
        IDTMCatalogRecord2 GetDTMCatalogRecord();

        IDTMCatalogRecord2 GetDtmCatalogRecord();

        IProjectRecord2 CreateNewProjectRecord(string projectName, UserInformation userInformation);

        IProjectRecord2 GetProjectRecord(string projectName, UserInformation userInformation, DataAccessModeEnum dataAccessMode, out UserInformation[] competitiveUser);

        void DeleteProjectRecord(string projectName);
    }
}
