// Stand-in of the host (IDE core) type AcceptOperatorEventHandler: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Decides whether a keyword, operator or standard type (its operator and its text) is offered.</summary>
    public delegate bool AcceptOperatorEventHandler(Operator op, string stOperator);
}
