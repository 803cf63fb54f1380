// Written for this build: the script object "svn" of the script driver (part 234), which its driver creates but that was not shipped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.SubversionIntegration;
using PELTELOR.ElreVia.SubversionIntegration.ScriptDriver;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.ScriptDriverSvn
{
    /// <summary>
    /// The script object "svn": checkout, log, offline mode, the default modes and credentials; and the selection
    /// context of the running script, through which every operation of the driver lets the integration's selection
    /// hooks check (and change) the objects it acts on - a change is told to the script by working_set_modified.
    /// </summary>
    internal sealed class Svn : ISubversion7, ISubversion6, ISubversion5, ISubversion4, ISubversion3, ISubversion2, ISubversion
    {
        static Svn s_current;

        readonly IScriptExecutor _executor;

        internal Svn(IScriptExecutor executor)
        {
            _executor = executor;
            s_current = this;
        }

        /// <summary>The svn object of the script that runs (the last one made); a plain one when no driver was loaded.</summary>
        internal static Svn CurrentContext => s_current ?? (s_current = new Svn(null));

        #region Selection validation

        internal ICollection<ISvnObjectId> ValidateObjects(SvnSelectionVerificationAction action, IEnumerable<ISvnObjectId> ids)
        {
            ISvnSelectionVerificationUrlAndRevisionData data = null;
            return ValidateObjects(action, ids, ref data);
        }

        internal ICollection<ISvnObjectId> ValidateObjects(SvnSelectionVerificationAction action, IEnumerable<ISvnObjectId> ids, ref ISvnSelectionVerificationUrlAndRevisionData urlsAndRevisions)
        {
            List<ISvnObjectId> original = ids.ToList();
            ICollection<ISvnObjectId> final, added, removed;
            ISvnSelectionVerificationArgs args;
            Common.ProjectServices.VerifySelection(action, original, new ISvnObjectId[0], new ISvnObjectId[0], ref urlsAndRevisions, out final, out added, out removed, out args);
            Report(action, original, final, added, removed);
            return final;
        }

        internal ICollection<ISvnObjectId> ValidateObjectsForUpdate(ICollection<ISvnObjectId> ids, ref ISvnRevision revision, bool recursive, bool omitExternals)
        {
            ICollection<ISvnObjectId> added, removed;
            ICollection<ISvnObjectId> final = Common.ProjectServices.VerifySelectionForUpdateReported(ids, ref revision, recursive, omitExternals, out added, out removed, Common.Reporter);
            Report(SvnSelectionVerificationAction.Update, ids, final, added, removed);
            return final;
        }

        void Report(SvnSelectionVerificationAction action, IEnumerable<ISvnObjectId> original, ICollection<ISvnObjectId> final, ICollection<ISvnObjectId> added, ICollection<ISvnObjectId> removed)
        {
            bool bChanged = (added != null && added.Count > 0) || (removed != null && removed.Count > 0);
            if (bChanged)
                working_set_modified?.Invoke(new SelectionModificationArgs(action, original, final, added, removed));
        }

        #endregion

        #region Checkout

        public IExtendedObject<IScriptProject> checkout(string url, string project_path, string project_name, bool as_primary_project = true, bool omit_externals = false)
            => Checkout(new Uri(url), Common.HeadRevision, project_path, project_name, as_primary_project, omit_externals, null);

        public IExtendedObject<IScriptProject> checkout(Uri url, string project_path, string project_name, bool as_primary_project = true, bool omit_externals = false)
            => Checkout(url, Common.HeadRevision, project_path, project_name, as_primary_project, omit_externals, null);

        public IExtendedObject<IScriptProject> checkout(string url, string project_path, string project_name, long revision, bool as_primary_project = true, bool omit_externals = false)
            => Checkout(new Uri(url), Common.ToSvnRevision(revision), project_path, project_name, as_primary_project, omit_externals, null);

        public IExtendedObject<IScriptProject> checkout(Uri url, string project_path, string project_name, long revision, bool as_primary_project = true, bool omit_externals = false)
            => Checkout(url, Common.ToSvnRevision(revision), project_path, project_name, as_primary_project, omit_externals, null);

        public IExtendedObject<IScriptProject> checkout(string url, string project_path, string project_name, DateTime revision, bool as_primary_project = true, bool omit_externals = false)
            => Checkout(new Uri(url), Common.ConvertRevision(revision), project_path, project_name, as_primary_project, omit_externals, null);

        public IExtendedObject<IScriptProject> checkout(Uri url, string project_path, string project_name, DateTime revision, bool as_primary_project = true, bool omit_externals = false)
            => Checkout(url, Common.ConvertRevision(revision), project_path, project_name, as_primary_project, omit_externals, null);

        public IExtendedObject<IScriptProject> checkout(string url, string project_path, string project_name, bool as_primary_project, bool omit_externals, bool as_library)
            => Checkout(new Uri(url), Common.HeadRevision, project_path, project_name, as_primary_project, omit_externals, as_library);

        public IExtendedObject<IScriptProject> checkout(Uri url, string project_path, string project_name, bool as_primary_project, bool omit_externals, bool as_library)
            => Checkout(url, Common.HeadRevision, project_path, project_name, as_primary_project, omit_externals, as_library);

        public IExtendedObject<IScriptProject> checkout(string url, string project_path, string project_name, long revision, bool as_primary_project, bool omit_externals, bool as_library)
            => Checkout(new Uri(url), Common.ToSvnRevision(revision), project_path, project_name, as_primary_project, omit_externals, as_library);

        public IExtendedObject<IScriptProject> checkout(Uri url, string project_path, string project_name, long revision, bool as_primary_project, bool omit_externals, bool as_library)
            => Checkout(url, Common.ToSvnRevision(revision), project_path, project_name, as_primary_project, omit_externals, as_library);

        public IExtendedObject<IScriptProject> checkout(string url, string project_path, string project_name, DateTime revision, bool as_primary_project, bool omit_externals, bool as_library)
            => Checkout(new Uri(url), Common.ConvertRevision(revision), project_path, project_name, as_primary_project, omit_externals, as_library);

        public IExtendedObject<IScriptProject> checkout(Uri url, string project_path, string project_name, DateTime revision, bool as_primary_project, bool omit_externals, bool as_library)
            => Checkout(url, Common.ConvertRevision(revision), project_path, project_name, as_primary_project, omit_externals, as_library);

        /// <summary>Checks the project out into the folder and opens it; as_library null lets the integration decide.</summary>
        static IExtendedObject<IScriptProject> Checkout(Uri url, ISvnRevision revision, string stPath, string stName, bool bPrimary, bool bOmitExternals, bool? asLibrary)
        {
            SvnCheckoutFlags flags = Common.ProjectServices.DefaultCheckoutFlags;
            if (bOmitExternals)
                flags |= SvnCheckoutFlags.OmitExternals;
            if (asLibrary.HasValue)
                flags |= asLibrary.Value ? SvnCheckoutFlags.UpdateAsLibrary : SvnCheckoutFlags.UpdateAsProject;
            Guid[] attributes = bPrimary ? new[] { ProjectAttributes.Primary } : new Guid[0];
            int nHandle = Common.ProjectServices.CheckoutProject(url, revision, stPath, stName, flags, VersionUpdateFlags.None, Common.Reporter, attributes);
            return APEnvironment.ScriptDriverProjects.CreateScriptProject(nHandle);
        }

        #endregion

        #region Offline mode

        public bool offline_mode => Common.CommonServices.OfflineMode;

        /// <summary>Going online may revalidate the locks of every open versioned project.</summary>
        public void set_offline_mode(bool mode, bool revalidate_locks = true)
        {
            Common.CommonServices.SetOfflineMode(mode);
            if (!mode && revalidate_locks)
            {
                foreach (IProject project in APEnvironment.Engine.Projects.Projects)
                {
                    if (Common.ProjectServices.GetWcRootDir(project.Handle) != null)
                        Common.ProjectServices.RevalidateLocks(project.Handle, Common.Reporter);
                }
            }
        }

        #endregion

        #region Log

        /// <summary>The log of a repository address (a text or an Uri) or of a script object of a working copy.</summary>
        public IList<ILogInfo> get_log(object remote_uri, object revisions = null, int limit = 0, bool stop_on_copy = true, bool retrieve_all_properties = false)
        {
            if (remote_uri == null)
                throw new ArgumentNullException("remote_uri");
            ISvnRevisionRange range = Common.ParseRevisionRange(revisions)
                ?? Common.CommonServices.CreateRevisionRange(Common.S_ZERO_REVISION.Value, Common.S_HEAD_REVISION.Value);
            IList<ISvnLogInfo> log;
            Uri url = remote_uri as Uri;
            if (url == null && remote_uri is string)
            {
                if (!Uri.TryCreate((string)remote_uri, UriKind.Absolute, out url))
                    throw new ArgumentException(string.Format(Resources.InvalidRemoteUri, remote_uri));
            }
            if (url != null)
            {
                var remote = Common.RemoteServices as ISvnRemoteServices2;
                if (remote == null)
                    throw new NotSupportedException(Resources.ISvnRemoteServices2NeededForThisOperation);
                log = remote.GetLog(url, range, limit, stop_on_copy, retrieve_all_properties, Common.Reporter);
            }
            else
            {
                log = Common.ProjectServices.GetLog(Common.GetObjectId(remote_uri), range, limit, stop_on_copy, retrieve_all_properties, Common.Reporter);
            }
            return APEnvironment.ScriptEngine.CreatePythonTuple(log.Select(l => (object)new LogInfo(l))).Cast<ILogInfo>().ToList();
        }

        #endregion

        #region Events

        public event Action<IUsernamePasswordAuthenticationRequest> auth_username_password;

        public event Action<IUserNameAuthenticationRequest> auth_username;

        public event Action<IPasswordAuthenticationRequest> auth_password;

        public event Action<IClientCertificateRequest> auth_certificate;

        public event Action<IServerTrustRequest> auth_servertrust;

        public event Action<ISshTrustRequest> auth_sshtrust;

        public event Action<ISelectionModificationArgs> working_set_modified;

        public event Action<ISelectionModificationConflictArgs> working_set_modification_conflict;

        #endregion

        #region Defaults and credentials

        public SvnConflictResolutionMode default_conflict_resolution_mode
        {
            get { return APEnvironment.SvnIntegrationOrNull.DefaultConflictResolutionMode; }
            set { APEnvironment.SvnIntegrationOrNull.DefaultConflictResolutionMode = value; }
        }

        public SvnConflictUseMarkerMode default_conflict_resolution_use_markers
        {
            get { return APEnvironment.SvnIntegrationOrNull.DefaultConflictResolutionUseMarkers; }
            set { APEnvironment.SvnIntegrationOrNull.DefaultConflictResolutionUseMarkers = value; }
        }

        public SvnAutoLockingMode default_auto_locking_mode
        {
            get { return APEnvironment.SvnIntegrationOrNull.DefaultAutoLockingMode; }
            set { APEnvironment.SvnIntegrationOrNull.DefaultAutoLockingMode = value; }
        }

        public void force_credentials(string username = null, string password = null)
        {
            APEnvironment.SvnIntegrationOrNull.ForceCredentials(username, password);
        }

        #endregion
    }
}
