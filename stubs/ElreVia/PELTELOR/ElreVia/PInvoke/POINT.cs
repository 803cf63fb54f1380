// Stand-in of the host (IDE core) type POINT: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.PInvoke
{
    /// <summary>A point in screen coordinates, as Windows' user32 takes it.</summary>
    public struct POINT
    {
        public int X;

        public int Y;

        public POINT(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
