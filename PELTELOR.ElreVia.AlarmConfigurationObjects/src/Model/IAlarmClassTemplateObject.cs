// Written for this build: part of 101's own code that was not shipped.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>An alarm class that serves as the template of others; alarms don't use it.</summary>
    public interface IAlarmClassTemplateObject : IAlarmClassObject
    {
        /// <summary>A new alarm class with the template's settings (copies of its notification actions and display options).</summary>
        IAlarmClassObject CreateAlarmClass();
    }
}
