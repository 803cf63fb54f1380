using System.Collections.Generic;

namespace PelreLin.FenlaRex.SolutionPack.Robotic
{
    /// <summary>Finds the files of a project template: its configuration (JSON), the template project and the setup script.</summary>
    public interface ITemplateFilesLoader
    {
        /// <summary>Sets the three paths below.</summary>
        void GetPrerequestFilesPath();

        string JsonFilePath { get; }

        string TemplateProjectPath { get; }

        string ScriptEngineFilePath { get; }

        /// <summary>Whether the configuration file can be read.</summary>
        bool IsCanReadJsonFile();
    }
}
