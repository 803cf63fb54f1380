// Written for this build: the network object plug-in's own IBoxTreeVisitor3 (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeVisitor3 : IBoxTreeVisitor2
    {
        void Visit(IBoxTreeTerminator ibtt);
        void Visit(IBoxTreeParallel ibtp);
    }
}
