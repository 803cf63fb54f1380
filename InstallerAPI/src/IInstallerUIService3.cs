using ELREVIA.InstallerIntegration;

namespace InstallerAPI
{
    /// <summary>The prompts of the project inspection.</summary>
    public interface IInstallerUIService3
    {
        /// <summary>Asks whether a project of a profile before SP17 is opened while add-ons it needs are missing; null: no answer.</summary>
        bool? PromptOpenProject(int projectHandle, string projectFilename, string profileName, AddOnVersionSelector versionSelector, string[] commandLineArguments);
    }
}
