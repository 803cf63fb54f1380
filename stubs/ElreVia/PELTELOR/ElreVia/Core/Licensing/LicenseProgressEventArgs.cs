// Stand-in of the host (IDE core) type LicenseProgressEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Licensing
{
    /// <summary>Progress of the licence check at start.</summary>
    public class LicenseProgressEventArgs : EventArgs
    {
        public LicenseProgressEventArgs(string stComponentName, int nCompletedJobs, int nTotalJobs)
        {
            ComponentName = stComponentName;
            CompletedJobs = nCompletedJobs;
            TotalJobs = nTotalJobs;
        }

        public string ComponentName { get; }

        public int CompletedJobs { get; }

        public int TotalJobs { get; }
    }
}
