// Stand-in of the host (IDE core) type ICommand: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Commands
{
    /// <summary>
    /// A command. The component model finds it by its [TypeGuid]; the main window lists it under the
    /// menu of its <see cref="Category"/>; --executecommand= finds it by its <see cref="BatchCommand"/> words.
    /// </summary>
    public interface ICommand
    {
        /// <summary>Type guid of the command's <see cref="ICommandCategory"/>.</summary>
        Guid Category { get; }

        string Name { get; }

        string Description { get; }

        string ToolTipText { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        /// <summary>The words that name the command in batch use, e.g. { "project", "cleanall" }.</summary>
        string[] BatchCommand { get; }

        /// <summary>The arguments for <see cref="ExecuteBatch"/> taken from the current state of the user interface.</summary>
        string[] CreateBatchArguments();

        void ExecuteBatch(params string[] arguments);

        void AddedToUI();

        void RemovedFromUI();
    }
}
