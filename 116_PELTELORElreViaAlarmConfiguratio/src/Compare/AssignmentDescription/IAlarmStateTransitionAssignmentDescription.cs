/*
 * Compare description of a notification action that also carries an alarm state transition.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription
{
	using PELTELOR.ElreVia.AlarmConfigurationObjects;

	internal interface IAlarmStateTransitionAssignmentDescription : INotificationActionAssignmentDescription
	{
		AlarmStateTransition StateTransition { get; }
	}
}
