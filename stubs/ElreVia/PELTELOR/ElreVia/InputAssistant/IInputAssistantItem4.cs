// Stand-in of the host (IDE core) type IInputAssistantItem4: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Fourth version: the precompile context the item was collected in (null when none).</summary>
    public interface IInputAssistantItem4 : IInputAssistantItem3
    {
        IPreCompileContext PreCompileContext { get; }
    }
}
