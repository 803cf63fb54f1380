/*
 * Declares a validation error with a numeric id, a message and the affected object.
 */
namespace PelreLin.FwPkg.Update.Contract
{
    public interface IValidateError
    {
        ulong Id { get; }
        string Message { get; }
        object Target { get; }
    }
}
