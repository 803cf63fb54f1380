// Written for this build: part of the script driver (part 234) that its callers use but that was not shipped.
using System;

namespace PELTELOR.ElreVia.ScriptDriverSvn
{
    /// <summary>The repository information of an item as scripts read it ("info").</summary>
    internal sealed class SvnInfo : PELTELOR.ElreVia.SubversionIntegration.ScriptDriver.ISvnInfo
    {
        readonly PELTELOR.ElreVia.SubversionIntegration.ISvnInfo _info;

        internal SvnInfo(PELTELOR.ElreVia.SubversionIntegration.ISvnInfo info)
        {
            _info = info;
        }

        public Uri url => _info.Url;

        public long revision => _info.Revision == null ? -1 : _info.Revision.Revision;

        public Uri repository_root => _info.RepositoryRoot;

        public Guid repository_id => _info.RepositoryId;

        public long last_change_revision => _info.LastChangeRevision == null ? -1 : _info.LastChangeRevision.Revision;

        public DateTime last_change_time => _info.LastChangeTime;

        public string last_change_author => _info.LastChangeAuthor;

        public PELTELOR.ElreVia.SubversionIntegration.SvnSchedule schedule => _info.Schedule;

        public DateTime content_time => _info.ContentTime;

        public string checksum => _info.Checksum;
    }
}
