/*
 * Creates new sub-control and message pattern objects, with one method for a single item and one
 * for its collection.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.MessageService;

namespace PELTELOR.ElreVia.TestManager.Factories
{
    [ReleasedInterface]
    public interface ITestMessageHandlingFactory
    {
        ISubControl CreateSubControl();
        ISubControls CreateSubControls();
        IMessagePattern CreateMessagePattern();
        IMessagePatterns CreateMessagePatterns();
    }
}
