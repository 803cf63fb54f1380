using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace InstallerAPI
{
    /// <summary>
    /// Inspects a project before it is opened: compares the plug-ins, add-ons and types it needs with this
    /// installation and offers to install what is missing. Each Inspect returns whether the project is to be opened.
    /// </summary>
    public interface IProjectInspectionService3
    {
        bool Inspect(Profile profile, string profileName, string projectFilename = null, params string[] commandLineArguments);

        bool Inspect(Stream projectStream, string projectFilename = null, params string[] commandLineArguments);

        bool Inspect(int projectHandle, string projectFilename = null, params string[] commandLineArguments);

        bool Inspect(int projectHandle, string projectFilename = null, IEnumerable<Guid> additionalRequiredTypes = null, params string[] commandLineArguments);

        bool Inspect(Stream projectStream, string projectFilename = null, IEnumerable<Guid> additionalRequiredTypes = null, params string[] commandLineArguments);

        /// <summary>Whether the profile's engine is older than SP17.</summary>
        bool IsPriorSP17(Profile profile);
    }
}
