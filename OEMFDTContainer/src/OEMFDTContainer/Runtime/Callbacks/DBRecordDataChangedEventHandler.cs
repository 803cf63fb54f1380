// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>The data of a record of the environment's database was changed.</summary>
    public delegate void DBRecordDataChangedEventHandler(object record, UserInformation userInformation, string changedData, string changeInfo);
}
