// Stand-in of the host (IDE core) type IInputAssistantArgumentsFormatter2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Second version: settings.</summary>
    public interface IInputAssistantArgumentsFormatter2 : IInputAssistantArgumentsFormatter
    {
        void SetFlag(FormatterFlags flag, bool bSetTrue);

        bool GetFlag(FormatterFlags flag);
    }
}
