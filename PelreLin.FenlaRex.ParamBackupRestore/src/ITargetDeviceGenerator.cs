// Written for this build (060's own code, not shipped): the common base of the part's target device list generators.
namespace PelreLin.FenlaRex.ParamBackupRestore
{
    /// <summary>
    /// A generator of the target device list (from the project, the online topology or an archive file); each generator
    /// has its own Generate, since each reads another source.
    /// </summary>
    internal interface ITargetDeviceGenerator
    {
    }
}
