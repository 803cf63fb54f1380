// Stand-in of the host (IDE core) type ISFCBranch: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>A branch of a chart: its segments side by side.</summary>
    public interface ISFCBranch : ISFCElement
    {
        /// <summary>True for a parallel branch, false for an alternative one.</summary>
        bool Parallel { get; }

        int SegmentCount { get; }

        ISFCSegment GetSegment(int nIndex);
    }
}
