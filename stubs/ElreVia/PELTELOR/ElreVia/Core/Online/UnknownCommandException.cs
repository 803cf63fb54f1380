// Stand-in of the host (IDE core) type UnknownCommandException: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The controller does not know the command (service) sent to it.</summary>
    public class UnknownCommandException : OnlineManagerException
    {
        public UnknownCommandException(string stMessage)
            : base(stMessage)
        {
        }
    }
}
