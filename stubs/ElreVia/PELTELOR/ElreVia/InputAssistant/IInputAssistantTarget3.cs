// Stand-in of the host (IDE core) type IInputAssistantTarget3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Third version: the item and its arguments inserted separately, with the category it came from.</summary>
    public interface IInputAssistantTarget3 : IInputAssistantTarget2
    {
        void InputAssistantCompleted(string stItem, string stArguments, IInputAssistantCategory2 category);

        bool IsDeclarationEditor();
    }
}
