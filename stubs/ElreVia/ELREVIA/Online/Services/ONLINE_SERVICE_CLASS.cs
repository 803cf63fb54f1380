// Stand-in of the host (IDE core) type ONLINE_SERVICE_CLASS: a plain replacement so the parts compile and run; not the real host.
namespace ELREVIA.Online.Services
{
    /// <summary>The service groups of the controller's online services (numbers the stand-in chose).</summary>
    public enum ONLINE_SERVICE_CLASS
    {
        /// <summary>User management.</summary>
        UMG = 0x000C
    }
}
