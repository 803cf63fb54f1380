// Stand-in of the host (IDE core) type IInputAssistantCategory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>A category (tab) of the input assistant.</summary>
    public interface IInputAssistantCategory
    {
    }
}
