// Stand-in of the host's Subversion integration plug-in (type SvnInfoEntry): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>The repository information of an item (the project is a directory, an object a file).</summary>
    public class SvnInfoEntry : ISvnInfo3
    {
        public ISvnObjectId ObjectId { get; set; }
        public ISvnObjectInfo ObjectInfo { get; set; }
        public Uri Url { get; set; }
        public ISvnRevision Revision { get; set; }
        public SvnNodeKind NodeKind { get; set; }
        public Uri RepositoryRoot { get; set; }
        public Guid RepositoryId { get; set; }
        public ISvnRevision LastChangeRevision { get; set; }
        public DateTime LastChangeTime { get; set; }
        public string LastChangeAuthor { get; set; }
        public ISvnLockInfo LockInfo { get; set; }
        public bool hasLocalInfo { get; set; }
        public SvnSchedule Schedule { get; set; }
        public Uri CopyFromUri => null;
        public ISvnRevision CopyFromRevision => null;
        public DateTime ContentTime { get; set; }
        public string Checksum { get; set; }
        public ICollection<ISvnConflictData2> Conflicts => new ISvnConflictData2[0];
        public SvnDepth Depth { get; set; } = SvnDepth.Infinity;
        public string ChangeList { get; set; }
        public long WorkingCopySize { get; set; } = -1;
        public long RepositorySize { get; set; } = -1;
        public ISvnConflictData2 TreeConflict => null;
        public bool Conflicted { get; set; }
        public string FullPath { get; set; }
        public SvnItemType ItemType { get; set; }
    }
}
