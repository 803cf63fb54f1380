// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using OEMFDTContainer.Runtime.Callbacks;

namespace OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility
{
    /// <summary>The events of a record of the older database layout.</summary>
    public class DBRecordEvents
    {
        public event DBRecordDataChangedEventHandler DataChanged;

        public void OnDataChanged(object record, UserInformation userInformation, string changedData, string changeInfo)
        {
            DBRecordDataChangedEventHandler handler = DataChanged;
            if (handler != null)
                handler(record, userInformation, changedData, changeInfo);
        }
    }
}
