// Stand-in of the host (IDE core) type ISFCElement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>An element of an SFC chart (step, transition, branch, jump, macro, segment).</summary>
    public interface ISFCElement
    {
        /// <summary>Calls the visitor's method for this kind of element.</summary>
        void Accept(ISFCElementVisitor visitor);
    }
}
