// Stand-in of the host (IDE core) type OUM_CMD: a plain replacement so the parts compile and run; not the real host.
namespace ELREVIA.Online.Services
{
    /// <summary>The commands of the online user management with authentication (numbers the stand-in chose).</summary>
    public enum OUM_CMD
    {
        EXPORT = 0x20,
        IMPORT = 0x21,
        CHANGE_USER_CREDENTIALS = 0x22
    }
}
