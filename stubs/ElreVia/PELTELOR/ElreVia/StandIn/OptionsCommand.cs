// Stand-in of the host (IDE core) command that shows the options dialog: a plain replacement so the parts compile and run;
// not the real host.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>Shows the options dialog (the pages of the loaded option editors) over the main window.</summary>
    [TypeGuid("{2D8F6B19-4C07-4E3A-A5B1-9E7C3F0D6A28}")]
    public class OptionsCommand : IStandardCommand
    {
        public Guid Category { get { return new Guid("{933FD0D8-81EA-4955-B480-24146F7DDD40}"); } }

        public string Name { get { return "Options..."; } }

        public string Description { get { return "Shows the options"; } }

        public string ToolTipText { get { return Name; } }

        public Icon SmallIcon { get { return null; } }

        public Icon LargeIcon { get { return null; } }

        public string[] BatchCommand { get { return new[] { "file", "options" }; } }

        public bool Enabled { get { return true; } }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void ExecuteBatch(params string[] arguments)
        {
            if (SystemInstances.FrameForm == null)
                throw new BatchInteractiveException(BatchCommand);
            using (var dialog = new OptionsDialog())
                dialog.ShowDialog(SystemInstances.FrameForm);
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
    }
}
