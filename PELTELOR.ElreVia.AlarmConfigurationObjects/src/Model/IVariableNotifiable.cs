// Written for this build: part of 101's own code that was not shipped.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>Writes a value to a variable: LValue := RValue.</summary>
    public interface IVariableNotifiable : IAlarmNotifiable
    {
        string LValue { get; set; }

        string RValue { get; set; }
    }
}
