// Stand-in of the host (IDE core) command that opens a project file: a plain replacement so the parts compile and run; not
// the real host. Its guid is the one CodeBase.Guids.CommandGuids.OpenCommandGuid names (194 runs it for "--file").
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>Opens the project file given as the argument as the primary project, in place of the open one (which is closed).</summary>
    [TypeGuid("{3E6B0F7A-2C41-4D8E-9A15-7B2C9D0E4F61}")]
    public class OpenProjectCommand : IStandardCommand
    {
        public Guid Category { get { return new Guid("{933FD0D8-81EA-4955-B480-24146F7DDD40}"); } }

        public string Name { get { return "Open Project..."; } }

        public string Description { get { return "Opens a project file"; } }

        public string ToolTipText { get { return Name; } }

        public Icon SmallIcon { get { return null; } }

        public Icon LargeIcon { get { return null; } }

        public string[] BatchCommand { get { return new[] { "file", "open" }; } }

        public bool Enabled { get { return true; } }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        /// <summary>Asks for the file; when the dialog is cancelled, so is the command (a SilentOperationCancelledException).</summary>
        public string[] CreateBatchArguments()
        {
            using (var dialog = new System.Windows.Forms.OpenFileDialog { Filter = "Projects (*.project)|*.project|All files (*.*)|*.*" })
            {
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    throw new SilentOperationCancelledException();
                return new[] { dialog.FileName };
            }
        }

        public void ExecuteBatch(params string[] arguments)
        {
            if (arguments == null || arguments.Length != 1 || string.IsNullOrEmpty(arguments[0]))
                throw new ArgumentException("The command expects the path of the project file.", nameof(arguments));
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            SystemInstances.Engine.Projects.OpenProject(arguments[0], ProjectAttributes.Primary);
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
    }
}
