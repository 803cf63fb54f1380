// Missing vendor code (PelreLin.FwPkg.Update.Contract), written for parts 052/053: the common base of the content protectors.
namespace PelreLin.FwPkg.Update.Contract
{
    /// <summary>
    /// Marks a content protector (signature, passcode, file content); IProtectorService hands them out by type.
    /// </summary>
    public interface IContentProtector
    {
    }
}
