using System;

namespace ELREVIA.InstallerIntegration
{
    /// <summary>An add-on as the installer knows it; Id is empty where the installer found none.</summary>
    public interface IAddOnInformation
    {
        Guid Id { get; }

        /// <summary>The add-on's second (store) id, or null.</summary>
        string Id2 { get; }

        string Name { get; }

        Version Version { get; }

        /// <summary>Text of what installing it does.</summary>
        string Action { get; }
    }
}
