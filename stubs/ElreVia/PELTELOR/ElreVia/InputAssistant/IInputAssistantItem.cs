// Stand-in of the host (IDE core) type IInputAssistantItem: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>An item the input assistant offers.</summary>
    public interface IInputAssistantItem
    {
        string Name { get; }
    }
}
