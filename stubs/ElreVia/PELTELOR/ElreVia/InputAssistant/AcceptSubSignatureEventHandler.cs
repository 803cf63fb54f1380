// Stand-in of the host (IDE core) type AcceptSubSignatureEventHandler: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Decides whether a sub signature (method, action, property) of a signature is offered.</summary>
    public delegate bool AcceptSubSignatureEventHandler(IPreCompileContext pcc, ISignature signature, ISignature signSub);
}
