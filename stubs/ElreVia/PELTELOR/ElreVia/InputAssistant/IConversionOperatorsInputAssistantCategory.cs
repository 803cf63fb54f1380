// Stand-in of the host (IDE core) type IConversionOperatorsInputAssistantCategory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>The category of the conversion operators.</summary>
    public interface IConversionOperatorsInputAssistantCategory : IInputAssistantCategory2
    {
    }
}
