// Stand-in of the host (IDE core) type WBICefState: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ELREVIA.WebBrowserIntegration
{
    /// <summary>Whether a browser feature is on.</summary>
    public enum WBICefState
    {
        Default,
        Enabled,
        Disabled
    }
}
