namespace PELTELOR.ElreVia.CNCEditor {

    using System;

    /// <summary>
    /// Synchronisation transaction.
    /// </summary>
    interface ISyncTransaction : IDisposable {
        /// <summary>Commits the synchronisation transaction.</summary>
        void Commit();
    }

}
