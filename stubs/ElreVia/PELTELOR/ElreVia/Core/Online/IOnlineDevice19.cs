// Stand-in of the host (IDE core) type IOnlineDevice19: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice19 : IOnlineDevice17
    {
        /// <summary>Forgets the user logged on to the device (the next login asks again).</summary>
        void ResetLoggedOnUser();

        /// <summary>Sets the user logged on to the device (as after a scan that logged in).</summary>
        void SetLoggedOnUser(string stUser, string stPassword);
    }
}
