// Written for this build: the network object plug-in's own IBoxTreeVisitor2 (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeVisitor2 : IBoxTreeVisitor
    {
        void VisitDemux(IBoxTreeDemux ibtdm);
        void VisitMux(IBoxTreeMux ibtm);
    }
}
