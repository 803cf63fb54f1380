// Stand-in of the host (IDE core) type IVariablesInputAssistantCategory2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IVariablesInputAssistantCategory2 : IVariablesInputAssistantCategory
    {
    }
}
