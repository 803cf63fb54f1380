// Written for this build: INonRedundantArea, an interface of the redundancy plug-ins (not shipped), with the members its callers use.
using System;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>An object (POU or GVL) whose data is not synchronized between the redundant controllers.</summary>
    public interface INonRedundantArea
    {
        long Id { get; }

        Guid ObjectGuid { get; }

        string Name { get; }

        ObjectType ObjectType { get; }

        bool FromDevDesc { get; set; }
    }
}
