// Stand-in of the host (IDE core) type IVariablesInputAssistantCategory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>The category of the variables.</summary>
    public interface IVariablesInputAssistantCategory : IInputAssistantCategory2
    {
    }
}
