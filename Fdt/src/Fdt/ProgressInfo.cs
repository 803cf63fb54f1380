// Missing vendor code (FDT interfaces), written for this build with only the members that parts 134 and 161 use; not the
// vendor's library.
namespace Fdt
{
    /// <summary>
    /// Progress of a running asynchronous call, reported to its ProgressCallback (a text and how far, in percent).
    /// </summary>
    public class ProgressInfo
    {
        public ProgressInfo()
        {
        }

        public ProgressInfo(string message, int nPercentComplete)
        {
            Message = message;
            PercentComplete = nPercentComplete;
        }

        public string Message { get; set; }

        public int PercentComplete { get; set; }
    }
}
