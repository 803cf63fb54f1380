// Stand-in of the host (IDE core) type IListCommand: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Commands
{
    /// <summary>A command that offers a list of subcommands; the chosen index becomes its batch arguments. (Members are added as parts need them.)</summary>
    public interface IListCommand
    {
        /// <summary>The texts of the subcommands.</summary>
        string[] Subcommands { get; }

        /// <summary>The batch arguments that run the subcommand at <paramref name="nIndex"/>.</summary>
        string[] CreateBatchArguments(int nIndex);

        /// <summary>The command's name in the menu.</summary>
        string Name { get; }

        /// <summary>The menu (command category) the command is in.</summary>
        System.Guid Category { get; }

        bool Enabled { get; }

        /// <summary>Whether the command shows in the menu (<paramref name="bContextMenu"/>: in a context menu).</summary>
        bool IsVisible(bool bContextMenu);

        /// <summary>Called when the command is put into the menus (before it is shown).</summary>
        void AddedToUI();

        void RemovedFromUI();

        /// <summary>Runs the subcommand whose batch arguments (see CreateBatchArguments) are given.</summary>
        void ExecuteBatch(params string[] arguments);

        // The command's other members as the host's commands have them (a list command is a command of the host; the
        // stand-in command manager holds one that is no ICommand of its own as a command, see StandIn/ListCommandAsCommand).
        string Description { get; }

        string ToolTipText { get; }

        System.Drawing.Icon SmallIcon { get; }

        System.Drawing.Icon LargeIcon { get; }

        /// <summary>The words that name the command in a batch (script) line.</summary>
        string[] BatchCommand { get; }
    }
}
