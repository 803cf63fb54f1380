// Written for this build: part of 116's own code that was not shipped: the fixed columns of the alarm group's table (the others follow the counts of messages and latch variables).
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    internal enum AlarmColumn
    {
        ID = 0,
        ObservationType = 1,
        Detail = 2,
        Deactivation = 3,
        AlarmClass = 4,
        /// <summary>The first message (the alarm's own text).</summary>
        Text = 5
    }
}
