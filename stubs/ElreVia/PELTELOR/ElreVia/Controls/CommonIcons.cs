// Stand-in of the host (IDE core) type CommonIcons: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls
{
    /// <summary>The names of the icons every plug-in may use (served by an <see cref="ICommonIconsProvider"/>).</summary>
    public static class CommonIcons
    {
        public enum CommonIconNames
        {
            FOLDER_SMALL
        }
    }
}
