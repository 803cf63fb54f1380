// Stand-in of the host (IDE core) type IInputAssistantTarget: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>A view the input assistant inserts into: its categories, its formatters of call arguments and the insertion.</summary>
    public interface IInputAssistantTarget
    {
        IInputAssistantCategory[] GetInputAssistantCategories();

        void InputAssistantCompleted(string stText);

        bool IsEnabled { get; }

        IInputAssistantArgumentsFormatter ProgramArgumentsFormatter { get; }

        IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter { get; }

        IInputAssistantArgumentsFormatter FunctionArgumentsFormatter { get; }

        IInputAssistantArgumentsFormatter ActionArgumentsFormatter { get; }

        IInputAssistantArgumentsFormatter MethodArgumentsFormatter { get; }
    }
}
