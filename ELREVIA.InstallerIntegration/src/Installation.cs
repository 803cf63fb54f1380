using System;

namespace ELREVIA.InstallerIntegration
{
    /// <summary>An installation as read from the installer's answer.</summary>
    public class Installation : IInstallation
    {
        public string Name { get; set; }

        public string Location { get; set; }

        public string Profile { get; set; }

        public Version Version { get; set; }
    }
}
