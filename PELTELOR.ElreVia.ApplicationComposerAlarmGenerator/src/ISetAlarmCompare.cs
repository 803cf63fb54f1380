// Written for this build: part of 001's own code that was not shipped (an alarm that compares an expression with another).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    /// <summary>An alarm raised when the expression compares with the other by the comparer (upper, lower limit, digital).</summary>
    public interface ISetAlarmCompare : ISetAlarm
    {
        string Expression { get; set; }

        Operator Comparer { get; }

        string CompareExpression { get; set; }

        double Hysteresis { get; }
    }
}
