// Stand-in of the host (IDE core) type IWBIWebBrowser: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ELREVIA.WebBrowserIntegration
{
    /// <summary>A browser as handlers are given it.</summary>
    public interface IWBIWebBrowser
    {
    }
}
