// Written for this build: part of 001's own code that was not shipped (an alarm on a range of an expression).
namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    /// <summary>An alarm raised when the expression is inside (or outside) the range from AreaLow to AreaHigh.</summary>
    public interface ISetAlarmRange : ISetAlarm
    {
        string Expression { get; set; }

        bool InsideRange { get; }

        string AreaLow { get; set; }

        bool LowIncludeBorder { get; }

        string AreaHigh { get; set; }

        bool HighIncludeBorder { get; }

        double Hysteresis { get; }
    }
}
