using System;
using System.Threading.Tasks;

namespace PelreLin.FenlaRex.UserManagement.Itf
{
    /// <summary>
    /// IUserManagement provides user management interface for LORLERIA studio.
    /// </summary>
    public interface IUserManagement
    {

        /// <summary>
        /// Is user login or not
        /// </summary>
        bool IsLogin { get; }

        void Login();

        void Logout();

        /// <summary>
        /// Returns whether automatic sign-in succeeded, unlike Login, which reports failure through
        /// LoginFailed.
        /// </summary>
        bool AutoLogin();

        void SendLaunchEvent();

        void CheckServerStatus();

        event EventHandler<LoginStateChangedEventArgs> LoginStateChanged;
        /// <summary>
        /// Raised with an error code, which can be compared against the values in LoginErrorCode.
        /// </summary>
        event EventHandler<LoginExceptionEventArgs> LoginFailed;
        /// <summary>
        /// Carries the new ServerStatus after CheckServerStatus or a connection change.
        /// </summary>
        event EventHandler<ServerStatusChangedEventArgs> ServerConnectionChanged;
    }

    /// <summary>
    /// IUserManagement2 provides user management interface for LORLERIA studio, it adds rating feature.
    /// </summary>
    public interface IUserManagement2 : IUserManagement
    {
        /// <summary>
        /// Rate a product for the login user.
        /// </summary>
        Task<bool> RateProductAsync();

        /// <summary>
        /// Prompt the user input the rating of a product.
        /// </summary>
        bool PromptRateProduct();

        /// <summary>
        /// Rate a product
        /// </summary>
        bool RateProduct();

        /// <summary>
        /// Current user information.
        /// </summary>
        SimpleUser CurrentUser { get; }
    }

    /// <summary>
    /// ConnectionLost is zero, so a default or unset ServerStatus reads as no connection.
    /// </summary>
    public enum ServerStatus
    {
        ConnectionLost = 0,
        Connected = 1,
        /// <summary>
        /// Connecting is a transient state between ConnectionLost and Connected.
        /// </summary>
        Connecting = 2
    }
}
