// Stand-in of the host (IDE core) type IWBIChromiumWebBrowser2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ELREVIA.WebBrowserIntegration
{
    /// <summary>A browser that tells when it is ready to load pages.</summary>
    public interface IWBIChromiumWebBrowser2 : IWBIChromiumWebBrowser
    {
        event EventHandler<WBIIsBrowserInitializedChangedEventArgs> WBIOnIsBrowserInitializedChanged;
    }
}
