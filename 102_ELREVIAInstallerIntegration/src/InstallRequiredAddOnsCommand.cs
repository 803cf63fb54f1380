/*
 * Lets the user pick required add-ons in a dialog, records the choice as batch arguments, and
 * later installs them and closes the application. CreateBatchArguments encodes each selected
 * add-on as "id;version;name". ExecuteBatch parses that back, saves the editors and the primary
 * project, hands the add-ons and the project path to the installer service, then shuts the engine
 * down and exits the process.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using ELREVIA.InstallerIntegration.RequiredAddOns;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ELREVIA.InstallerIntegration
{
    [TypeGuid("{4A7684A8-E0F8-4B99-92A5-0CDEA133BC87}")]
    public class InstallRequiredAddOnsCommand : IStandardCommand
    {
        public Guid Category => InstallerIntegrationCommandCategory.Guid;

        public string Name => Strings.InstallRequiredAddOnsCommand_Name;
        public string Description => Strings.InstallRequiredAddOnsCommand_Description;
        public string ToolTipText => Description;
        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        /// <summary>
        /// Enabled only while the event listener's worker holds at least one required add-on.
        /// </summary>
        public bool Enabled => APEnvironment.EventListener.RequiredAddOnsWorker.RequiredAddOns.Any();

        public string[] BatchCommand => new string[] { Strings.InstallerIntegrationCommandCategory_Text,
                                                        "Install Add-ons"};

        public void AddedToUI()
        {

        }

        public string[] CreateBatchArguments()
        {
            var arguments = new List<string>();

            var rad = new RequiredAddOnsDialog(APEnvironment.EventListener.RequiredAddOnsWorker.RequiredAddOns);
            if (rad.ShowDialog() == DialogResult.OK)
            {
                foreach (var addon in rad.GetSelectedAddOns())
                {
                    var argument = string.Join(";", new object[] { addon.Id.ToString(), addon.Version, addon.Name });
                    arguments.Add(argument);
                }
                return arguments.ToArray();
            }
            else
            {
                // Cancelling the dialog yields null instead of an empty array.
                return null;
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments.Any())
            {
                var proj = APEnvironment.Engine.Projects.PrimaryProject;

                var addons = new List<IAddOnInformation>();
                foreach (var argument in arguments)
                {
                    var parts = argument.Split(';');
                    // Arguments that do not split into exactly three parts, such as one whose name
                    // contains a semicolon, are skipped.
                    if (parts.Length == 3)
                    {
                        var addon = new AddOnInformation()
                        {
                            Id = new Guid(parts[0]),
                            Version = new Version(parts[1]),
                            Name = parts[2]
                        };

                        addons.Add(addon);
                    }
                }

                // Saving must come before installation because Shutdown ends the process right
                // after.
                APEnvironment.Engine.EditorManager.SaveAllEditors(true);
                SaveProject(proj);

                InstallerAPI.InstallerService.InstallAddOns(addons, proj?.Path);

                Shutdown(proj);
            }
        }

        private void SaveProject(IProject project)
        {
            if(project != null)
                project.Save();

            // Projects that implement IProject5 are also flagged as explicitly saved.
            if (project is IProject5)
                ((IProject5)project).ExplicitlySaved = true;
        }

        private void Shutdown(IProject project)
        {
            if (project != null)
                project.Close();

            APEnvironment.Engine.Shutdown();
            // Environment.Exit(0) ends the process, so nothing after the call to ExecuteBatch
            // runs.
            Environment.Exit(0);
        }

        public bool IsVisible(bool bContextMenu)
        {
            return true;
        }

        public void RemovedFromUI()
        {
        }
    }
}
