// Missing code of parts 146/180 (not shipped): the repository change events, written for this build from their callers.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// The install and uninstall events of the library repositories. A change made here is raised to this process's
    /// handlers at once. Other processes notice a change by the repository's cache file, which each repository
    /// watches; this build runs no other process that listens, so "notify other processes" sends nothing more.
    /// </summary>
    internal class InterprocessReliableRepositoryEvents
    {
        public event EventHandler<ReliableRepositoryEventArgs> Installed;

        public event EventHandler<ReliableRepositoryEventArgs> Uninstalled;

        internal void RaiseInstalled(string stPath, string stDisplayName, bool bNotifyOtherProcesses)
        {
            Installed?.Invoke(this, new ReliableRepositoryEventArgs(stPath, stDisplayName));
        }

        internal void RaiseUninstalled(string stPath, string stDisplayName, bool bNotifyOtherProcesses)
        {
            Uninstalled?.Invoke(this, new ReliableRepositoryEventArgs(stPath, stDisplayName));
        }
    }
}
