using System;
using System.Collections.Generic;
using ELREVIA.InstallerIntegration;

namespace InstallerAPI
{
    /// <summary>What the project inspection prompt is shown for: the plug-ins and add-ons a profile lacks here.</summary>
    public class InspectionPromptContext
    {
        public string InstallationName { get; set; }

        public IEnumerable<GuidAndVersion> All { get; set; }

        public IEnumerable<IAddOnInformation> MissingAddOns { get; set; }

        public IEnumerable<GuidAndVersion> MissingPlugins { get; set; }

        public bool CanCreateInstallation { get; set; }

        public IEnumerable<IInstallation> InstallationCandidates { get; set; }

        public string ProfileName { get; set; }

        public Func<IInstallation, string> CreateInstallationStartArgsCallback { get; set; }

        public Func<string> CreateRegularStartArgsCallback { get; set; }
    }
}
