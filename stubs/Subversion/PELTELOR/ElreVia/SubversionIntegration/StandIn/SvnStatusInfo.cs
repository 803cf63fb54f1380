// Stand-in of the host's Subversion integration plug-in (type SvnStatusInfo): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>The status of one object of a working copy (its local state, and what the repository holds if it was asked).</summary>
    public class SvnStatusInfo : ISvnStatusInfo3
    {
        public ISvnObjectInfo ObjectInfo { get; set; }
        public Uri Url { get; set; }
        public ISvnWorkingCopyInfo WorkingCopyInfo => null;
        public SvnStatus LocalContentStatus { get; set; }
        public SvnStatus LocalPropertyStatus { get; set; } = SvnStatus.None;
        public bool LocalCopied { get; set; }
        public bool LocalLocked { get; set; }
        public SvnStatus PristineContentStatus => LocalContentStatus;
        public SvnStatus PristinePropertyStatus => LocalPropertyStatus;
        public SvnStatus RemoteContentStatus { get; set; } = SvnStatus.None;
        public SvnStatus RemotePropertyStatus { get; set; } = SvnStatus.None;
        public ISvnLockInfo RemoteLockInfo { get; set; }
        public string RemoteUpdateCommitAuthor { get; set; }
        public DateTime RemoteUpdateCommitTime { get; set; }
        public long RemoteUpdateRevision { get; set; } = -1;
        public bool External { get; set; }
        public bool RemoteUpdated { get; set; }
        public bool Switched { get; set; }
        public ISvnConflictData TreeConflict => null;
        public SvnNodeKind NodeKind { get; set; } = SvnNodeKind.File;
        public bool Conflicted { get; set; }
        public bool HasLocalPropertyChanges => false;
        public string ChangeList { get; set; }
        public string FullPath { get; set; }
        public string LastChangeAuthor { get; set; }
        public long LastChangeRevision { get; set; } = -1;
        public DateTime LastChangeTime { get; set; }
        public bool HasLockInfoInWorkingCopy => LocalLocked;
        public ISvnLockInfo LocalLockInfo => null;
        public SvnStatus LocalNodeStatus => LocalContentStatus;
        public SvnStatus LocalTextStatus => LocalContentStatus;
        public bool Modified => LocalContentStatus != SvnStatus.Normal && LocalContentStatus != SvnStatus.None;
        public SvnStatus RemoteNodeStatus => RemoteContentStatus;
        public SvnStatus RemoteTextStatus => RemoteContentStatus;
        public SvnNodeKind RemoteUpdateNodeKind { get; set; } = SvnNodeKind.None;
        public Guid RepositoryId { get; set; }
        public string RepositoryIdValue => RepositoryId.ToString();
        public Uri RepositoryRoot { get; set; }
        public long Revision { get; set; } = -1;
        public bool Versioned { get; set; }
        public bool Wedged => false;
    }
}
