// Missing code of part 141 (library manager editor), written for this build: the properties of the libraries chosen in the editor in front.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>Opens the properties of the libraries chosen in the library manager editor in front: the standard command that the editor's Properties button runs by its guid (or creates, without a command manager that runs standard commands).</summary>
    [TypeGuid("{074427AB-E05A-4680-92C4-86B069AE881C}")]
    public class PropertiesCommand : AbstractLibraryCategoryCommand, IStandardCommand, ICommand
    {
        private static readonly string[] BATCH_COMMAND = new string[] { "libman", "properties" };

        public string Name => Strings.PropertiesTitle;
        public string Description => Strings.PropertiesTitle;
        public string ToolTipText => Name;
        public Icon SmallIcon => null;
        public Icon LargeIcon => SmallIcon;
        public string[] BatchCommand => BATCH_COMMAND;

        public bool Enabled
        {
            get { return Control != null && Control.CanProperties; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return Control != null;
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            var control = Control;
            if (control != null && control.CanProperties)
                control.Properties();
        }

        private static LibManControl Control
        {
            get { return APEnvironment.Engine.Frame == null ? null : APEnvironment.Engine.Frame.EditorViewInFront as LibManControl; }
        }
    }
}
