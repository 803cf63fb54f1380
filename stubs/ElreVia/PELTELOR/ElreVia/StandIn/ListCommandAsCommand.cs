// Stand-in of the host (IDE core): how the stand-in command manager holds a list command that is no ICommand of its own.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// A list command as a command of the command manager: every member is the list command's; asked for its arguments
    /// without a chosen subcommand, it gives those of its first one (the main window's menus show its entries and choose
    /// one). The list command itself stays reachable (<see cref="ListCommand"/>, and this wrapper is an IListCommand too).
    /// </summary>
    internal class ListCommandAsCommand : ICommand, IListCommand
    {
        public ListCommandAsCommand(IListCommand listCommand)
        {
            ListCommand = listCommand ?? throw new ArgumentNullException("listCommand");
        }

        public IListCommand ListCommand { get; }

        public Guid Category => ListCommand.Category;

        public string Name => ListCommand.Name;

        public string Description => ListCommand.Description;

        public string ToolTipText => ListCommand.ToolTipText;

        public Icon SmallIcon => ListCommand.SmallIcon;

        public Icon LargeIcon => ListCommand.LargeIcon;

        public string[] BatchCommand => ListCommand.BatchCommand;

        public string[] Subcommands => ListCommand.Subcommands;

        public bool Enabled => ListCommand.Enabled;

        public bool IsVisible(bool bContextMenu) => ListCommand.IsVisible(bContextMenu);

        public string[] CreateBatchArguments() => ListCommand.CreateBatchArguments(0);

        public string[] CreateBatchArguments(int nIndex) => ListCommand.CreateBatchArguments(nIndex);

        public void ExecuteBatch(params string[] arguments) => ListCommand.ExecuteBatch(arguments);

        public void AddedToUI() => ListCommand.AddedToUI();

        public void RemovedFromUI() => ListCommand.RemovedFromUI();
    }
}
