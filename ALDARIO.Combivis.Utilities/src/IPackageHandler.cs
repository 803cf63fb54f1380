// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 086: the add-on package handler.
using System.ComponentModel;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>
    /// Finds and installs the add-on packages (part 086, PackageHandler: the system interface
    /// "ALDARIO.Combivis.Utilities.IPackageHandler"). Raises PropertyChanged for CurrentState.
    /// </summary>
    public interface IPackageHandler : INotifyPropertyChanged
    {
        PackageHandlerState CurrentState { get; }

        /// <summary>Installs the packages found; <paramref name="autoInstall"/> installs them without asking the user.</summary>
        void InstallPackages(bool autoInstall);
    }
}
