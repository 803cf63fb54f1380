// Stand-in of the host (IDE core) type ICustomizedStandardCommand: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Commands
{
    /// <summary>Marks a customization of one of the host's standard commands (implemented by parts 044, 068, 107, 127, ...).</summary>
    /// <remarks>
    /// The command manager finds it by its [TypeGuid] and, in place of the command named by
    /// <see cref="OriginalCommandGuid"/>, hands out that command with each member asked of the
    /// customization (given the original command).
    /// </remarks>
    public interface ICustomizedStandardCommand
    {
        Guid OriginalCommandGuid { get; }

        Guid GetCategory(ICommand originalCommand);

        string GetName(ICommand originalCommand);

        string GetDescription(ICommand originalCommand);

        string GetToolTipText(ICommand originalCommand);

        Icon GetSmallIcon(ICommand originalCommand);

        Icon GetLargeIcon(ICommand originalCommand);

        string[] GetBatchCommand(ICommand originalCommand);

        string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand);

        void ExecuteBatch(string[] arguments, ICommand originalCommand);

        void AddedToUI(ICommand originalCommand);

        void RemovedFromUI(ICommand originalCommand);

        bool GetEnabled(ICommand originalCommand);

        bool IsVisible(bool bContextMenu, ICommand originalCommand);
    }
}
