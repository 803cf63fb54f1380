// Stand-in of the host (IDE core) type IWBIWebBrowser2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ELREVIA.WebBrowserIntegration
{
    /// <summary>A browser with its address, history and navigation events.</summary>
    public interface IWBIWebBrowser2 : IWBIWebBrowser
    {
        /// <summary>The address of the page shown, or null before the first load.</summary>
        string Address { get; }

        void Back();

        void Forward();

        event EventHandler<WBILoadingStateChangedEventArgs> LoadingStateChanged;

        event EventHandler<WBIBeforeBrowseEventArgs> BeforeBrowse;
    }
}
