// Stand-in half of the host's online manager plug-in (type Strings): compiled into part 084 beside its
// user management files, a plain replacement so the part compiles and runs; not the real host.

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>The texts of the online manager's user management.</summary>
    internal static class Strings
    {
        internal static string ErrNotSupported
        {
            get { return "The controller does not support this service."; }
        }

        /// <summary>{0}: the user.</summary>
        internal static string Err_AccessLevel_UserName
        {
            get { return "The user '{0}' may not read the user management of the controller."; }
        }

        internal static string Err_Duplicate
        {
            get { return "The user or group exists already on the controller."; }
        }

        internal static string Err_NoObject
        {
            get { return "The user or group does not exist on the controller."; }
        }

        internal static string Err_OperationDenied
        {
            get { return "The controller denied the operation."; }
        }

        internal static string Err_ServiceRequires35160
        {
            get { return "The service needs a runtime system of version 3.5.16.0 or later."; }
        }

        internal static string Error_PwdTooLong
        {
            get { return "The password is longer than 60 characters."; }
        }

        /// <summary>{0}: the result, {1}: its number.</summary>
        internal static string ErrOnlineResult
        {
            get { return "The controller answered with the error {0} ({1})."; }
        }

        internal static string InvalidUserAuthentication
        {
            get { return "The user could not be authenticated at the controller."; }
        }

        internal static string OnlineUserMgmt_ImportFailed
        {
            get { return "The user management could not be imported."; }
        }

        internal static string OnlineUserMgmt_UploadFirst
        {
            get { return "Read the user management from the controller first."; }
        }

        internal static string OnlineUser_CannotRemoveLastAdmin
        {
            get { return "The last administrator cannot be removed."; }
        }

        internal static string OnlineUser_ConfigurationDenied
        {
            get { return "The controller denied writing the user management."; }
        }

        internal static string OnlineUser_NoUserMgrAvailable
        {
            get { return "The controller has no user management."; }
        }

        internal static string OnlineUser_WrongPassword
        {
            get { return "The password is wrong."; }
        }

        internal static string OnlineUser_WrongUser
        {
            get { return "The user is not known to the controller."; }
        }

        internal static string UserMgmtUploadFailed
        {
            get { return "The user management could not be read from the controller."; }
        }
    }
}
