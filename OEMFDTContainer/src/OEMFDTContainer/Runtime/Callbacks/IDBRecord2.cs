// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>A record of the environment's database (locked while it is changed).</summary>
    public interface IDBRecord2
    {
        DBRecordEvents2 Events { get; }

        bool IsLocked { get; }

        /// <summary>Locks the record for the user; false (and who holds it) when another user does.</summary>
        bool Lock(UserInformation userInformation, out UserInformation lockedByUser);

        void TriggerDataChangedEvent(string changedData, string changeInfo);

        void Unlock();
    }
}
