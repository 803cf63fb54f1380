// Written for this build: part of 001's own code that was not shipped (the other half of the library helper LibH).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    static partial class LibH
    {
        /// <summary>The stubs of the objects of the project with those guids, in their order.</summary>
        public static IEnumerable<IMetaObjectStub> EnumFromGuids(int nProjHandle, IEnumerable<Guid> guids)
        {
            foreach (Guid gd in guids)
                yield return APEnvironment.ObjectMgr.GetMetaObjectStub(nProjHandle, gd);
        }
    }
}
