// Stand-in of the host (IDE core) type WBIBeforeBrowseEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ELREVIA.WebBrowserIntegration
{
    /// <summary>Raised before the browser goes to an address.</summary>
    public class WBIBeforeBrowseEventArgs : EventArgs
    {
        public WBIBeforeBrowseEventArgs(string url)
        {
            Url = url;
        }

        public string Url { get; }
    }
}
