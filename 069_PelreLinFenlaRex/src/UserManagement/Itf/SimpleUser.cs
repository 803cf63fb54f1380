/*
 * Mutable user record whose public fields start as Guid.Empty and empty strings rather than null.
 */
using System;

namespace PelreLin.FenlaRex.UserManagement.Itf
{
    public class SimpleUser
    {
        public Guid id = Guid.Empty;
        public string FirstName = String.Empty;
        public string LastName = String.Empty;
        public string Email = String.Empty;
    }
}
