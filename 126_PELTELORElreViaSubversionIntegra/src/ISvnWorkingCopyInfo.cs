using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>
    /// Working copy information (basic and overall equal with Subversion.Interop.dll that is not used in 1.7 anymore)
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    [Obsolete("This interface is deprecated since SharpSVN 1.7, use SvnStatusInfo2 and GetInfo() instead.")]
    public interface ISvnWorkingCopyInfo
    {
        /// <summary>Last update (?) revision from server</summary>
        long Revision { get; }

        /// <summary>
        /// Schedule has no SVN 1.7 equivalent; the node status on ISvnStatusInfo2 takes its place.
        /// </summary>
        [Obsolete("Obsoleded by SVN 1.7. Use ISvnStatusInfo2.LocalNodeStatus.")]
        SvnSchedule Schedule { get; }

        /// <summary>Id unique to repository</summary>
        string RepositoryId { get; }

        /// <summary>Repository URL (wcloc->repo_root_url)</summary>
        Uri RepositoryUrl { get; }

        /// <summary>URL for setting of revision with server</summary>
        Uri Url { get; }

        /// <summary>Date and time of file change</summary>
        DateTime ContentChangeTime { get; }

        /// <summary>Checksum</summary>
        string Checksum { get; }

        /// <summary>ommitted size; can be ignored</summary>
        long WorkingCopySize { get; }

        /// <summary>Author of the current revision number</summary>
        string LastChangeAuthor { get; }

        /// <summary>Revision number of last change (before last update)</summary>
        long LastChangeRevision { get; }

        /// <summary>Date and time of last change (before last update)</summary>
        DateTime LastChangeTime { get; }

        /// <summary>Checks properties or better if there is something to discover for CONFLICTED_PROPS</summary>
        bool HasProperties { get; }

        /// <summary>Checks properties or better if there is something to discover for PROP_MODE_LOCAL_CHANGED</summary>
        bool HasPropertyChanges { get; }
        /// <summary>
        /// State flags of the working-copy entry. Like the rest of this interface, they are
        /// replaced by ISvnStatusInfo2 and GetInfo.
        /// </summary>
        bool Absent { get; }
        bool Copied { get; }
        bool Deleted { get; }
        bool Incomplete { get; }
        bool KeepLocal { get; }

        /// <summary>Lock owner of the WC. This information is only available for WCs that contain locks.</summary>
        string LockOwner { get; }
        
        /// <summary>Lock comment of the WC. This information is only available for WCs that contain locks.</summary>
        string LockComment { get; }

        /// <summary>Lock token of the WC. This information is only available for WCs that contain locks.</summary>
        string LockToken { get; }

        /// <summary>Lock date and time of the WC. This information is only available for WCs that contain locks.</summary>
        DateTime LockTime { get; }

        /// <summary>Path to the new item</summary>
        string FileExternalPath { get; }

        /// <summary>Revision of the new item (corresponds to operational revision in Subversion 1.7)</summary>
        ISvnRevision FileExternalRevision { get; }

        /// <summary>Always has the same value as External_Operational_Revion</summary>
        ISvnRevision FileExternalOperationalRevision { get; }

        /// <summary>URL of copy source, with pegrev. Special case: For local-only files, NULL if not a copy.</summary>
        Uri CopiedFromUrl { get; }

        /// <summary>Revision of copy source. Special case: For local-only files, SVN_INVALID_REVNUM if not a copy.</summary>
        long CopiedFromRevision { get; }

        string Changelist { get; }

        /// <summary>Path of conflict working file or NULL if there is none</summary>
        string ConflictWorkFile { get; }

        /// <summary>Path of conflict new file or NULL if there is none</summary>
        string ConflictNewFile { get; }

        /// <summary>Path of conflict old file or NULL if there is none</summary>
        string ConflictOldFile { get; }

        string PropertyRejectFile { get; }
    }
}
