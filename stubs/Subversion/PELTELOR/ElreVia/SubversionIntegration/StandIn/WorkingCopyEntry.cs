// Stand-in of the Subversion client library (type WorkingCopyEntry): a plain replacement so the parts compile and run; not the real library.
using System;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>What the working copy records for one versioned object of the project.</summary>
    public class WorkingCopyEntry
    {
        public Guid ObjectGuid { get; set; }

        /// <summary>The revision of the base (pristine) copy.</summary>
        public long Revision { get; set; }

        /// <summary>Added locally, not yet committed.</summary>
        public bool ScheduledForAddition { get; set; }

        public string ChangeList { get; set; }

        public bool Conflicted { get; set; }

        /// <summary>This working copy holds the repository lock of the object.</summary>
        public bool Locked { get; set; }
    }
}
