/*
 * Runs the robot project wizard. It checks the configuration files, confirms overwriting an
 * existing project, shows a selection dialog, then copies and opens a template project. After a
 * project opens it subscribes to two host events. The first uncancelled new-project command resets
 * the motion profile version and runs the configuration script with the dialog's choices. The
 * first project-loading event is forwarded through the event manager. Each handler removes itself
 * after its work and relies on fields set during Execute.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.SolutionPack.Robotic
{
    [TypeGuid("{7C771789-4093-4465-AD86-0DB89F385D2D}")]
    class RoboticWizard : IProjectWizard
    {
        private Version _templateProjectVersion;
        private IProjectTemplateCreator _projectCreator;
        private ICommandManager3 _commandManager;
        /// <summary>
        /// Identifies the command whose completion triggers the profile reset and script run.
        /// </summary>
        private Guid CMD_NEW_PROJECT = new Guid("{142063FF-039A-46ff-AFD8-16C0C4AFAACD}");

        private RoboticWizardView _wizardPage;

        public IProject Execute(string stProjectName, string stProjectLocation)
        {
            ITemplateFilesLoader roboticFilesLoader = new RoboticFilesLoader();
            _projectCreator = new RoboticsProjectTemplateCreator(roboticFilesLoader);
            // If either check fails, the user is told and null is returned before any dialog or
            // file copy.
            if (_projectCreator.IsPrerequisiteFilesInvalid() || !roboticFilesLoader.IsCanReadJsonFile())
            {
                APEnvironment.MessageService.Prompt(Resources.LACK_CONFIGURATION_FILE, PromptChoice.OK, PromptResult.OK, Resources.MESSAGE_KEY);
                return null;
            }
            // For example, location "C:\Work" and name "Arm.project" give "C:\Work\Arm.project",
            // which CreateTemplateProject overwrites.
            var path = Path.Combine(stProjectLocation, stProjectName);
            if (File.Exists(path))
            {
                if (APEnvironment.MessageService.Prompt(Resources.POP_MSG_PROJECT_ALREADY_EXISTS, PromptChoice.YesNo, PromptResult.No, Resources.MESSAGE_KEY) != PromptResult.Yes)
                {
                    return null;
                }
            }
            _wizardPage = new RoboticWizardView(roboticFilesLoader);
            // Setting Owner to the main frame's handle keeps the WPF dialog modal above that
            // window; the helper itself need not be kept.
            new System.Windows.Interop.WindowInteropHelper(_wizardPage)
            {
                Owner = SystemInstances.FrameForm.Handle
            };
            _wizardPage.ShowDialog();
            // A closed window (null) or a cancel (false) aborts without creating anything.
            if (_wizardPage.DialogResult == null || !_wizardPage.DialogResult.Value)
            {
                return null;
            }
            try
            {
                IProject project = _projectCreator.CreateTemplateProject(path);
                if (project != null)
                {
                    // Records the version that is current just after opening; OnCommandExecuted
                    // later selects a version no newer than this.
                    _templateProjectVersion = APEnvironment.SoftMotionProfileMgr.CurrentVersion;
                    _commandManager = APEnvironment.Engine.CommandManager as ICommandManager3;
                    if (_commandManager != null)
                    {
                        // Both handlers are attached only here. Without ICommandManager3 an error
                        // is shown, yet the opened project is still returned.
                        _commandManager.CommandExecuted += OnCommandExecuted;
                        APEnvironment.ObjectMgr.ProjectLoading += OnProjectLoading;
                    }
                    else
                    {
                        APEnvironment.MessageService.Error(Resources.GENERATE_TEMPLATE_PROJECT_ERROR, Resources.MESSAGE_KEY);
                    }
                    return project;
                }
            }
            catch (Exception e)
            {
                APEnvironment.MessageService.Error(string.Format(CultureInfo.InvariantCulture, Resources.GENERATE_TEMPLATE_PROJECT_ERROR, e.Message), Resources.MESSAGE_KEY);
            }
            return null;
        }

        private void OnProjectLoading(object sender, ProjectLoadingEventArgs e)
        {
            APEnvironment.EventMgr.RaiseEvent(Core.Interface.EventNameConstants.SOLUTION_PACK_PROJECT_LOADING_EVENT_NAME, null, e);
            // Detaches after the first load event, so later loads are not forwarded.
            APEnvironment.ObjectMgr.ProjectLoading -= OnProjectLoading;
        }

        private void OnCommandExecuted(object sender, CommandExecutedEventArgs e)
        {
            // Other commands, or a cancelled one, leave the handler attached for the next command.
            if (e.CommandGuid == CMD_NEW_PROJECT && !e.ExcecutionCancelled)
            {
                // Iterates a copy and takes the first version, in enumeration order, that is ≤ the
                // recorded one. If none qualifies, CurrentVersion is left unchanged.
                foreach (var profileVersion in APEnvironment.SoftMotionProfileMgr.AvailableVersions.ToArray())
                {
                    if (profileVersion <= _templateProjectVersion)
                    {
                        APEnvironment.SoftMotionProfileMgr.CurrentVersion = profileVersion;
                        break;
                    }
                }
                // _wizardPage's DataContext carries the robot selections the script needs.
                _projectCreator.ExecuteScriptFile(_wizardPage);
                _commandManager.CommandExecuted -= OnCommandExecuted;
            }
        }
    }
}
