// Written for this build: part of 001's own code that was not shipped (the other half of the visu helper VH).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    public static partial class VH
    {
        /// <summary>The stubs of the children of the object, in their order.</summary>
        internal static IEnumerable<IMetaObjectStub> EnumChildren(IMetaObjectStub mos)
        {
            foreach (System.Guid gdChild in mos.SubObjectGuids)
                yield return APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, gdChild);
        }
    }
}
