// Stand-in of the host (IDE core) type ISFCBranch: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>A branch of a chart: its segments side by side.</summary>
    public interface ISFCBranch : ISFCElement
    {
        int SegmentCount { get; }

        ISFCSegment GetSegment(int nIndex);
    }
}
