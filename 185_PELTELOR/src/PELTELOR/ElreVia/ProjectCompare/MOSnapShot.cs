/*
 * Snapshot project source whose nodes are meta-object snapshot nodes; during construction the base
 * class calls CreateNode once for each object Guid in the source project.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    class MOSnapShot : SnapShotProjectSource<MOSnapShot, IMetaObjectStub>
    {
        public MOSnapShot(int sourceHandle, ProjectSourceFlags flags, params Guid[] attributes)
            : base(sourceHandle, flags, attributes)
        {
        }

        protected override SnapShotNode<MOSnapShot, IMetaObjectStub> CreateNode(Guid guid)
        {
            return new MetaObjectSnapShotNode(this, guid);
        }
    }
}
