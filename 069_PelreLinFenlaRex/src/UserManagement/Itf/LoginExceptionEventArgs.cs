/*
 * Event arguments carrying the error code string of a failed login, fixed at construction.
 */
using System;

namespace PelreLin.FenlaRex.UserManagement.Itf
{
    public class LoginExceptionEventArgs: EventArgs
    {
        public LoginExceptionEventArgs(string errorCode)
        {
            ErrorCode = errorCode;
        }
        public string ErrorCode { get; }
        
    }
}
