// Stand-in of the host (IDE core) type ISFCJump: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>A jump to a step of a chart.</summary>
    public interface ISFCJump : ISFCElement
    {
    }
}
