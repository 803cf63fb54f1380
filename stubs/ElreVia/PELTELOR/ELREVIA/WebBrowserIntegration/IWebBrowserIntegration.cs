// Stand-in of the host (IDE core) type IWebBrowserIntegration: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Net;
using System.Windows.Forms;

namespace PELTELOR.ELREVIA.WebBrowserIntegration
{
    /// <summary>The host's embedded browser service.</summary>
    public interface IWebBrowserIntegration
    {
        /// <summary>
        /// Creates a browser for a WinForms view. The download handler is asked before every
        /// download; customVersion is added to the browser's user agent; proxy may be null.
        /// </summary>
        IWBIChromiumWebBrowser LaunchBrowserForWindowsForms(string url, IWBIDownloadHandler downloadHandler, bool bPersistCookies, bool bShowDevTools,
            string customVersion, WBIBrowserSettings settings, IWebProxy proxy);

        /// <summary>Creates a browser for a WinForms view with the settings only (no download handler, cookies, tools or proxy).</summary>
        IWBIChromiumWebBrowser LaunchBrowserForWindowsForms(string url, WBIBrowserSettings settings);

        /// <summary>Runs the action on the control's UI thread (at once when already on it).</summary>
        void InvokeOnUiThreadIfRequired(Control control, Action action);
    }
}
