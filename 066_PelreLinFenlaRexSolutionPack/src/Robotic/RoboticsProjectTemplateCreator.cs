/*
 * Carries out the robot wizard's project steps. It checks that the configuration, template project
 * and script files exist, copies the template to the target path, opens it as the primary project,
 * and later runs a script with the robots chosen in the wizard view model. The file paths come
 * from the loader; GetPrerequestFilesPath is called before they are read. ConfigurationTuple is
 * the per-robot record handed to the script.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.Utilities;

namespace PelreLin.FenlaRex.SolutionPack.Robotic
{
    public class RoboticsProjectTemplateCreator : IProjectTemplateCreator
    {
        private readonly ITemplateFilesLoader _roboticsFilesManager;

        public RoboticsProjectTemplateCreator(ITemplateFilesLoader roboticsFilesManager)
        {
            _roboticsFilesManager = roboticsFilesManager;
        }

        /// <summary>
        /// True means unusable. Any exception, including one from path resolution, is logged and
        /// counted as invalid, so the wizard stops.
        /// </summary>
        public bool IsPrerequisiteFilesInvalid()
        {
            try
            {
                _roboticsFilesManager.GetPrerequestFilesPath();
                return !File.Exists(_roboticsFilesManager.JsonFilePath)
                       || !File.Exists(_roboticsFilesManager.TemplateProjectPath)
                       || !File.Exists(_roboticsFilesManager.ScriptEngineFilePath);
            }
            catch (Exception e)
            {
                APEnvironment.LogWrapper.Error($"{nameof(IsPrerequisiteFilesInvalid)}", e.Message, e);
                return true;
            }
        }

        public IProject CreateTemplateProject(string path)
        {
            try
            {
                // The final true overwrites an existing file at path, matching the overwrite
                // prompt in the wizard.
                AuthFile.Copy(_roboticsFilesManager.TemplateProjectPath, path, true);
                var projects = APEnvironment.Engine.Projects as IProjects4;
                // Uses the IProjects4 overload when available, otherwise the base OpenProject.
                // Both mark the project primary and language-model providing.
                return projects != null
                    ? projects.OpenProject(path, true, new[] {ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel})
                    : APEnvironment.Engine.Projects.OpenProject(path, new[] {ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel});
            }
            catch (Exception e)
            {
                // The exception propagates unchanged; in the wizard, Execute's catch reports it to
                // the user.
                throw;
            }
        }

        public void ExecuteScriptFile(System.Windows.FrameworkElement wizardPage)
        {
            var scriptExecutor = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IScriptEngine>().CreateScriptExecutor();
            var configurationTuple = new List<ConfigurationTuple>();
            var robotNames = new List<string>();
            // A null page, or a DataContext that is not a RoboticWizardViewModel, makes the method
            // do nothing.
            if (wizardPage != null)
            {
                var roboticWizardViewModel = wizardPage.DataContext as RoboticWizardViewModel;
                if (roboticWizardViewModel != null)
                {
                    // Adds one configuration and one name per entry, including entries with empty
                    // names. For example, three entries with one unnamed give lists of three but
                    // robot_num 2.
                    foreach (var roboticType in roboticWizardViewModel.RoboticsType)
                    {
                        var configuration = new ConfigurationTuple()
                                            {
                                                Kinematic = roboticType.SelectedKinematicsContent,
                                                DriveType = "B3"
                                            };
                        configurationTuple.Add(configuration);
                        robotNames.Add(roboticType.RoboticName);
                    }
                    var robotNum = roboticWizardViewModel.RoboticsType.AsEnumerable().Count((r) => !string.IsNullOrEmpty(r.RoboticName));
                    scriptExecutor.LoadDrivers();
                    scriptExecutor.TraceActive = false;
                    // The strings are the names under which the script reads these values.
                    scriptExecutor.ProvideObjectForScript("robot_num", robotNum);
                    scriptExecutor.ProvideObjectForScript("robot_config_list", configurationTuple);
                    scriptExecutor.ProvideObjectForScript("robotNames", robotNames);
                    try
                    {
                        // A script failure is shown and logged but not rethrown, so the opened
                        // project stays open.
                        scriptExecutor.ExecuteFile(_roboticsFilesManager.ScriptEngineFilePath);
                    }
                    catch (Exception e)
                    {
                        APEnvironment.MessageService.Error(Resources.EXECUTE_SCRIPT_ENGINE_FILE_FAILED, Resources.MESSAGE_KEY);
                        APEnvironment.LogWrapper.Error(nameof(ExecuteScriptFile), e.Message, e);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Per-robot record passed to the script in robot_config_list; ExecuteScriptFile always sets
    /// DriveType to "B3".
    /// </summary>
    public class ConfigurationTuple
    {
        public string Kinematic
        {
            get;
            set;
        }

        public string DriveType
        {
            get;
            set;
        }
    }
}
