/*
 * Declares a salt-and-hash passcode protector that sets, changes, removes and validates passcodes,
 * each reporting success as bool.
 */
using System.Security;

namespace PelreLin.FwPkg.Update.Contract
{
    public interface IPasscodeProtector : IContentProtector
    {
        string Salt { get; }
        string Hash { get; }

        bool SetPasscode(string passcode);
        bool ChangePasscode(string oldCode, string newCode);
        bool RemovePasscode(string oldCode);

        bool Validate(string passcode);
    }
}
