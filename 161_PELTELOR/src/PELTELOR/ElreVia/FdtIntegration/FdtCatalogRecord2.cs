/*
 * Serves the container's DTM catalog record by passing the catalog XML straight to and from
 * FdtHelper.DTMCatalog. Lock always succeeds and only remembers the user for change events, while
 * IsLocked always reports false. The icon members neither store nor return icons.
 */
namespace PELTELOR.ElreVia.FdtIntegration
{
    using System;
    using System.Collections.ObjectModel;
    using OEMFDTContainer.Runtime.Callbacks;

    class FdtCatalogRecord2 : IDTMCatalogRecord2
    {
        #region Implementation of IDBRecord2

        public string Load()
        {
            return FdtHelper.DTMCatalog;
        }

        public void Save(string xmlDTMCatalog)
        {
            FdtHelper.DTMCatalog = xmlDTMCatalog;
        }

        public DBRecordEvents2 Events
        {
            get { return _dbRecordEvents; }
        }

        public bool IsLocked
        {
            get { return false; }
        }

        public bool Lock(OEMFDTContainer.Runtime.UserInformation userInformation, out OEMFDTContainer.Runtime.UserInformation lockedByUser)
        {
            _userInformation = userInformation;
            lockedByUser = null;
            return true;
        }

        public void TriggerDataChangedEvent(string changedData, string changeInfo)
        {
            _dbRecordEvents.OnDataChanged(this, _userInformation, changedData, changeInfo);
        }

        /// <summary>
        /// Only forgets the user; nothing is pending, because Save writes to FdtHelper directly.
        /// </summary>
        public void Unlock()
        {
            _userInformation = null;
        }

        #endregion

        #region Implementation of IDisposable
        public void Dispose()
        {
        }
        #endregion

        #region Implementation of IDTMCatalogRecord2
        public void ClearAllIcons()
        {
        }

        /// <summary>
        /// Returns null rather than an empty collection.
        /// </summary>
        public ReadOnlyCollection<DTMCatalogIcon> LoadIcons()
        {
            return null;
        }

        public void SaveIcons(ReadOnlyCollection<DTMCatalogIcon> icons)
        {
        }
        #endregion

        /// <summary>
        /// Raised by TriggerDataChangedEvent with the user last passed to Lock.
        /// </summary>
        private readonly DBRecordEvents2 _dbRecordEvents = new DBRecordEvents2();
        #region fields
        private OEMFDTContainer.Runtime.UserInformation _userInformation;
        #endregion
    }
}
