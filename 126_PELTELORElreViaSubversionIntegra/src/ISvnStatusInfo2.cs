using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
  /// <summary>
  /// SharpSVN 1.7 members. Read LocalNodeStatus and Conflicted here rather than the obsolete
  /// members of ISvnStatusInfo.
  /// </summary>
  [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
  public interface ISvnStatusInfo2 : ISvnStatusInfo
  {
    #region new in SharpSVN 1.7
    bool Conflicted { get; }
    bool HasLocalPropertyChanges { get; }

    /// <summary>
    /// null if there is none.
    /// if set it can be used to access all files newer revisions of a merging
    /// </summary>
    string ChangeList { get; }

    string FullPath { get; }
    string LastChangeAuthor { get; }
    long LastChangeRevision { get; }
    DateTime LastChangeTime { get; }
    bool HasLockInfoInWorkingCopy { get; }
    ISvnLockInfo LocalLockInfo { get; }
    SvnStatus LocalNodeStatus { get; }
    SvnStatus LocalTextStatus { get; }
    bool Modified { get; }
    SvnStatus RemoteNodeStatus { get; }
    SvnStatus RemoteTextStatus { get; }
    SvnNodeKind RemoteUpdateNodeKind { get; }
    Guid RepositoryId { get; }
    string RepositoryIdValue { get; }
    Uri RepositoryRoot { get; }
    long Revision { get; }
    bool Versioned { get; }
    bool Wedged { get; }
    #endregion
  }
}
