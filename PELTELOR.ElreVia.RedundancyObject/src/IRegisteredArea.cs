// Written for this build: IRegisteredArea, an interface of the redundancy plug-ins (not shipped), with the members its callers use.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>An area registered for synchronization: an object of an application, or some of its variables.</summary>
    public interface IRegisteredArea
    {
        long Id { get; }

        Guid AppGuid { get; }

        AreaType Type { get; }

        Guid ObjectGuid { get; }

        List<IAreaVariable> Variables { get; }

        bool RegisterGVL { get; }
    }
}
