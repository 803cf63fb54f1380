// Stand-in of the host (IDE core) type AcceptSignatureEventHandler: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Decides whether a signature is offered (its parent and the signature edited given too).</summary>
    public delegate bool AcceptSignatureEventHandler(IPreCompileContext pcc, ISignature sign, ISignature signParent, ISignature signCurrent);
}
