// Stand-in of the host (IDE core) type IpoVelocityMode: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>Which velocity an interpolation run reports for the path.</summary>
    public enum IpoVelocityMode
    {
        Tangential,
        Centripetal,
        Total,
        TotalBef,
        Average,
        Minimum,
        Maximum,
        Feedback,
        UnitVector,
        UnitVecRef
    }
}
