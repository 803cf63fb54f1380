/*
 * Keeps the DTM catalog as a single shared value in FdtHelper.DTMCatalog instead of in a
 * per-object record. Load and Save read and write that value directly. Lock, Unlock and events
 * only track which user is passed along with data-changed notifications.
 */
using OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility;
using OEMFDTContainer.Runtime;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>
    /// since version 3.0.0 the DTM catalog is stored on project level (a normal global variable list is not stored as separate DUT) 
    /// </summary>
    internal class DTMCatalogRecord : IDTMCatalogRecord
    {
        /// <summary>
        /// Set by Lock and cleared by Unlock; TriggerDataChangedEvent reports this user, so events
        /// raised outside a Lock/Unlock pair carry null.
        /// </summary>
        UserInformation _userInformation;
        private DBRecordEvents _dbRecordEvents = new DBRecordEvents();

        #region IDTMCatalogRecord Members

        public string Load()
        {
            return FdtHelper.DTMCatalog;
        }

        public void Save(string xmlDTMCatalog)
        {
            FdtHelper.DTMCatalog = xmlDTMCatalog;
        }

        #endregion

        #region IDBRecord Members

        public DBRecordEvents Events
        {
            get
            {
                return _dbRecordEvents;
            }
        }

        public bool IsLocked
        {
            get
            {
                // Always false, to match Lock, which always succeeds and never reports another
                // user holding the record.
                return false;
            }
        }

        public bool Lock(UserInformation userInformation, out UserInformation lockedByUser)
        {
            this._userInformation = userInformation;
            lockedByUser = null;  //not used
            return true;
        }

        public void TriggerDataChangedEvent(string changedData, string changeInfo)
        {
            _dbRecordEvents.OnDataChanged(this, _userInformation, changedData, changeInfo);
        }

        public void Unlock()
        {
            _userInformation = null;
        }

        #endregion

        #region IDispose Members
        public void Dispose()
        {
        }
        #endregion

    }
}
