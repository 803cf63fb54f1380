// Stand-in of the host's Subversion integration plug-in (type SvnIntegration): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>
    /// The entry point of the integration (a system instance): its services, the default modes of newly loaded
    /// projects, and the command-parameter form of revisions.
    /// </summary>
    [TypeGuid("{8F3C2A61-5B7D-4E19-A0C4-2D6E9B1F7A35}")]
    [SystemInterface("PELTELOR.ElreVia.SubversionIntegration.ISvnIntegration")]
    public class SvnIntegration : ISvnIntegration9, ISvnIntegrationCommandHelper2
    {
        // The settings are the process's (one plug-in a process): every instance sees the same.
        public SvnIntegration()
        {
            Common = new SvnCommonServices();
            Projects = new SvnProjectServices(this);
            Remote = new SvnRemoteServices();
        }

        internal SvnCommonServices Common { get; }

        internal SvnProjectServices Projects { get; }

        internal SvnRemoteServices Remote { get; }

        public ISvnCommonServices CommonServices => Common;

        public ISvnEventServices EventServices { get; } = new SvnEventServices();

        public ISvnProjectServices ProjectServices => Projects;

        public ISvnRemoteServices RemoteServices => Remote;

        public ISvnUIServices UIServices { get; } = new SvnUIServices();

        public ISvnStatusCache StatusCache { get; } = new SvnStatusCache();

        /// <summary>Reports each versioned open project whose working copy names objects its base copies lack.</summary>
        public void CheckConsistency(ISvnCheckReporter reporter)
        {
            foreach (PELTELOR.ElreVia.Core.IProject project in PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.Projects)
            {
                ProjectContext context = SvnProjectServices.TryContext(project.Handle);
                if (context == null)
                    continue;
                foreach (WorkingCopyEntry entry in context.WorkingCopy.Entries.Values)
                {
                    if (!entry.ScheduledForAddition && context.WorkingCopy.ReadPristine(entry.ObjectGuid) == null)
                        reporter.ReportError(project.Handle, "The base copy of an object is missing.", entry.ObjectGuid);
                }
                reporter.ReportInfo(project.Handle, "Consistency checked.");
            }
        }

        public ISvnRemoteSession CreateRemoteSession(Uri url, ISvnReporter reporter)
        {
            throw new NotSupportedException("The stand-in Subversion integration has no remote sessions.");
        }

        public ISvnRemoteSession3 GetCachedRemoteSession(Uri url) => null;

        /// <summary>A file:// repository needs no connection.</summary>
        public bool IsConnectionlessRepository(Uri url) => url != null && url.IsAbsoluteUri && url.IsFile;

        public void ClearRemoteCaches(object sender, EventArgs args)
        {
        }

        public bool AutoCheckConsistency { get { return s_AutoCheckConsistency; } set { s_AutoCheckConsistency = value; } }

        static bool s_AutoCheckConsistency = false;

        public SvnConflictResolutionMode DefaultConflictResolutionMode { get { return s_DefaultConflictResolutionMode; } set { s_DefaultConflictResolutionMode = value; } }

        static SvnConflictResolutionMode s_DefaultConflictResolutionMode = SvnConflictResolutionMode.Manual;

        public SvnConflictUseMarkerMode DefaultConflictResolutionUseMarkers { get { return s_DefaultConflictResolutionUseMarkers; } set { s_DefaultConflictResolutionUseMarkers = value; } }

        static SvnConflictUseMarkerMode s_DefaultConflictResolutionUseMarkers = SvnConflictUseMarkerMode.UseMarkers;

        public SvnAutoLockingMode DefaultAutoLockingMode { get { return s_DefaultAutoLockingMode; } set { s_DefaultAutoLockingMode = value; } }

        static SvnAutoLockingMode s_DefaultAutoLockingMode = SvnAutoLockingMode.Never;

        public bool? AutoLockFailureQueryUser { get; set; }

        public SvnAutoLockFailureReaction? AutoLockFailureReaction { get; set; }

        /// <summary>The local repositories ask for no credentials: nothing to force.</summary>
        public void ForceCredentials(string userName = null, string password = null)
        {
        }

        public SvnVersionInfoMode DefaultSvnVersionInfoMode { get { return s_DefaultSvnVersionInfoMode; } set { s_DefaultSvnVersionInfoMode = value; } }

        static SvnVersionInfoMode s_DefaultSvnVersionInfoMode = SvnVersionInfoMode.None;

        public string ToCommandParameterRepresentation(ISvnRevision revision) => new SvnRevision(revision.RevisionType, revision.Revision, revision.Time).DisplayString;

        public string ToCommandParameterRepresentation(ISvnObjectId objectId) => objectId.ProjectHandle + ":" + objectId.ObjectGuid.ToString("B");

        public ISvnRevision RevisionFromCommandParameterRepresentation(string stRepresentation) => SvnRevision.Parse(stRepresentation);
    }
}
