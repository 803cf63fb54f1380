// Written for this build: part of 101's own code that was not shipped.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>Starts a program with parameters.</summary>
    public interface IExecuteNotifiable : IAlarmNotifiable
    {
        string Executable { get; set; }

        string[] Parameters { get; set; }
    }
}
