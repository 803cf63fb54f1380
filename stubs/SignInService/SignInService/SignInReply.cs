// Stand-in of the outside sign-in service (type SignInReply): a plain replacement; not the real service.
using System;

namespace SignInService
{
    /// <summary>The answer to a sign-in: the signed-in user, or the error code of the refusal.</summary>
    public class SignInReply
    {
        /// <summary>Null when the user is signed in.</summary>
        public string ErrorCode { get; set; }

        public Guid UserId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }
    }
}
