/*
 * Compare description of an alarm assignment that adds the alarm's index.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription
{
	using System;

	internal interface IAlarmAssignmentDescription : IAssignmentDescription
	{
		int Index { get; }
	}
}
