// Missing code of parts 146/180 (not shipped): the data of a repository change event, written for this build from its callers.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library file installed into or removed from a repository: its path and display name.</summary>
    public class ReliableRepositoryEventArgs : EventArgs
    {
        public ReliableRepositoryEventArgs(string stPath, string stDisplayName)
        {
            Path = stPath;
            DisplayName = stDisplayName;
        }

        public string Path { get; }

        public string DisplayName { get; }
    }
}
