// Stand-in of the host (IDE core) type KindOfCall: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>How a CFC element is called.</summary>
    [Core.Components.TypeGuid("{5CB90EEF-D3EE-404B-A9EC-39506E2A9719}")]
    public enum KindOfCall
    {
        /// <summary>In the order of the data flow.</summary>
        Flowline,
    }
}
