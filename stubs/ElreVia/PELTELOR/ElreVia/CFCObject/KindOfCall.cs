// Stand-in of the host (IDE core) type KindOfCall: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>How a CFC element is called.</summary>
    public enum KindOfCall
    {
        /// <summary>In the order of the data flow.</summary>
        Flowline,
    }
}
