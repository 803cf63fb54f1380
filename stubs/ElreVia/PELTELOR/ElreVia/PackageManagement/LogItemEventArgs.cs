// Stand-in of the host (IDE core) type LogItemEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>An item was installed for the target profile.</summary>
    public class LogItemEventArgs : EventArgs
    {
        public LogItemEventArgs(string item, string currentTargetProfile)
        {
            Item = item;
            CurrentTargetProfile = currentTargetProfile;
        }

        public string Item { get; }

        public string CurrentTargetProfile { get; }
    }
}
