// Stand-in of the host (IDE core) type IInstanceCallsInputAssistantCategory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>The category of the calls of instances (and their methods).</summary>
    public interface IInstanceCallsInputAssistantCategory : IInputAssistantCategory2
    {
        string Name { get; set; }

        AcceptSubSignatureEventHandler CallbackSubSignature { set; }
    }
}
