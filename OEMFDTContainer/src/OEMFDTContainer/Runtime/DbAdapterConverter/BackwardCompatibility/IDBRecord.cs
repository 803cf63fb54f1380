// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility
{
    /// <summary>A record of the older database layout (read when a project of that layout is converted).</summary>
    public interface IDBRecord
    {
        DBRecordEvents Events { get; }

        bool IsLocked { get; }

        bool Lock(UserInformation userInformation, out UserInformation lockedByUser);

        void TriggerDataChangedEvent(string changedData, string changeInfo);

        void Unlock();
    }
}
