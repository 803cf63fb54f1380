using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.InstallerIntegration
{
    /// <summary>What the project inspection wizard is shown for: the project's profile, its types and plug-ins.</summary>
    public class WizardContext
    {
        public string ProfileName { get; set; }

        public Profile Profile { get; set; }

        /// <summary>Every type of the project, with the version of its plug-in where known.</summary>
        public IEnumerable<GuidAndVersion> AllProjectTypesAndVersions { get; set; }

        /// <summary>The profile's plug-ins, each with whether this installation has it.</summary>
        public IDictionary<GuidAndVersion, bool> ProfilePlugins { get; set; }

        /// <summary>The types this installation lacks.</summary>
        public IEnumerable<Guid> MissingTypeGuids { get; set; }

        /// <summary>Picks an add-on's version where several provide a type; null: the newest.</summary>
        public AddOnVersionSelector VersionSelector { get; set; }

        public Func<IInstallation, string> CreateInstallationStartArgsCallback { get; set; }

        public Func<string> CreateRegularStartArgsCallback { get; set; }

        /// <summary>Name for a new installation.</summary>
        public string InstallationName { get; set; }

        /// <summary>Every plug-in of the profile.</summary>
        public IEnumerable<GuidAndVersion> All { get; set; }

        public int ProjectHandle { get; set; }
    }
}
