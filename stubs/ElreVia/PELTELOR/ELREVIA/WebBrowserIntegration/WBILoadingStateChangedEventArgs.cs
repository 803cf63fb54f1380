// Stand-in of the host (IDE core) type WBILoadingStateChangedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ELREVIA.WebBrowserIntegration
{
    public class WBILoadingStateChangedEventArgs : EventArgs
    {
        public WBILoadingStateChangedEventArgs(bool bIsLoading)
        {
            IsLoading = bIsLoading;
        }

        public bool IsLoading { get; }

        /// <summary>Whether the browser can go back in its history (the browsers that tell it raise <see cref="WBILoadingStateChangedEventArgs2"/>; false else).</summary>
        public bool CanGoBack { get; protected set; }
    }
}
