// Stand-in of the host (IDE core) type IWBIDownloadItem: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ELREVIA.WebBrowserIntegration
{
    /// <summary>A download the browser is about to start.</summary>
    public interface IWBIDownloadItem
    {
        string Url { get; }
    }
}
