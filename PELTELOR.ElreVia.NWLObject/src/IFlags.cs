// Written for this build: the network object plug-in's own IFlags (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IFlags
    {
        bool Ftrig { get; set; }
        bool Jump { get; set; }
        bool Negation { get; set; }
        bool Return { get; set; }
        bool Rtrig { get; set; }
        bool Set { get; set; }
    }
}
