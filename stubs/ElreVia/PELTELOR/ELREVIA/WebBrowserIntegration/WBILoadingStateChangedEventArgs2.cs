// Stand-in of the host (IDE core) type WBILoadingStateChangedEventArgs2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ELREVIA.WebBrowserIntegration
{
    /// <summary>Loading state with the history state of the browser.</summary>
    public class WBILoadingStateChangedEventArgs2 : WBILoadingStateChangedEventArgs
    {
        public WBILoadingStateChangedEventArgs2(bool bIsLoading, bool bCanGoBack, bool bCanGoForward)
            : base(bIsLoading)
        {
            CanGoBack = bCanGoBack;
            CanGoForward = bCanGoForward;
        }

        public bool CanGoForward { get; }
    }
}
