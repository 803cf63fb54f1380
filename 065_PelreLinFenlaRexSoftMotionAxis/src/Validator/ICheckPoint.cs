/*
 * Describes one validation case: an optional precondition, an expression with a target value, and
 * the severity and message for the case.
 */
using PELTELOR.ElreVia.Core.Messages;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    public interface ICheckPoint
    {
        string CheckPoint { get; }
        IPreCondition PreCondition { get; }
        string Expression { get; }
        string TargetValue { get; }
        Severity CaseSeverity { get; }
        string CaseMessage { get; }
    }
}
