// Written for this build: part of 101's own code that was not shipped (the kinds of alarm observation).
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The kind of an alarm's observation; its name is the one an alarm import file uses.</summary>
    public enum ObservationType
    {
        NONE,
        Digital,
        UpperLimit,
        LowerLimit,
        OutOfArea,
        ForbiddenArea,
        Change,
        Event,
        IntegerRange,
        ByteBits
    }
}
