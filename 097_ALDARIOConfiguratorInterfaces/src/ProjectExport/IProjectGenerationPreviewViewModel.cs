/*
 * Describes a project generation preview: its target project, how existing content is handled, the
 * offered generators, and project creation.
 */
using System.Collections.ObjectModel;

namespace ALDARIO.Configurator.Interfaces.ProjectExport
{
    public enum OverrideOptions
    {
        Merge,
        Override,
        CreateNew
    }

    public interface IProjectGenerationPreviewViewModel
    {
        int TargetProjectHandle { get; }

        OverrideOptions OptionsForOverriding { get; set; }

        ReadOnlyObservableCollection<IProjectGenerator> ProjectGenerators { get; }

        void CreateProject();

        object ConfigurationViewModel { get; }

        /// <summary>
        /// A flags value; Warning and Error also set their SubNode bits, so checking a SubNode bit
        /// matches both.
        /// </summary>
        ValidationStatus Status { get; }
    }
}
