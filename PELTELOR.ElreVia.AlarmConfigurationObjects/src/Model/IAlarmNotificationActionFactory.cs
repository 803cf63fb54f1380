// Written for this build: part of 101's own code that was not shipped.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    public interface IAlarmNotificationActionFactory
    {
        /// <summary>A new action, without notifiable and transitions, on the state graph of the method.</summary>
        IAlarmNotificationAction CreateInstance(AcknowledgeMethod acknowledgeMethod);
    }
}
