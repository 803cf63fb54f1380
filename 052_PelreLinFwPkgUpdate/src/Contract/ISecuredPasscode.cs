/*
 * Exposes a salt and hash pair; changing or removing takes the old passcode.
 */
namespace PelreLin.FwPkg.Update.Contract
{
    public interface ISecuredPasscode
    {
        string Salt { get; }
        string Hash { get; }

        bool ChangePasscode(string oldCode, string newCode);
        bool RemovePasscode(string oldCode);
    }
}
