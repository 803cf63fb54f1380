// Stand-in of the host (IDE core) type ApplicationNotLoggedInException: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The application is not logged in on the controller.</summary>
    public class ApplicationNotLoggedInException : OnlineManagerException
    {
        public ApplicationNotLoggedInException(string stMessage)
            : base(stMessage)
        {
        }
    }
}
