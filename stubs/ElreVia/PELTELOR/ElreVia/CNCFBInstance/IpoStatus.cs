// Stand-in of the host (IDE core) type IpoStatus: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>State of the interpolator at one step of a run.</summary>
    public enum IpoStatus
    {
        ACCELERATE,
        CONSTVEL,
        DECELERATE,
        FB_DID_NOT_FINISH,
        UNREACHABLE,
        VELOCTY_TOO_HIGH
    }
}
