// Stand-in of the host (IDE core) type WBIIsBrowserInitializedChangedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ELREVIA.WebBrowserIntegration
{
    public class WBIIsBrowserInitializedChangedEventArgs : EventArgs
    {
        public WBIIsBrowserInitializedChangedEventArgs(bool bIsBrowserInitialized)
        {
            IsBrowserInitialized = bIsBrowserInitialized;
        }

        public bool IsBrowserInitialized { get; }
    }
}
