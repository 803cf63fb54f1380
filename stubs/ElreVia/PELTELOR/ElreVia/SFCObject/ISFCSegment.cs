// Stand-in of the host (IDE core) type ISFCSegment: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>A sequence of chart elements.</summary>
    public interface ISFCSegment : ISFCElement
    {
        int ElementCount { get; }

        ISFCElement GetElement(int nIndex);
    }
}
