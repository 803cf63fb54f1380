// Stand-in of the host's Subversion integration plug-in (type SvnWorkingCopyVersionSummary): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>The revisions of a working copy and whether it is modified, as the summary tool of the client gives it (e.g. "4", "3:5", "5M").</summary>
    public class SvnWorkingCopyVersionSummary : ISvnWorkingCopyVersionSummary3
    {
        public long MinVersion { get; set; }
        public long MaxVersion { get; set; }
        public bool IncompleteWorkingCopy { get; set; }
        public bool Modified { get; set; }
        public bool Switched { get; set; }
        public bool Disconnected { get; set; }
        public bool CleanVersion => MinVersion == MaxVersion && !Modified && !Switched && !IncompleteWorkingCopy;
        public DateTime LastChangeUtc { get; set; }
        public string LastChangeAuthor { get; set; }

        public string VersionSummary
        {
            get
            {
                if (Disconnected)
                    return "exported";
                string st = MinVersion == MaxVersion ? MaxVersion.ToString(System.Globalization.CultureInfo.InvariantCulture)
                    : MinVersion.ToString(System.Globalization.CultureInfo.InvariantCulture) + ":" + MaxVersion.ToString(System.Globalization.CultureInfo.InvariantCulture);
                return st + (Modified ? "M" : "") + (Switched ? "S" : "") + (IncompleteWorkingCopy ? "P" : "");
            }
        }

        public int CompareTo(ISvnWorkingCopyVersionSummary other) => other == null ? 1 : MaxVersion.CompareTo(other.MaxVersion);

        public int CompareTo(ISvnWorkingCopyVersionSummary2 other) => CompareTo((ISvnWorkingCopyVersionSummary)other);

        public bool Equals(ISvnWorkingCopyVersionSummary other) => other != null && other.VersionSummary == VersionSummary;

        public bool Equals(ISvnWorkingCopyVersionSummary2 other) => Equals((ISvnWorkingCopyVersionSummary)other);

        public override string ToString() => VersionSummary;
    }
}
