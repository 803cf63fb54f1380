// Stand-in of the host (IDE core) type ICFCConnection: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>A connection between two pins.</summary>
    public interface ICFCConnection : ICFCItem
    {
        /// <summary>The output pin the value comes from.</summary>
        ICFCPin SourcePin { get; set; }

        /// <summary>The input pin the value goes to.</summary>
        ICFCPin DestinationPin { get; set; }
    }
}
