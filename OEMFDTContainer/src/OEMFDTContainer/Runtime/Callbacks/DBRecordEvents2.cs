// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>The events of a record of the environment's database.</summary>
    public class DBRecordEvents2
    {
        /// <summary>The record's data was changed (by the user named, which data and how).</summary>
        public event DBRecordDataChangedEventHandler DataChanged;

        public void OnDataChanged(object record, UserInformation userInformation, string changedData, string changeInfo)
        {
            DBRecordDataChangedEventHandler handler = DataChanged;
            if (handler != null)
                handler(record, userInformation, changedData, changeInfo);
        }
    }
}
