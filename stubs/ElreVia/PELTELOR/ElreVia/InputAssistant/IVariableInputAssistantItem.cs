// Stand-in of the host (IDE core) type IVariableInputAssistantItem: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>An item that stands for a declared variable.</summary>
    public interface IVariableInputAssistantItem : IInputAssistantItem5
    {
        IVariable Variable { get; }
    }
}
