// Stand-in of the host (IDE core) type ISignatureInputAssistantItem: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>An item that stands for a signature (a POU, method, action).</summary>
    public interface ISignatureInputAssistantItem : IInputAssistantItem
    {
        ISignature Signature { get; }
    }
}
