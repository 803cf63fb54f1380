// Stand-in of the host (IDE core) type WebBrowserIntegration: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Net;
using System.Windows.Forms;
using PELTELOR.ELREVIA.WebBrowserIntegration;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The embedded browser service of the stand-in host. The host's browser engine is not here,
    /// so the browsers it creates keep addresses and history but show no page (see EmbeddedBrowser).
    /// </summary>
    [TypeGuid("{6E0B2C57-3F1A-4D89-9A64-2C7E8B15D3F0}")]
    [SystemInterface("PELTELOR.ELREVIA.WebBrowserIntegration.IWebBrowserIntegration")]
    internal class WebBrowserIntegration : IWebBrowserIntegration
    {
        public IWBIChromiumWebBrowser LaunchBrowserForWindowsForms(string url, IWBIDownloadHandler downloadHandler, bool bPersistCookies, bool bShowDevTools,
            string customVersion, WBIBrowserSettings settings, IWebProxy proxy)
        {
            return new EmbeddedBrowser(url);
        }

        public IWBIChromiumWebBrowser LaunchBrowserForWindowsForms(string url, WBIBrowserSettings settings)
        {
            return new EmbeddedBrowser(url);
        }

        public void InvokeOnUiThreadIfRequired(Control control, Action action)
        {
            if (action == null)
                throw new ArgumentNullException("action");
            if (control != null && control.IsHandleCreated && control.InvokeRequired)
                control.Invoke(action);
            else
                action();
        }
    }
}
