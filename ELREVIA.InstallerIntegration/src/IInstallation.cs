using System;

namespace ELREVIA.InstallerIntegration
{
    /// <summary>An installation of the IDE on this computer, as the installer reports it.</summary>
    public interface IInstallation
    {
        string Name { get; }

        /// <summary>Its folder.</summary>
        string Location { get; }

        /// <summary>The profile it runs with.</summary>
        string Profile { get; }

        Version Version { get; }
    }
}
