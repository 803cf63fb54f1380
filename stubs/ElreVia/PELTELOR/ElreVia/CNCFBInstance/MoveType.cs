// Stand-in of the host (IDE core) type MoveType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>Move type of a path element (later library versions), numbered as the decoders' MC_* constants.</summary>
    public enum MoveType : short
    {
        Line = 1,
        CircleCLW = 2,
        CircleCCLW = 3,
        Spline = 5,
        Spline3D = 10,
        PTP = 100,
        Retract = 101,
        WaitPositionHold = 102,
        MLine = 120
    }
}
