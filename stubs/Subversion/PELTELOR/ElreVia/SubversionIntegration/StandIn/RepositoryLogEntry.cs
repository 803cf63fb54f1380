// Stand-in of the Subversion server (type RepositoryLogEntry): a plain replacement so the parts compile and run; not the real server.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>One revision of a local repository: who made it, when, why, and which paths it changed (and how).</summary>
    public class RepositoryLogEntry
    {
        public RepositoryLogEntry(long nRevision, string stAuthor, DateTime time, string stMessage, IDictionary<string, SvnChangeAction> changedPaths)
        {
            Revision = nRevision;
            Author = stAuthor;
            Time = time;
            Message = stMessage;
            ChangedPaths = changedPaths;
        }

        public long Revision { get; }

        public string Author { get; }

        public DateTime Time { get; }

        public string Message { get; }

        public IDictionary<string, SvnChangeAction> ChangedPaths { get; }
    }
}
