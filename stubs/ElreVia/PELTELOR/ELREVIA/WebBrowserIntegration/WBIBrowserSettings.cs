// Stand-in of the host (IDE core) type WBIBrowserSettings: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ELREVIA.WebBrowserIntegration
{
    /// <summary>The features a new browser starts with.</summary>
    public class WBIBrowserSettings
    {
        public WBICefState Javascript { get; set; }

        public WBICefState Plugins { get; set; }
    }
}
