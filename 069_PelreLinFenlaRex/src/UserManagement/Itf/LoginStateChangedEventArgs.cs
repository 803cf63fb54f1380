using System;

namespace PelreLin.FenlaRex.UserManagement.Itf
{
    /// <summary>
    /// The event arguments passed in LoginStateChanged event.
    /// </summary>
    public class LoginStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Main constructor to create an instance of class <see cref="LoginStateChangedEventArgs"/>.
        /// </summary>
        public LoginStateChangedEventArgs(bool isLogin, LORLERIAUserInfo userInfo)
        {
            // UserInfo is stored as given and may be null, for example on a logoff event.
            this.IsLogin = isLogin;
            this.UserInfo = userInfo;
        }

        /// <summary>
        /// User information
        /// </summary>
        public LORLERIAUserInfo UserInfo { get; }

        /// <summary>
        /// Specify whether it is logon or logoff event.
        /// </summary>
        public bool IsLogin { get; }
    }
}
