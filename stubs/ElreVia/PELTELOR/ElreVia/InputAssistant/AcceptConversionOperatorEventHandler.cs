// Stand-in of the host (IDE core) type AcceptConversionOperatorEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>Decides whether a conversion operator (e.g. INT_TO_REAL) is offered.</summary>
    public delegate bool AcceptConversionOperatorEventHandler(string stConversionOperator);
}
