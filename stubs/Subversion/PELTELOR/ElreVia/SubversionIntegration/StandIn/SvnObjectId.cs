// Stand-in of the host's Subversion integration plug-in (type SvnObjectId): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>An object of an open project (or, with an empty guid, the project itself).</summary>
    public class SvnObjectId : ISvnObjectId
    {
        public SvnObjectId(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public bool IsProject => ObjectGuid == Guid.Empty;

        public bool Equals(ISvnObjectId other) => other != null && other.ProjectHandle == ProjectHandle && other.ObjectGuid == ObjectGuid;

        public override bool Equals(object obj) => Equals(obj as ISvnObjectId);

        public override int GetHashCode() => ProjectHandle ^ ObjectGuid.GetHashCode();

        public override string ToString() => ProjectHandle + ":" + ObjectGuid.ToString("B");
    }
}
