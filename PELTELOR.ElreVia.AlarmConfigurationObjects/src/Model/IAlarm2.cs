// Written for this build: part of 101's own code that was not shipped.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    public interface IAlarm2 : IAlarm
    {
        /// <summary>The number the runtime knows the alarm by; 0 lets the next build number it.</summary>
        long InternalID { get; set; }
    }
}
