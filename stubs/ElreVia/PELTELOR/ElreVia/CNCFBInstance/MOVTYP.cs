// Stand-in of the host (IDE core) type MOVTYP: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>Move type numbers of path elements, as constants (the same numbers as the decoders' MC_* constants).</summary>
    public static class MOVTYP
    {
        public const short NONE = 0;
        public const short CIRCLE_1 = 2;
        public const short CIRCLE_2 = 3;
        public const short SPLINE_2D = 5;
        public const short SPLINE_3D = 10;
        public const short DWELLTIME = 20;
        public const short ORIENTATION = 21;
    }
}
