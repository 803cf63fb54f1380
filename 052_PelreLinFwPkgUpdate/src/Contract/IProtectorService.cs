/*
 * Declares a protector lookup by type argument; the result is the base interface, not T.
 */
namespace PelreLin.FwPkg.Update.Contract
{
    public interface IProtectorService
    {
        IContentProtector GetProtector<T>(params object[] args) where T : IContentProtector;
    }
}
