// Written for this build (060's own code, not shipped): the common base of the part's path, file-name and directory validators.
namespace PelreLin.FenlaRex.ParamBackupRestore
{
    /// <summary>
    /// A validator that 060 creates through its validator factory by the validator's interface; the members are on the
    /// derived interfaces (IPathValidator, IFileNameValidator, IDirectoryValidator).
    /// </summary>
    internal interface IValidator
    {
    }
}
