// Written for this build: part of 101's own code that was not shipped.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    public interface IAlarmGroupObject3 : IAlarmGroupObject2
    {
    }
}
