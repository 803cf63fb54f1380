// Stand-in of the host (IDE core) type IWBIChromiumWebBrowser: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;

namespace PELTELOR.ELREVIA.WebBrowserIntegration
{
    /// <summary>A browser shown in a WinForms control.</summary>
    public interface IWBIChromiumWebBrowser
    {
        Control Control { get; }

        void Load(string url);

        /// <summary>Shows the HTML text as the page.</summary>
        void LoadHtml(string html);

        void Back();

        /// <summary>Copies the selection of the page.</summary>
        void Copy();

        void SelectAll();

        /// <summary>The page starts or ends loading.</summary>
        event EventHandler<WBILoadingStateChangedEventArgs> LoadingStateChanged;

        /// <summary>Builds the page's context menu; null for the default one.</summary>
        IWBIContextMenuHandler MenuHandler { get; set; }

        /// <summary>The browser behind the control.</summary>
        IWBIBrowser GetBrowser();

        bool IsDisposed { get; }

        void Dispose();
    }
}
