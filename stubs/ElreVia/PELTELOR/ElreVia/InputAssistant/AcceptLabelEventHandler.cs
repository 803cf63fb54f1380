// Stand-in of the host (IDE core) type AcceptLabelEventHandler: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Decides whether a jump label of the implementation is offered.</summary>
    public delegate bool AcceptLabelEventHandler(ILabelStatement labelStatement);
}
