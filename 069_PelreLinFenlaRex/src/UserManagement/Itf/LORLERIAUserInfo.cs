/*
 * Plain data holder for a user's identifier, names and email, carried by login-state-changed event
 * arguments.
 */
using System;

namespace PelreLin.FenlaRex.UserManagement.Itf
{
    public class LORLERIAUserInfo
    {
        public Guid UserId { get; set; }
        public string LastName { get; set; }        
        public string FirstName { get; set; }
        public string Email { get; set; }  
    }
}
