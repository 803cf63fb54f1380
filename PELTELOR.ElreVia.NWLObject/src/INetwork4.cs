// Written for this build: the network object plug-in's own INetwork4 (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface INetwork4 : INetwork3
    {
        void Accept(INWLItemVisitor visitor);
    }
}
