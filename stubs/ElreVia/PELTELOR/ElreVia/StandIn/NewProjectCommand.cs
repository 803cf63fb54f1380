// Stand-in of the host (IDE core) command that makes a new project: a plain replacement so the parts compile and run; not
// the real host.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.FileCommands;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// Makes a new primary project in place of the open one (closed first); arguments: its project file and, optionally, its
    /// template. The user chooses the template, name and location in the New Project dialog, from the templates of the
    /// program folder's "Templates" (the one last chosen, else the first). A template that names a project wizard (see
    /// <see cref="ProjectTemplate.WizardGuid"/>) is made by that wizard; else the project is empty (the template's objects
    /// are not read). Its type guid is the one by which 066's robotic wizard knows the command.
    /// </summary>
    [TypeGuid("{142063FF-039A-46ff-AFD8-16C0C4AFAACD}")]
    public class NewProjectCommand : IStandardCommand
    {
        public Guid Category { get { return new Guid("{933FD0D8-81EA-4955-B480-24146F7DDD40}"); } }

        public string Name { get { return "New Project..."; } }

        public string Description { get { return "Makes a new project"; } }

        public string ToolTipText { get { return Name; } }

        public Icon SmallIcon { get { return null; } }

        public Icon LargeIcon { get { return null; } }

        public string[] BatchCommand { get { return new[] { "file", "new" }; } }

        public bool Enabled { get { return true; } }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        /// <summary>
        /// Asks for the name, location and template in the New Project dialog; when it is cancelled, so is the command
        /// (a SilentOperationCancelledException: the window runs nothing and shows no error).
        /// </summary>
        public string[] CreateBatchArguments()
        {
            string stTemplateFolder = Path.Combine(ComponentManager.Singleton.RootFolder, "Templates");
            string[] templates = Directory.Exists(stTemplateFolder) ? Directory.GetFiles(stTemplateFolder, "*.project", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).ToArray() : new string[0];
            if (templates.Length == 0)
                throw new InvalidOperationException(string.Format("The folder '{0}' holds no project template.", stTemplateFolder));
            string stLast = OptionsHelper.LastProjectTemplate == null ? null : Path.Combine(stTemplateFolder, OptionsHelper.LastProjectTemplate);
            string stTemplate = templates.Contains(stLast) ? stLast : templates[0];
            string stLocation = OptionsHelper.NewProjectLocations.FirstOrDefault() ?? Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            using (var dialog = new NewProjectDialog(stTemplateFolder, new ProjectTemplate(stTemplate), stLocation))
            {
                if (dialog.ShowDialog(SystemInstances.FrameForm) != System.Windows.Forms.DialogResult.OK)
                    throw new SilentOperationCancelledException();
                return new[] { Path.Combine(dialog.ProjectLocation, dialog.ProjectName + ".project"), dialog.TemplatePath };
            }
        }

        public void ExecuteBatch(params string[] arguments)
        {
            if (arguments == null || arguments.Length < 1 || arguments.Length > 2 || string.IsNullOrEmpty(arguments[0]))
                throw new ArgumentException("The command expects the path of the new project file and, optionally, its template.", nameof(arguments));
            string stPath = Path.GetFullPath(arguments[0]);
            if (File.Exists(stPath))
                throw new IOException(string.Format("The project file '{0}' exists already.", stPath));
            Directory.CreateDirectory(Path.GetDirectoryName(stPath));
            // The new project takes the place of the open one: that one is closed (and its editors with it).
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            Guid wizardGuid = arguments.Length == 2 ? new ProjectTemplate(arguments[1]).WizardGuid : Guid.Empty;
            if (wizardGuid != Guid.Empty)
                ComponentManager.Singleton.CreateInstance<IProjectWizard>(wizardGuid).Execute(Path.GetFileNameWithoutExtension(stPath), Path.GetDirectoryName(stPath));
            else
                SystemInstances.Engine.Projects.CreateProject(Path.GetDirectoryName(stPath), Path.GetFileName(stPath), ProjectAttributes.Primary);
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
    }
}
