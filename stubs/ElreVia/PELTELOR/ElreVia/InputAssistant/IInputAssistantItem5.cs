// Stand-in of the host (IDE core) type IInputAssistantItem5: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Fifth version: the namespace, flags, the prefix of its global variable list and its direct address.</summary>
    public interface IInputAssistantItem5 : IInputAssistantItem4
    {
        string Namespace { get; }

        bool GetFlag(ItemFlags itemFlag);

        string GVLPrefix { get; }

        /// <summary>The direct address (AT %...) of a variable; null when it has none.</summary>
        IDirectVariable Address { get; }
    }
}
