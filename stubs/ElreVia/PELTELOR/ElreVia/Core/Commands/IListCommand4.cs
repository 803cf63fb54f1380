// Stand-in of the host (IDE core) type IListCommand4: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Commands
{
    /// <summary>A list command with the face of a standard command, icons for its subcommands and a default subcommand.</summary>
    public interface IListCommand4 : IListCommand2
    {
        Guid Category { get; }

        string Name { get; }

        string Description { get; }

        string ToolTipText { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        string[] BatchCommand { get; }

        bool Enabled { get; }

        Icon[] SubcommandIcons { get; }

        /// <summary>The index of the subcommand run when the command itself is chosen.</summary>
        int DefaultIndex { get; }

        bool IsVisible(bool bContextMenu);

        void ExecuteBatch(string[] arguments);

        void AddedToUI();

        void RemovedFromUI();
    }
}
