// Stand-in of the host's Subversion integration plug-in (type SvnRemoteServices): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>Operations on repository URLs without a working copy: log, folders, and the checks of URLs offered for a project.</summary>
    public class SvnRemoteServices : ISvnRemoteServices5
    {
        static NotSupportedException NotInStandIn() => new NotSupportedException("The stand-in Subversion integration has no such operation.");

        static string Author => Environment.UserName;

        /// <summary>The revisions that changed the URL (or something below it) in the range, newest first when the range runs down; at most nLimit (0: all).</summary>
        internal static IList<ISvnLogInfo> Log(Uri url, ISvnRevisionRange range, int nLimit, ProjectContext context)
        {
            string stPath;
            LocalRepository repository = LocalRepository.Open(url, out stPath);
            long nStart = range == null ? repository.Head : SvnProjectServices.Resolve(range.StartRevision, context, repository);
            long nEnd = range == null ? 0 : SvnProjectServices.Resolve(range.EndRevision, context, repository);
            string stPrefix = "/" + stPath;
            var result = new List<ISvnLogInfo>();
            long nStep = nStart <= nEnd ? 1 : -1;
            for (long n = nStart; nStep > 0 ? n <= nEnd : n >= nEnd; n += nStep)
            {
                if (n == 0)
                    continue;
                RepositoryLogEntry log = repository.ReadLog(n);
                var changes = log.ChangedPaths.Where(p => p.Key == stPrefix || p.Key.StartsWith(stPrefix + "/", StringComparison.Ordinal) || stPrefix.StartsWith(p.Key + "/", StringComparison.Ordinal)).ToList();
                if (changes.Count == 0)
                    continue;
                result.Add(new SvnLogInfo
                {
                    LogOrigin = url,
                    Author = log.Author,
                    LogMessage = log.Message,
                    Revision = n,
                    Time = log.Time,
                    ChangedPaths = changes.Select(c => (ISvnChangeItem)new SvnChangeItem { Path = c.Key, Action = c.Value }).ToArray(),
                });
                if (nLimit > 0 && result.Count >= nLimit)
                    break;
            }
            return result;
        }

        public IList<ISvnLogInfo> GetLog(Uri url, ISvnRevisionRange revisionRange, int nLimit, bool bStopOnCopy, ISvnReporter reporter)
            => Log(url, revisionRange, nLimit, null);

        public IList<ISvnLogInfo> GetLog(Uri url, ISvnRevisionRange revisionRange, int nLimit, bool bStopOnCopy, bool bRetrieveAllProperties, ISvnReporter reporter)
            => Log(url, revisionRange, nLimit, null);

        public IList<ISvnLogInfo> GetLog(Uri url, IEnumerable<ISvnRevisionRange> revisionRanges, int nLimit, bool bStopOnCopy, bool bRetrieveAllProperties, ISvnReporter reporter)
            => revisionRanges.SelectMany(r => Log(url, r, nLimit, null)).ToList();

        /// <summary>Makes the folder at the URL in a new revision.</summary>
        public void CreateRemoteDirectory(Uri url, string stCommitMessage, ISvnReporter reporter)
        {
            string stPath;
            LocalRepository repository = LocalRepository.Open(url, out stPath);
            repository.Commit(Author, stCommitMessage, new[] { stPath }, null);
        }

        public void Delete(Uri url, string logMessage, ISvnReporter reporter)
        {
            string stPath;
            LocalRepository repository = LocalRepository.Open(url, out stPath);
            if (!repository.IsDirectory(stPath, repository.Head) && !repository.IsFile(stPath, repository.Head))
                throw new SvnException(string.Format("URL '{0}' doesn't exist.", url));
            repository.Commit(Author, logMessage, null, new Dictionary<string, byte[]> { { stPath, null } });
        }

        public void Copy(Uri sourceUrl, Uri destinationUrl, string logMessage, ISvnReporter reporter)
        {
            string stFrom, stTo;
            LocalRepository repository = LocalRepository.Open(sourceUrl, out stFrom);
            LocalRepository.Open(destinationUrl, out stTo);
            repository.CopyFolder(stFrom, repository.Head, stTo, Author, logMessage);
        }

        /// <summary>A new project may go where nothing is yet.</summary>
        public void CheckUrlForNewProject(ISvnUrlAcceptFilterArgs args)
        {
            string stPath;
            LocalRepository repository;
            try
            {
                repository = LocalRepository.Open(args.Url, out stPath);
            }
            catch (SvnException e)
            {
                args.Deny(e.Message);
                return;
            }
            if (repository.IsDirectory(stPath, repository.Head) || repository.IsFile(stPath, repository.Head))
                args.Deny(string.Format("'{0}' exists already.", args.Url));
            else
                args.Accept();
        }

        public void CheckUrlForCopyDestination(ISvnUrlAcceptFilterArgs args) => CheckUrlForNewProject(args);

        /// <summary>An existing project is a folder of the repository at the revision.</summary>
        public void CheckUrlForExistingProject(ISvnUrlAcceptFilterArgs args)
        {
            string stPath;
            try
            {
                LocalRepository repository = LocalRepository.Open(args.Url, out stPath);
                long nRevision = SvnProjectServices.Resolve(args.Revision, null, repository);
                if (repository.IsDirectory(stPath, nRevision))
                    args.Accept();
                else
                    args.Deny(string.Format("'{0}' is no project in revision {1}.", args.Url, nRevision));
            }
            catch (SvnException e)
            {
                args.Deny(e.Message);
            }
        }

        /// <summary>Objects of another URL can be put below any object (or the project) as externals only if the URL holds objects.</summary>
        public Action<ISvnUrlAcceptFilterArgs> CheckUrlByParentFactory(ISvnObjectId parent) => CheckUrlForExistingProject;

        /// <summary>Refuses an URL whose objects the project holds already.</summary>
        public Action<ISvnUrlAcceptFilterArgs> CheckUrlByObjectUniqueness(int nProjectHandle)
        {
            return args =>
            {
                string stPath;
                LocalRepository repository = LocalRepository.Open(args.Url, out stPath);
                long nRevision = SvnProjectServices.Resolve(args.Revision, null, repository);
                Guid duplicate = WorkingCopy.ObjectsOf(repository.ReadTree(stPath, nRevision)).Keys
                    .FirstOrDefault(g => PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.ExistsObject(nProjectHandle, g));
                if (duplicate != Guid.Empty)
                    args.Deny(string.Format("The project holds the object {0} of '{1}' already.", duplicate, args.Url));
                else
                    args.Accept();
            };
        }

        /// <summary>Accepts an URL only if every checker accepts it; the first refusal stands.</summary>
        public Action<ISvnUrlAcceptFilterArgs> CheckUrlByAggregatedUrlCheckers(Action<ISvnUrlAcceptFilterArgs>[] urlCheckers)
        {
            return args =>
            {
                foreach (Action<ISvnUrlAcceptFilterArgs> checker in urlCheckers)
                {
                    checker(args);
                    if (!((ISvnUrlAcceptFilterResult)args).Accepted)
                        return;
                }
            };
        }
    

        #region Members no part calls (the stand-in has no such operation)

        global::PELTELOR.ElreVia.SubversionIntegration.ISvnRemotePSNode global::PELTELOR.ElreVia.SubversionIntegration.ISvnRemoteServices.CreateRemoteNode(global::System.Uri url, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision revision, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        global::PELTELOR.ElreVia.Core.Objects.IMetaObjectStub global::PELTELOR.ElreVia.SubversionIntegration.ISvnRemoteServices.GetObjectAtRevision(global::System.Guid objectRevisionContext, global::System.Uri url, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision revision, global::PELTELOR.ElreVia.SubversionIntegration.SvnObjectRevisionMode mode, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        global::System.Collections.Generic.IList<global::PELTELOR.ElreVia.SubversionIntegration.ISvnDirEntry> global::PELTELOR.ElreVia.SubversionIntegration.ISvnRemoteServices.List(global::System.Uri url, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision revision, global::PELTELOR.ElreVia.SubversionIntegration.SvnDepth depth, global::PELTELOR.ElreVia.SubversionIntegration.SvnDirEntryItems entryTypes, bool bRetrieveLocks, bool bSwallowNonExistingException, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnRemoteServices.SetRevisionPropertyValue(global::System.Uri url, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision revision, string stPropertyName, global::PELTELOR.ElreVia.SubversionIntegration.ISvnPropertyValue propertyValue, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnRemoteServices2.DeleteRevisionPropertyValue(global::System.Uri url, global::PELTELOR.ElreVia.SubversionIntegration.ISvnRevision revision, string stPropertyName, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnRemoteServices4.Rename(global::System.Uri url, string newName, string logMessage, global::PELTELOR.ElreVia.SubversionIntegration.ISvnReporter reporter) => throw NotInStandIn();

        #endregion
    }
}
