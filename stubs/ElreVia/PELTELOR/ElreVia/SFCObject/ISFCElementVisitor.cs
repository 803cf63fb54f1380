// Stand-in of the host (IDE core) type ISFCElementVisitor: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>Visitor over the elements of an SFC chart.</summary>
    public interface ISFCElementVisitor
    {
        void VisitSegment(ISFCSegment sfcsegment);

        void VisitTransition(ISFCTransition sfctrans);

        void VisitStep(ISFCStep sfcStep);

        void VisitBranch(ISFCBranch sfcbranch);

        void VisitJump(ISFCJump sfcjump);

        void VisitMacro(ISFCMacro sfcmacro);

        void VisitActionAssociation(ISFCActionAssociation sfcaa);
    }
}
