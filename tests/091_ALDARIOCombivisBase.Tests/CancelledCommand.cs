// A command of this test assembly (loaded as a plug-in) that the user cancels while it asks for its arguments.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace ALDARIO.Combivis.Base.Tests
{
    /// <summary>Offered in context menus only; cancelled in CreateBatchArguments (as a command whose dialog is cancelled); counts its runs.</summary>
    [TypeGuid("{5C81E0B4-3D27-4A9F-B6E2-0F4A7D93C158}")]
    public class CancelledCommand : IStandardCommand
    {
        internal static int Runs;

        public Guid Category => Guid.Empty;
        public string Name => "Cancelled command";
        public string Description => Name;
        public string ToolTipText => Name;
        public Icon SmallIcon => null;
        public Icon LargeIcon => null;
        public string[] BatchCommand => new[] { "test", "cancelled" };
        public string[] CreateBatchArguments() { throw new SilentOperationCancelledException(); }
        public void ExecuteBatch(string[] arguments) { Runs++; }
        public void AddedToUI() { }
        public void RemovedFromUI() { }
        public bool Enabled => true;
        public bool IsVisible(bool bContextMenu) => bContextMenu;
    }
}
