// Stand-in of the outside sign-in service (type SignInServer): a plain replacement that refuses every sign-in; not the real service.
using System.Threading.Tasks;

namespace SignInService
{
    /// <summary>
    /// The sign-in service that users sign in with. The stand-in answers, but it holds no account and makes no key:
    /// every sign-in, with or without a prompt, is refused with <see cref="ACCESS_DENIED"/>.
    /// </summary>
    public class SignInServer
    {
        public const string ACCESS_DENIED = "access_denied";

        /// <summary>Whether the service answers (the stand-in runs in the program, so it always does).</summary>
        public bool IsReachable => true;

        /// <summary>Signs a user in, asking for the account (<paramref name="bPrompt"/>) or from the session kept by the service.</summary>
        public Task<SignInReply> SignInAsync(bool bPrompt)
        {
            return Task.FromResult(new SignInReply { ErrorCode = ACCESS_DENIED });
        }
    }
}
