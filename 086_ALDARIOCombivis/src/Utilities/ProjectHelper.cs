using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;


namespace ALDARIO.Combivis.Utilities
{
    #region class ProjectHelper
    /// <summary>
    /// Class for project commands
    /// </summary>
    [TypeGuid("{802A9655-9168-40CA-9455-2237CB2C6770}")]
    [SystemInterface("ALDARIO.Combivis.Utilities.IProjectHelper")]
    public class ProjectHelper : IProjectHelper
    {
        #region Attributes
        /// <summary>
        /// Temporary project files to remove when the primary project is switched
        /// </summary>
        private List<String> _tempProjectsToClean = new List<string>();
        #endregion

        /// <summary>
        /// Subscribes for the lifetime of the instance; there is no matching unsubscribe, so each
        /// instance keeps reacting to option changes and project switches.
        /// </summary>
        public ProjectHelper()
        {
            //Option changed to remove temporary projects from recent project list
            APEnvironment.OptionStorage.OptionChanged += OptionStorage_OptionChanged;
            //Project switch to remove temporary project files, i.e: after finishing verification
            ALDARIOUtilities.SystemEvents.Engine_Event_PrimaryProjectSwitched += SystemEvents_Engine_Event_PrimaryProjectSwitched;
        }

        /// <summary>
        /// Creates a new project
        /// </summary>
        /// <param name="defaultProjectName">Project name proposal</param>
        /// <param name="defaultProjectDirectory">Project path proposal</param>
        /// <returns>created Project</returns>
        public IProject6 CreateNewProject(string defaultProjectName, string defaultProjectDirectory, string templateName = "EmptyProject.template")
        {
            var templatePath = Path.Combine(Common.ElreViaExeDirectory, "..\\", "Templates", templateName);
            var projectfilepath = PromptUserForProjectFilePath(defaultProjectDirectory, defaultProjectName);
            var versionupdateflags = "";
            if (projectfilepath == null)
            {
                return null;
            }

            var newProject = createNewProject(defaultProjectName, templatePath, projectfilepath, versionupdateflags);
            if (newProject != null)
            {
                newProject.ExplicitlySaved = false;
            }
            return newProject;
        }

        /// <summary>
        /// Creates a new temporary project that will be removed when 
        /// the next primary project is switched
        /// </summary>
        /// <param name="projectName">Project name proposal</param>
        /// <param name="directory"></param>
        /// <param name="templateName"></param>
        /// <param name="setExplicitlySaved"></param>
        /// <param name="setReadOnly"></param>
        /// <returns></returns>
        public IProject6 CreateNewTemporaryProject(string projectName = "Temp_Project", string directory = null, string templateName = "EmptyProject.template", bool setExplicitlySaved = true, bool setReadOnly = true)
        {
            //define project paths
            directory = directory ?? Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The template is looked up in the Templates folder one level above the executable
            // directory.
            var templatePath = Path.Combine(Common.ElreViaExeDirectory, "..\\", "Templates", templateName);
            // The ".project" extension is added only when the name lacks it, so "Temp" and
            // "Temp.project" give the same file path.
            var projectfilepath = Path.Combine(directory, projectName.EndsWith(".project") ? projectName : projectName + ".project");
            var versionupdateflags = "";

            //clean up temp files if some are left from last run (possibly caused by crash)
            cleanTempProjectFiles(projectfilepath);

            //add to list of projects to remove
            _tempProjectsToClean.Add(projectfilepath);

            // The path is registered for cleanup before creation, so files are still removed even
            // if creation returns null.
            var newProject = createNewProject(projectName, templatePath, projectfilepath, versionupdateflags);
            if (newProject != null)
            {
                if (setReadOnly)
                {
                    //make sure the donload stack information is kept
                    newProject.SetReadOnlyAttribute();
                }

                if (setExplicitlySaved)
                {
                    //because non real project does not work for download, switch mode
                    newProject.ExplicitlySaved = true;
                }
            }
            return newProject;
        }

        /// <summary>
        /// Print dialog window
        /// </summary>
        /// <param name="defaultDirectory">Project directory proposal</param>
        /// <param name="defaultFileName">Project name proposal</param>
        /// <returns>Selected project file path, null to cancel.</returns>
        public string PromptUserForProjectFilePath(string defaultDirectory, string defaultFileName)
        {
            // Numbering starts at 1 and skips names already present, e.g. "MyProj1.project"
            // exists, so "MyProj2.project" is proposed.
            int i = 1;
            string proposedFilename;
            do
            {
                // Any extension on the proposed name is dropped and ".project" is appended after
                // the counter.
                proposedFilename = string.Format("{0}{1}{2}", Path.GetFileNameWithoutExtension(defaultFileName), i++, ".project");
            } while (File.Exists(Path.Combine(defaultDirectory, proposedFilename)));

            SaveFileDialog stDlg = new SaveFileDialog();

            stDlg.DefaultExt = ".project";
            stDlg.FileName = proposedFilename;
            stDlg.InitialDirectory = defaultDirectory;
            stDlg.Filter = "Project file (.project)|*.project";

            // ShowDialog returns a nullable bool, so both false and null (cancel or closed) yield
            // null.
            if (stDlg.ShowDialog() != true)
            {
                return null;
            }
            else
            {
                return stDlg.FileName;
            }
        }

        /// <summary>
        /// Returns default project directory
        /// </summary>
        /// <returns>Default Project Directory Path</returns>
        public string GetDefaultProjectDirectory()
        {
            IOptionKey option_key = APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey("{A45C4DEC-304A-491c-BB07-0413896AA152}"); ;
            // Only the first configured location is used, and only if it still exists; otherwise
            // the user's Documents folder is returned.
            if (option_key.HasValue("NewProjectLocations", typeof(System.Collections.ArrayList)))
            {
                ArrayList arr = (ArrayList)option_key["NewProjectLocations"];
                var values = arr?.OfType<string>().ToList();
                string p = values?.FirstOrDefault();
                if (p != null && Directory.Exists(p))
                {
                    return p;
                }
            }
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        /// <summary>
        /// Errors are swallowed on purpose; a failure leaves the recent list unchanged, or only
        /// partly cleaned if it fails during removal.
        /// </summary>
        public void CleanRecentProjectsList(bool removeNotExistingFiles = true, bool removeTemporaryProjects = true)
        {
            try
            {
                IOptionKey option_key = APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey("{A45C4DEC-304A-491c-BB07-0413896AA152}");
                if (!option_key.HasValue("PickListItems2", typeof(ArrayList)))
                {
                    return;
                }

                //Delete entries in recent project list
                var list = (ArrayList)option_key["PickListItems2"];
                var toDelete = new List<int>();
                // Indices are collected from the end backwards, so removing them in that order
                // keeps the remaining indices valid.
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    // Entries that are not strings make the cast throw, which aborts the whole
                    // cleanup through the catch below.
                    var recentProjFile = (String)list[i];
                    if ((removeNotExistingFiles && !File.Exists(recentProjFile)) ||
                        (removeTemporaryProjects && _tempProjectsToClean.Contains(recentProjFile)))
                    {
                        toDelete.Add(i);
                    }
                }

                //Get assembly with PickList property (using reflection because otherwise it does not seem possible to access data from other plugins
                Assembly startPageAssembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.FullName.StartsWith("FileCommands.plugin,"));
                if (startPageAssembly == null) { throw new InvalidOperationException("startPageAssembly not found."); }
                PropertyInfo pickListProperty = startPageAssembly.GetType("PELTELOR.ElreVia.FileCommands.OptionsHelper").GetProperty("PickList");
                if (pickListProperty == null) { throw new InvalidOperationException("pickListProperty not found."); }
                object pickList = pickListProperty.GetGetMethod().Invoke(null, new object[] { });
                Type pickListType = pickList.GetType();

                //Get method to call on remove in pickList
                MethodInfo pickListRemoveMethod = pickListType.GetMethod("Remove", BindingFlags.Instance | BindingFlags.NonPublic);
                if (pickListRemoveMethod == null) { throw new InvalidOperationException("pickListRemoveMethod not found."); }

                //Actual removal
                foreach (int i in toDelete)
                {
                    // The loop removes entries by index but does not persist them; the Save call
                    // below writes the list back.
                    pickListRemoveMethod.Invoke(pickList, new object[] { i });
                }

                //Get method to call on save in pickList
                MethodInfo pickListSaveMethod = pickListType.GetMethod("Save", BindingFlags.Instance | BindingFlags.NonPublic);
                if (pickListSaveMethod == null) { throw new InvalidOperationException("pickListSaveMethod not found."); }
                pickListSaveMethod.Invoke(pickList, new object[] { });
            }
            catch (Exception)
            {
                //Silently fail here...
            }
        }


        private IProject6 createNewProject(string defaultProjectName, string templatePath, string projectfilepath, string versionupdateflags)
        {
            // The parent folder is created if needed, because the new-project command expects it
            // to exist.
            string newProjectDirectory = new FileInfo(projectfilepath).DirectoryName;
            if (!System.IO.Directory.Exists(newProjectDirectory))
            {
                System.IO.Directory.CreateDirectory(newProjectDirectory);
            }
            // The argument order is what the new-project command expects: template, file name
            // without extension, directory, display name, update flags.
            string[] arrCmdArgs = { templatePath, Path.GetFileNameWithoutExtension(new FileInfo(projectfilepath).Name), newProjectDirectory, defaultProjectName, versionupdateflags };
            APEnvironment.CommandManager.ExecuteCommand(ALDARIOCommonConstants.GUID_NEW_PROJECT_COMMAND, arrCmdArgs);

            // The command does not return the project; the engine's primary project afterwards is
            // taken as the result, or null if it is not an IProject6.
            return APEnvironment.Engine.Projects.PrimaryProject as IProject6;
        }

        #region Static Helpers
        /// <summary>
        /// Cleans temporary project files (which are left after closing the project)
        /// </summary>
        private static void cleanTempProjectFiles(string projectFilePath)
        {
            FileInfo fi = new FileInfo(projectFilePath);
            var directory = fi.Directory;
            var fnameWoExt = Path.GetFileNameWithoutExtension(fi.Name);
            if (!directory.Exists)
            {
                return;
            }

            // Matches both "Name.*" and "Name-*.*", covering side files named after the project;
            // the Exists filter drops entries deleted in between.
            var toDelete = directory.EnumerateFiles(fnameWoExt + ".*")
                .Concat(directory.EnumerateFiles(fnameWoExt + "-*.*")).Where(f => f.Exists).ToList();
            foreach (var fileToDelete in toDelete)
            {
                try
                {
                    fileToDelete.Delete();
                }
                catch (IOException)
                {
                    //could not delete, wait a bit and try again
                    try
                    {
                        // A locked file gets one retry after 750 ms; if it is still locked it is
                        // left behind.
                        Thread.Sleep(750);
                        fileToDelete.Delete();
                    }
                    catch (IOException)
                    {
                        // we don't care if it still can't be deleted when it is not available anymore.
                    }
                }
            }
        }
        #endregion Static Helpers

        //"close" temporary projects after switching the primary project to another one
        private void SystemEvents_Engine_Event_PrimaryProjectSwitched(PELTELOR.ElreVia.Core.IProject oldProject, PELTELOR.ElreVia.Core.IProject newProject)
        {
            //only do when no primary project is left
            if (newProject == null &&
                _tempProjectsToClean.Count > 0)
            {
                //clear the array in place and extract locally (allows for future projects having been created already)
                var tempProjects = new List<String>(_tempProjectsToClean);
                // The list is copied and cleared first, so projects created while the background
                // deletion runs are kept for the next switch.
                _tempProjectsToClean.Clear();

                //create new thread so that apFrame will switch before removing temporary projects
                new Thread(() =>
                {
                    //Waiting for old project being removed (takes a while when no other project is selected)
                    Thread.Sleep(500);

                    //Delete temporary project files
                    foreach (var projectPath in tempProjects)
                    {
                        cleanTempProjectFiles(projectPath);
                    }
                }).Start();
            }
        }

        //Observe option changes for recent projects to remove temporary or non existing projects from the list
        private void OptionStorage_OptionChanged(object sender, OptionEventArgs e)
        {
            IOptionKey option_key = APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey("{A45C4DEC-304A-491c-BB07-0413896AA152}"); ;
            // Only changes to the recent-projects entry trigger a cleanup.
            if (e.OptionKey == option_key && e.Value == "PickListItems2")
            {
                //Call cleanup function (default cleans non-existing and temporary projects)
                APEnvironment.OptionStorage.OptionChanged -= OptionStorage_OptionChanged;
                // The handler is detached during cleanup because saving the pick list changes the
                // same option and would otherwise re-enter here.
                CleanRecentProjectsList();
                APEnvironment.OptionStorage.OptionChanged += OptionStorage_OptionChanged;
            }
        }
    }
    #endregion class ProjectHelper
}
