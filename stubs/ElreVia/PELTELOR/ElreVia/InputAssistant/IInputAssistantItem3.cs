// Stand-in of the host (IDE core) type IInputAssistantItem3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Third version: where the item comes from (e.g. its library).</summary>
    public interface IInputAssistantItem3 : IInputAssistantItem2
    {
        string Origin { get; }
    }
}
