/*
 * Compare description of an assignment tied to a single alarm state.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription
{
	using PELTELOR.ElreVia.AlarmConfigurationObjects;

	internal interface IAlarmStateAssignmentDescription : IAssignmentDescription
	{
		AlarmState State { get; }
	}
}
