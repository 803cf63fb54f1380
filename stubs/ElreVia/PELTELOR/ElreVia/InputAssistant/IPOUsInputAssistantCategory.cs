// Stand-in of the host (IDE core) type IPOUsInputAssistantCategory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>The category of the callable POUs.</summary>
    public interface IPOUsInputAssistantCategory : IInputAssistantCategory2
    {
        string Name { get; set; }

        AcceptSignatureEventHandler CallbackSignature { get; set; }

        /// <summary>The kinds of POU offered; null offers the category's usual kinds (273 sets it). Implemented by parts.</summary>
        Operator[] POUTypes { get; set; }
    }
}
