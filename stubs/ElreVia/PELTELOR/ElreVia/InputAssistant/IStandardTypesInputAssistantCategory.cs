// Stand-in of the host (IDE core) type IStandardTypesInputAssistantCategory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>The category of the standard data types.</summary>
    public interface IStandardTypesInputAssistantCategory : IInputAssistantCategory2
    {
    }
}
