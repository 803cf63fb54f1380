// Written for this build: the network object plug-in's own IBoxTreeVisitor (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeVisitor
    {
        void VisitAssign(IBoxTreeAssign ibta);
        void VisitBox(IBoxTreeBox ibtb);
        void VisitOperand(IBoxTreeOperand ibto);
    }
}
