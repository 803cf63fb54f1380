// Written for this build: part of the script driver (part 234) that its callers use but that was not shipped.
using System;
using PELTELOR.ElreVia.SubversionIntegration;
using PELTELOR.ElreVia.SubversionIntegration.ScriptDriver;

namespace PELTELOR.ElreVia.ScriptDriverSvn
{
    /// <summary>The version summary of a working copy as scripts read it (get_version_summary).</summary>
    internal sealed class SvnVersionSummary : ISvnVersionSummary
    {
        readonly ISvnWorkingCopyVersionSummary2 _summary;

        internal SvnVersionSummary(ISvnWorkingCopyVersionSummary2 summary)
        {
            _summary = summary;
        }

        public long min_version => _summary.MinVersion;

        public long max_version => _summary.MaxVersion;

        public bool is_incomplete_working_copy => _summary.IncompleteWorkingCopy;

        public bool is_modified => _summary.Modified;

        public bool is_switched => _summary.Switched;

        public bool is_clean_version => _summary.CleanVersion;

        public string version_summary => _summary.VersionSummary;

        public DateTime last_change_utc => _summary.LastChangeUtc;

        public string last_change_author => _summary.LastChangeAuthor;

        public override string ToString() => version_summary;
    }
}
