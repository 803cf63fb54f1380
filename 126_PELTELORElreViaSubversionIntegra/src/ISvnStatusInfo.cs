using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
  /// <summary>
  /// Status of one object. The remote members only carry data after a remote status query, as their
  /// comments say.
  /// </summary>
  [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
  public interface ISvnStatusInfo
  {
    ISvnObjectInfo ObjectInfo { get; }

    /// <summary>
    /// Url where File exists in repository. Is null for local projects.
    /// </summary>
    Uri Url { get; }

    [Obsolete("This method is deprecated since SharpSVN 1.7, use SvnStatusInfo2 and GetInfo() instead.")]
    ISvnWorkingCopyInfo WorkingCopyInfo { get; }

    /// <summary>
    /// local content status; may be None, Unversioned, Modified, Replaced, Normal, Ignored, Missing, 
    /// NotExisting
    /// </summary>
    SvnStatus LocalContentStatus { get; }

    /// <summary>
    /// local property status; may be None, Unversioned, Modified, Normal, Ignored.
    /// </summary>
    SvnStatus LocalPropertyStatus { get; }

    /// <summary>
    /// TRUE if a versioned files status changed from something to something else than 
    /// NotVersioned, Added or None.
    /// Note: 
    /// Prior to SharpSVN 1.7 this always returned false for missing items...
    /// Use the new SvnStatus property Wedged in newer versions for that
    /// </summary>
    bool LocalCopied { get; }
    
    /// <summary>Wedged, but check also LocalLockin the new ISvnStatusInfo2 interface!</summary>
    [Obsolete("Use ISvnStatusInfo2.Wedged")]
    bool LocalLocked { get; }
    
    /// <summary>
    /// LocalTextStatus is declared on ISvnStatusInfo2, so callers need that interface to reach the
    /// replacement.
    /// </summary>
    [Obsolete("use 'LocalTextStatus' instead.")]
    SvnStatus PristineContentStatus { get; }
    /// <summary>
    /// The replacement LocalPropertyStatus is declared on this interface.
    /// </summary>
    [Obsolete("use 'LocalPropertyStatus' instead.")]
    SvnStatus PristinePropertyStatus { get; }

    /// <summary>
    /// Determined by server (only when remote determining has been done prior); may be
    /// None, NotVersioned, NotExisting, Modified, Normal.
    /// </summary>
    SvnStatus RemoteContentStatus { get; }

    /// <summary>
    /// Determined by server (only when remote determining has been done prior); may be
    /// None, NotVersioned, Modified, Normal.
    /// </summary>
    SvnStatus RemotePropertyStatus { get; }
    /// <summary>
    /// Lock known to the repository, as opposed to ISvnStatusInfo2.LocalLockInfo on the
    /// working-copy side.
    /// </summary>
    ISvnLockInfo RemoteLockInfo { get; }

    /// <summary>Author of the committed change in the repository; only with remote determining (see <see cref="ISvnStatusInfo.RemoteContentStatus"/>)</summary>
    string RemoteUpdateCommitAuthor { get; }

    /// <summary>
    /// Date when the change was committed to the repository; only with remote determining (see
    /// <see cref="ISvnStatusInfo.RemoteContentStatus"/>)
    /// </summary>
    DateTime RemoteUpdateCommitTime { get; }

    /// <summary>
    /// Revision of the committed change in the repository; only with remote determining (see
    /// <see cref="ISvnStatusInfo.RemoteContentStatus"/>)
    /// </summary>
    long RemoteUpdateRevision { get; }

    /// <summary>
    /// True: Is not part of this wc, but an external, nested wc (only when status was obtained remotely,
    /// the flag has no meaning otherwise because it is set by the repository).
    /// </summary>
    bool External { get; }

    /// <summary>TRUE if there are new changes for this file in the repository.</summary>
    bool RemoteUpdated { get; }

    /// <summary>TRUE if working URL is different from URL that was expected according to repos/wc_path.</summary>
    bool Switched { get; }

    /// <summary>Is always null with SharpSVN 1.7, please use the flag <see cref="ISvnStatusInfo2.LocalNodeStatus"/> <see cref="SvnStatus.Conflicted"/> instead!</summary>
    [Obsolete("This is always null with SharpSVN 1.7. Use .IsConflicted and ISvnProjectServices2.GetInfo to get that information.")]
    ISvnConflictData TreeConflict { get; }

    /// <summary>Specifies whether this is a file or directory</summary>
    SvnNodeKind NodeKind { get; }
  }
}
