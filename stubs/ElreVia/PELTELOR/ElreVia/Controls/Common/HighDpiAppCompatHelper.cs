// Stand-in of the host (IDE core) type HighDpiAppCompatHelper: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Common
{
    /// <summary>
    /// Sets up Windows' high-DPI compatibility flag for the program. There is no such flag on
    /// Mono, so nothing is ever added.
    /// </summary>
    public static class HighDpiAppCompatHelper
    {
        public static void SetupAppCompat(out bool bHighDpiAwareAdded)
        {
            bHighDpiAwareAdded = false;
        }
    }
}
