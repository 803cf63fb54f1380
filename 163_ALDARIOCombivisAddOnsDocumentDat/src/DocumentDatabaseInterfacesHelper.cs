using PELTELOR.ElreVia.Core.Components;

namespace ALDARIO.Combivis.AddOns.DocumentDatabase.Interfaces
{
    /// <summary>
    /// Static entry point for other plug-ins; the accessor is resolved through the ELREVIA
    /// component manager by a shared plug-in GUID.
    /// </summary>
    public static class DocumentDatabaseInterfacesHelper
    {
        #region Private Fields

        /// <summary>
        /// Cached after the first successful creation and shared by all callers for the life of the
        /// process.
        /// </summary>
        private static IDocumentDatabaseAccessor _documentDatabaseAccessor;

        #endregion

        #region Public Properties

        /// <summary>
        /// Check to see if the DocumentDatabase is available.
        /// </summary>
        public static bool DocumentDatabaseAvailable =>
            ComponentManager.Singleton.IsPlugInTypeExisting(ALDARIO.Combivis.Utilities.ALDARIOCommonConstants.GUID_DocumentDatabaseAccessor, out _);

        /// <summary>
        /// Gets the document database accessor, created on first use.
        /// </summary>
        public static IDocumentDatabaseAccessor DocumentDatabaseAccessor 
        {
            get
            {
                // No locking, so two threads reaching this at once may each create an instance;
                // the later assignment wins.
                if (_documentDatabaseAccessor == null)
                {
                    _documentDatabaseAccessor = (IDocumentDatabaseAccessor)ComponentManager.Singleton.CreateInstance<IDocumentDatabaseAccessor>(ALDARIO.Combivis.Utilities.ALDARIOCommonConstants.GUID_DocumentDatabaseAccessor);
                }

                return _documentDatabaseAccessor;
            }
        }

        #endregion
    }
}
