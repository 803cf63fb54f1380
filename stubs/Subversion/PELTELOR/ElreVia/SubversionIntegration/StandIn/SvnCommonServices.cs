// Stand-in of the host's Subversion integration plug-in (type SvnCommonServices): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>Revisions, object ids and their nodes, children (with the deleted ones), and the offline mode.</summary>
    public class SvnCommonServices : ISvnCommonServices3
    {
        static NotSupportedException NotInStandIn() => new NotSupportedException("The stand-in Subversion integration has no such operation.");

        public ISvnRevision CreateRevision(SvnRevisionType type) => new SvnRevision(type);

        public ISvnRevision CreateRevision(long nRevision)
        {
            if (nRevision < 0)
                throw new ArgumentOutOfRangeException("nRevision", "A revision number is not negative.");
            return new SvnRevision(SvnRevisionType.Number, nRevision);
        }

        public ISvnRevision CreateRevision(DateTime time) => new SvnRevision(SvnRevisionType.Time, -1, time.ToUniversalTime());

        public ISvnRevisionRange CreateRevisionRange(ISvnRevision startRevision, ISvnRevision endRevision) => new SvnRevisionRange(startRevision, endRevision);

        public ISvnObjectId CreateObjectId(int nProjectHandle, Guid objectGuid = default(Guid)) => new SvnObjectId(nProjectHandle, objectGuid);

        public ISvnObjectId CreateObjectId(IPSNode node) => new SvnObjectId(node.ProjectHandle, node.ObjectGuid);

        /// <summary>The id with its node: the project's node, or the node of an object deleted in the working copy (read from its base copy).</summary>
        public ISvnObjectInfo GetObjectInfo(ISvnObjectId id)
        {
            return new SvnObjectInfo(id, Node(id.ProjectHandle, id.ObjectGuid));
        }

        IPSNode Node(int nProjectHandle, Guid objectGuid)
        {
            if (objectGuid == Guid.Empty)
                return null;
            IPSNode node = SystemInstances.ObjectMgr.GetProjectStructure(nProjectHandle).FindNode(objectGuid, true);
            if (node != null)
                return node;
            ProjectContext context = SvnProjectServices.TryContext(nProjectHandle);
            byte[] pristine = context?.WorkingCopy.ReadPristine(objectGuid);
            return pristine == null ? null : new SvnDeletedPSNode(nProjectHandle, objectGuid, ObjectData.Read(pristine), parent => Node(nProjectHandle, parent));
        }

        public ISvnPropertyValue CreatePropertyValue(string stValue) => new SvnPropertyValue(stValue == null ? null : System.Text.Encoding.UTF8.GetBytes(stValue));

        public ISvnPropertyValue CreatePropertyValue(byte[] value) => new SvnPropertyValue(value);

        /// <summary>The local repositories ask for no credentials: none are kept.</summary>
        public bool IsAuthenticationDataExisting => false;

        public void ClearAuthenticationData()
        {
        }

        public void ClearAuthenticationData(AuthenticationDataCacheLocations locations)
        {
        }

        public AuthenticationDataCacheLocations ExistingAuthenticationDataLocations => AuthenticationDataCacheLocations.None;

        /// <summary>One entry per object: the first status of each object id is kept.</summary>
        public IList<ISvnStatusInfo> ConsolidateStatusInfos(IEnumerable<ISvnStatusInfo> infos)
        {
            var seen = new HashSet<ISvnObjectId>();
            return infos.Where(i => seen.Add(i.ObjectInfo.ObjectId)).ToList();
        }

        public bool OfflineMode { get; private set; }

        public void SetOfflineMode(bool bOffline)
        {
            OfflineMode = bOffline;
        }

        public IList<ISvnObjectInfo> GetSiblings(ISvnObjectId id)
        {
            IPSNode node = Node(id.ProjectHandle, id.ObjectGuid);
            Guid parent = node?.ParentNode?.ObjectGuid ?? Guid.Empty;
            return GetChildren(new SvnObjectId(id.ProjectHandle, parent)).Where(i => !i.ObjectId.Equals(id)).ToList();
        }

        /// <summary>The objects directly below the object (or the project), live ones first, then those deleted in the working copy.</summary>
        public IList<ISvnObjectInfo> GetChildren(ISvnObjectId parentId)
        {
            var result = new List<ISvnObjectInfo>();
            IPSNode[] nodes = parentId.ObjectGuid == Guid.Empty
                ? SystemInstances.ObjectMgr.GetProjectStructure(parentId.ProjectHandle).GetNodes()
                : (SystemInstances.ObjectMgr.GetProjectStructure(parentId.ProjectHandle).FindNode(parentId.ObjectGuid, true)?.GetNodes() ?? new IPSNode[0]);
            foreach (IPSNode node in nodes)
                result.Add(new SvnObjectInfo(new SvnObjectId(parentId.ProjectHandle, node.ObjectGuid), node));
            ProjectContext context = SvnProjectServices.TryContext(parentId.ProjectHandle);
            if (context != null)
            {
                foreach (WorkingCopyEntry entry in context.WorkingCopy.Entries.Values.Where(e => !context.Exists(e.ObjectGuid)))
                {
                    byte[] pristine = context.WorkingCopy.ReadPristine(entry.ObjectGuid);
                    if (pristine == null || ObjectData.Read(pristine).ParentGuid != parentId.ObjectGuid)
                        continue;
                    var id = new SvnObjectId(parentId.ProjectHandle, entry.ObjectGuid);
                    result.Add(new SvnObjectInfo(id, Node(id.ProjectHandle, id.ObjectGuid)));
                }
            }
            return result;
        }

        /// <summary>The URL one level up (a data file's URL gives its object's folder).</summary>
        public Uri GetParentUrl(Uri url)
        {
            string st = url.GetLeftPart(UriPartial.Path).TrimEnd('/');
            return new Uri(st.Substring(0, st.LastIndexOf('/') + 1));
        }

        public void CleanObjectAtRevisionContext(Guid objectRevisionContext)
        {
        }

        public SvnItemType GetObjectIdType(ISvnObjectId id) => id.ObjectGuid == Guid.Empty ? SvnItemType.Project : SvnItemType.Object;

        public SvnItemType GetItemType(ISvnObjectId id) => GetObjectIdType(id);

        public Guid? GetObjectGuid(ISvnObjectId id, bool bResolve = false) => id.ObjectGuid == Guid.Empty ? (Guid?)null : id.ObjectGuid;

        public IPSNode GetPsNode(ISvnObjectId id, bool bResolve = false) => Node(id.ProjectHandle, id.ObjectGuid);

        public ISvnObjectId GetParent(ISvnObjectId id)
        {
            if (id.ObjectGuid == Guid.Empty)
                return null;
            IPSNode node = Node(id.ProjectHandle, id.ObjectGuid);
            return new SvnObjectId(id.ProjectHandle, node?.ParentNode?.ObjectGuid ?? Guid.Empty);
        }

        public bool IsLocal(ISvnObjectId id) => SvnProjectServices.TryContext(id.ProjectHandle) != null;

        public SvnObjectIdAnchorType GetAnchorType(ISvnObjectId id) => id.ObjectGuid == Guid.Empty ? SvnObjectIdAnchorType.Project : SvnObjectIdAnchorType.Object;

        public SvnObjectIdAnchorType GetAnchorTypes(ISvnObjectId id) => GetAnchorType(id);

        public string GetObjectPath(ISvnObjectId id, bool bResolve = false) => id.ObjectGuid == Guid.Empty ? "" : id.ObjectGuid + "/svnobj";

        public IEnumerable<string> GetOnDiskPathes(ISvnObjectId id, bool bResolve = false)
        {
            ProjectContext context = SvnProjectServices.Context(id.ProjectHandle);
            return new[] { id.ObjectGuid == Guid.Empty ? context.WorkingCopy.Root : context.WorkingCopy.WorkingFile(id.ObjectGuid) };
        }

        public ISvnObjectId CreateObjectId(int nProjectHandle, string stRelPath, SvnItemType type)
        {
            if (string.IsNullOrEmpty(stRelPath))
                return new SvnObjectId(nProjectHandle, Guid.Empty);
            return new SvnObjectId(nProjectHandle, Guid.Parse(stRelPath.Split('/')[0]));
        }

        public IList<ISvnStatusInfo3> ConsolidateStatusInfos<TStatusInfo>(IEnumerable<TStatusInfo> infos, bool bKeepOriginalInfos = false) where TStatusInfo : ISvnStatusInfo
        {
            return ConsolidateStatusInfos(infos.Cast<ISvnStatusInfo>()).OfType<ISvnStatusInfo3>().ToList();
        }

        public ISvnObjectId CreateSynthesized(ISvnObjectId id) => id;

        public ISvnUrlTarget CreateSvnTarget(Uri urlWithoutPeg, ISvnRevision revision = null) => new SvnUrlTarget(urlWithoutPeg, revision ?? new SvnRevision(SvnRevisionType.Head));

        public ISvnUrlTarget ParseUrlWithPegRevision(Uri urlWithPeg) => ParseUrlWithPegRevision(urlWithPeg.OriginalString);

        /// <summary>An URL with an optional "@revision" at its end.</summary>
        public ISvnUrlTarget ParseUrlWithPegRevision(string stUrlWithPeg)
        {
            int nAt = stUrlWithPeg.LastIndexOf('@');
            if (nAt < 0 || nAt < stUrlWithPeg.LastIndexOf('/'))
                return new SvnUrlTarget(new Uri(stUrlWithPeg), new SvnRevision(SvnRevisionType.Head));
            return new SvnUrlTarget(new Uri(stUrlWithPeg.Substring(0, nAt)), SvnRevision.Parse(stUrlWithPeg.Substring(nAt + 1)));
        }
    }
}
