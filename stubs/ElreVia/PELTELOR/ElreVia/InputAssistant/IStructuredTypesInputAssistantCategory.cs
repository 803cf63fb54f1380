// Stand-in of the host (IDE core) type IStructuredTypesInputAssistantCategory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>The category of the structured types (function blocks, structures, ...).</summary>
    public interface IStructuredTypesInputAssistantCategory : IInputAssistantCategory2
    {
        string Name { get; set; }

        /// <summary>The kinds of POU offered.</summary>
        Operator[] POUTypes { get; set; }

        /// <summary>Asked for each signature whether the category lists it.</summary>
        AcceptSignatureEventHandler CallbackSignature { get; set; }
    }
}
