// Stand-in of the host (IDE core) type IInputAssistantTarget4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Fourth version: the chosen item itself too.</summary>
    public interface IInputAssistantTarget4 : IInputAssistantTarget3
    {
        void InputAssistantCompleted(string stItem, string stArguments, IInputAssistantCategory2 category, IInputAssistantItem item);
    }
}
