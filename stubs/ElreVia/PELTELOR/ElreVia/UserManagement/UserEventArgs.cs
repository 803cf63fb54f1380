// Stand-in of the host (IDE core) type UserEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.UserManagement
{
    /// <summary>The user who logged on or off.</summary>
    public class UserEventArgs : EventArgs
    {
        public UserEventArgs(IUser user)
        {
            User = user;
        }

        public IUser User { get; private set; }

        public int UserId
        {
            get { return User == null ? -1 : User.Id; }
        }
    }
}
