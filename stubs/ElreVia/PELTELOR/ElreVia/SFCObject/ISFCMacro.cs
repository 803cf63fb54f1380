// Stand-in of the host (IDE core) type ISFCMacro: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>A macro of a chart: a named segment shown as one element.</summary>
    public interface ISFCMacro : ISFCElement
    {
        ISFCSegment GetSegment();
    }
}
