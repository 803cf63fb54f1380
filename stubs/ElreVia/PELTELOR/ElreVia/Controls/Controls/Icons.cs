// Stand-in of the host (IDE core) type Icons: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The host's common small icons (blank in the stand-in: the host's pictures are not in the repository).</summary>
    public static class Icons
    {
        static Icon Blank()
        {
            using (var bitmap = new Bitmap(16, 16))
                return Icon.FromHandle(bitmap.GetHicon());
        }

        public static Icon Empty { get; } = Blank();

        public static Icon Error { get; } = Blank();
    }
}
