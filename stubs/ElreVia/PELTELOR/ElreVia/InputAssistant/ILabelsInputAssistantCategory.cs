// Stand-in of the host (IDE core) type ILabelsInputAssistantCategory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>The category of the jump labels of the implementation.</summary>
    public interface ILabelsInputAssistantCategory : IInputAssistantCategory2
    {
        string Name { get; set; }

        AcceptLabelEventHandler CallbackLabel { set; }
    }
}
