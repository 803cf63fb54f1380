// Stand-in of the host's Subversion integration plug-in (type SvnStatusCache): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Linq;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>The status of an object as the tree decorations show it; the stand-in takes it afresh on each question (it caches nothing).</summary>
    public class SvnStatusCache : ISvnStatusCache
    {
        public void EnableForProject(int nProjectHandle)
        {
        }

        public bool IsEnabledForProject(int nProjectHandle) => SvnProjectServices.TryContext(nProjectHandle) != null;

        public ISvnCachedStatus GetStatus(int nProjectHandle, Guid objectGuid) => GetStatus(new SvnObjectId(nProjectHandle, objectGuid));

        public ISvnCachedStatus GetStatus(ISvnObjectId id)
        {
            ProjectContext context = SvnProjectServices.TryContext(id.ProjectHandle);
            if (context == null)
                return new SvnCachedStatus { FileStatus = SvnStatus.None, DirectoryStatus = SvnStatus.None };
            var states = SvnProjectServices.States(context);
            SvnProjectServices.ObjectState state = states.FirstOrDefault(s => s.Guid == id.ObjectGuid);
            SvnStatus status = id.ObjectGuid == Guid.Empty ? SvnStatus.Normal : (state?.Status ?? SvnStatus.None);
            SvnCachedStatusFlags flags = SvnCachedStatusFlags.None;
            WorkingCopyEntry entry = state?.Entry;
            if (entry != null)
            {
                if (entry.Locked)
                    flags |= SvnCachedStatusFlags.Locked;
                if (entry.ChangeList != null)
                    flags |= SvnCachedStatusFlags.ChangeList;
                if (entry.ChangeList == "ignore-on-commit")
                    flags |= SvnCachedStatusFlags.IgnoreOnCommit;
            }
            if (states.Any(s => !s.Exists && s.Pristine != null && ObjectData.Read(s.Pristine).ParentGuid == id.ObjectGuid))
                flags |= SvnCachedStatusFlags.HasDeletedChildren;
            return new SvnCachedStatus { FileStatus = status, DirectoryStatus = status, Flags = flags };
        }
    }
}
