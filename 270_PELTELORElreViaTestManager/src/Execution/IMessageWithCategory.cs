/*
 * Pairs a message with a category string, as passed in arrays to the IReportHelper2 message
 * methods.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    [ReleasedInterface]
    public interface IMessageWithCategory
    {
        IMessage Message { get; }
        string Category { get; }
    }
}
