// Stand-in of the host (IDE core) type CircleMove: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>Move types the table editor offers: circle by centre or by radius, rapid positioning.</summary>
    public enum CircleMove : short
    {
        CENTER = 2,
        RADIUS = 3,
        RAPID_POS = 100
    }
}
