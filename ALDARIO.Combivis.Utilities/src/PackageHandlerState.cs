// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 086: the state of the add-on package handler.
namespace ALDARIO.Combivis.Utilities
{
    /// <summary>Where the add-on package handler (part 086, PackageHandler) stands.</summary>
    public enum PackageHandlerState
    {
        Undefined,
        CheckingForPackages,
        UserMustChoosePackages,
        InstallingPackages,
        Finished,
        RebootRequired,
        /// <summary>No package check or installation is running: other plug-ins may go on (e.g. with the update check).</summary>
        Ready
    }
}
