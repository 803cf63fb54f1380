// Written for this build: the network object plug-in's own IImplicitVariable (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IImplicitVariable
    {
        string Name { get; }
        string Type { get; }

        IAttribute[] Attributes { get; }
    }
}
