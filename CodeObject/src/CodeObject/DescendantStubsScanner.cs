// Missing vendor code (CodeObject), written for this build from its callers (213's parameter update); not the vendor's own library.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeObject
{
    /// <summary>Picks, out of stubs of one project, those that lie below a top object (at any depth).</summary>
    public class DescendantStubsScanner
    {
        private readonly IMetaObjectStub top;

        public DescendantStubsScanner(IMetaObjectStub top)
        {
            this.top = top ?? throw new ArgumentNullException(nameof(top));
        }

        /// <summary>The stubs, in their order, whose chain of parents reaches the top object (the top itself is not one).</summary>
        public IEnumerable<IMetaObjectStub> GetDescendantsOfTop(IEnumerable<IMetaObjectStub> stubs)
        {
            List<IMetaObjectStub> all = stubs.Where(s => s != null && s.ProjectHandle == top.ProjectHandle).ToList();
            var parentOf = new Dictionary<Guid, Guid>();
            foreach (IMetaObjectStub stub in all)
            {
                parentOf[stub.ObjectGuid] = stub.ParentObjectGuid;
            }

            foreach (IMetaObjectStub stub in all)
            {
                var seen = new HashSet<Guid>();
                for (Guid parent = stub.ParentObjectGuid; parent != Guid.Empty && seen.Add(parent); parent = parentOf.TryGetValue(parent, out Guid next) ? next : Stubber.ToStub(top.ProjectHandle, parent).ParentObjectGuid)
                {
                    if (parent == top.ObjectGuid)
                    {
                        yield return stub;
                        break;
                    }
                }
            }
        }
    }
}
