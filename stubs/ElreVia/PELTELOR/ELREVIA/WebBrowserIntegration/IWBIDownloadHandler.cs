// Stand-in of the host (IDE core) type IWBIDownloadHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ELREVIA.WebBrowserIntegration
{
    /// <summary>Asked before a download starts; false means the handler takes it over and the browser does not download.</summary>
    public interface IWBIDownloadHandler
    {
        bool OnBeforeDownload(IWBIWebBrowser chromiumWebBrowserWrapper, IWBIDownloadItem downloadItem);
    }
}
