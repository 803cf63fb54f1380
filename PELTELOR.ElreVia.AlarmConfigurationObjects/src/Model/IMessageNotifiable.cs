// Written for this build: part of 101's own code that was not shipped.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>Writes a message (to the controller's log).</summary>
    public interface IMessageNotifiable : IAlarmNotifiable
    {
        string Message { get; set; }
    }
}
