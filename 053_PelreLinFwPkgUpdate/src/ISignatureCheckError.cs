/*
 * Describes a failed signature check with a single message for display.
 */
namespace PelreLin.FwPkg.Update
{
    public interface ISignatureCheckError
    {
        string Message { get; }
    }
}
