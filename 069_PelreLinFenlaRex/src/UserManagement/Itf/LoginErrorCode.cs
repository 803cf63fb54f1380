/*
 * String error codes for cancelled authentication and denied access; being static readonly fields,
 * they are not compile-time constants.
 */
namespace PelreLin.FenlaRex.UserManagement.Itf
{
    public static class LoginErrorCode
    {
        public readonly static string AuthCanceledErrorCode = "authentication_canceled";
        public readonly static string AccessDeniedErrorCode = "access_denied";
    }
}
