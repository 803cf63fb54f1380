/*
 * Declares lookups of commissioning objects by application, optionally narrowed to a task, a
 * single lookup by object Guid, and the Guids of known tasks.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Commission
{
    internal interface ICommissioningObjectManager
    {
        IEnumerable<Guid> Tasks { get; }

        IEnumerable<ICommissioningObject> GetCommissioningObjects(Guid taskGuid, Guid appGuid);

        IEnumerable<ICommissioningObject> GetCommissioningObjects(Guid appGuid);

        ICommissioningObject GetCommissioningObject(Guid objectGuid, Guid appGuid);
    }
}
